/*
 * Holds a settable IAuthService that callers can read or replace.
 */
namespace Sync.JALTALOR.Services.Services
{
    public interface IAuthServiceProvider
    {
        IAuthService AuthService { get; set; }
    }
}
