/*
 * Holds the IAuthService handed to consumers of IAuthServiceProvider; it is null until assigned.
 */
using Sync.JALTALOR.Services.GeneralClientImpl;
using Sync.JALTALOR;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.Services.Services
{
    public class HttpAuthServiceProvider : IAuthServiceProvider
    {
        public IAuthService AuthService { get; set; }
    }
}
