// Stand-in for the host program (WebServiceProxies.FTMSMKLogger.Authorization): the id of this
// machine, made once and kept in the host's settings file.
using System;
using FTM.Shared;

namespace WebServiceProxies.FTMSMKLogger.Authorization
{
    public class JALTALORSyncLogSenderToken
    {
        private const string Key = "MachineId";
        private static readonly object Sync = new object();

        public JALTALORSyncLogSenderToken()
        {
            lock (Sync)
            {
                var settings = Settings.Default;
                UserId = settings.Get(Key);
                if (string.IsNullOrEmpty(UserId))
                {
                    UserId = Guid.NewGuid().ToString();
                    settings.Set(Key, UserId);
                    settings.Save();
                }
            }
        }

        /// <summary>The machine id.</summary>
        public string UserId { get; }
    }
}
