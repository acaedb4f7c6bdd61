/*
 * Declares user profile operations as cancellable tasks: fetch the profile, change the password
 * from old, new and verify values, and start a forgotten-password request for an email.
 */
using System.Threading;
using System.Threading.Tasks;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.SSO.Model;

namespace Sync.JALTALOR.SSO.Services
{
    public interface ISSOUserProfile
    {
        System.Threading.Tasks.Task<UserProfile> GetUserProfileAsync(System.Threading.CancellationToken token = default(CancellationToken));
        System.Threading.Tasks.Task ChangePasswordAsync(string oldPassword, string newPassword, string verify, System.Threading.CancellationToken token = default(CancellationToken));
        /// <summary>
        /// Returns a Task like its siblings, though its name has no Async suffix.
        /// </summary>
        System.Threading.Tasks.Task ForgotPassword(string email, System.Threading.CancellationToken token = default(CancellationToken));
    }
}
