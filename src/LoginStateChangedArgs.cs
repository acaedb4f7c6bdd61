/*
 * Holds event data for login state changes, and a cloud sync state whose DocumentState can only be
 * set inside this assembly.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Security.Cryptography;

using FTM.Data.DF;
using Sync.JALTALOR.Services;
using Sync.JALTALOR.Services.DownloadingServices;

namespace Sync.JALTALOR
{
    public class LoginStateChangedArgs
    {
        public bool IsLoggedIn { get; }

        public string Login { get; }

        /// <summary>
        /// Null when the two-argument constructor is used.
        /// </summary>
        public bool? UserAction { get; }

        public LoginStateChangedArgs(bool isLoggedIn, string login) : this(isLoggedIn, login, null)
        {
        }

        public LoginStateChangedArgs(bool isLoggedIn, string login, bool? userAction)
        {
            IsLoggedIn = isLoggedIn;
            Login = login;
            UserAction = userAction;
        }
    }

    public class JaltalorCloudSyncState
    {
        public DocumentState DocumentState { get; internal set; }
    }
}
