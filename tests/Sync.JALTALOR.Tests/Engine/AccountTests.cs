/*
 * Signs a user in through TestCloud, changes the cloud's records directly (trees, quota, payment,
 * password) and checks what the engine's profile, sign-in and management services then report.
 * StoredTree seeds a tree of 40 person rows and one 5000-byte media entry, so the size and
 * deletion checks have something to count. Answers asked for after a change reach the engine on
 * the next call. Payment is the exception: it arrives over notifications, so that test first waits
 * until the user's topics are subscribed.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CloudStandIn;
using Sync.JALTALOR.CloudServices;
using Sync.JALTALOR.Services.GeneralClient;
using Xunit;

namespace Sync.JALTALOR.Tests.Engine
{
    /// <summary>The account (profile, sizes, subscription, prices, sharing, co-pilot, status, passwords) and the management calls, through the engine.</summary>
    public class AccountTests
    {
        /// <summary>A cloud tree of the user's with some rows and one media file, put straight into the stand-in.</summary>
        static ApiDocument StoredTree(string email, bool uploaded = true)
        {
            // A fresh GUID as sync id makes each call a separate tree, so two calls in one test
            // give two trees, both named "Stored".
            var document = TestCloud.State.Api().AddDocument(email, Guid.NewGuid().ToString(), "Stored");
            // 40 rows, each with a 100-character name, give the tree row data whose size the
            // used-KB answer must include.
            document.Tables["Person"] = Enumerable.Range(1, 40).Select(id => new JsonObject { ["ID"] = id, ["FullName"] = new string('x', 100) }).ToList();
            // One media entry of 5000 zero bytes, counted apart from the rows: a MediaSize of 5000
            // gives (5000+1023)/1024 = 5 KB.
            document.Media[(1, 1)] = new ApiMedia { Bytes = new byte[5000] };
            // A tree left with DatabaseUploaded false is the one the management test expects
            // DeleteFenlenoTree to leave in place.
            document.DatabaseUploaded = uploaded;
            return document;
        }

        [Fact]
        public async Task AccountAnswersComeFromTheCloud()
        {
            using (var service = await TestCloud.SignedInAsync("account"))
            {
                var email = service.UserEmail;
                var document = StoredTree(email);
                TestCloud.State.Api().SetQuota(email, 100000);
                // The cast is needed to reach SubscriptionService for the prices; it throws and
                // fails the test if the engine hands back another type.
                var profiles = (FtmUserProfileService)service.GetUserProfileService();

                var profile = await profiles.GetProfileAsync();
                var (usedKb, maxKb, limitKb) = await profiles.GetUserSizeInKbAsync(TimeSpan.Zero);
                var shared = await profiles.GetListOfSharedDocumentsAsync();
                var coPilot = await profiles.GetUserCoPilotAsync();
                // The status answer is not checked: the call only has to complete without
                // throwing.
                await profiles.GetUserStatusAsync();

                Assert.Equal((email, "Ann", "Lee"), (profile.Email, profile.FirstName, profile.LastName));
                // Used: the trees' rows and their media together, each in whole KB.
                Assert.Equal((document.DbSize + 1023) / 1024 + (document.MediaSize + 1023) / 1024, usedKb);
                // Max is the quota set above in KB; the limit comes back as int.MaxValue.
                Assert.Equal((100000, int.MaxValue), (maxKb, limitKb));
                // Handed on to the host as they come (the engine reads none of their members).
                Assert.NotNull(shared);
                Assert.NotNull(coPilot);
                // The prices are read after the calls above and must match these exact strings.
                Assert.Equal(("$39.99", "$59.99"), (profiles.SubscriptionService.BasicPlanPrice, profiles.SubscriptionService.MediaPlanPrice));
            }
        }

        [Fact]
        public async Task UnpaidUserIsExpiredUntilPaid()
        {
            using (var service = await TestCloud.SignedInAsync("expiry"))
            {
                var profiles = service.GetUserProfileService();
                // A user who has just registered and signed in has not paid, so both the cached
                // flag and a direct ask report him expired, and media is refused.
                Assert.True(service.IsSubscriptionExpired);
                Assert.True(await profiles.GetIsExpired());
                Assert.False(profiles.IsMediaAllowed);

                // The payment is announced to the engine over the notifications.
                await service.UserTopicsSubscribed();
                // Marking him paid only after the topics are subscribed keeps the notification
                // from being lost; otherwise Until gives up after Engine.Patience.
                TestCloud.State.MakePaid(service.UserEmail);

                // Polls every 50 ms until the notification has cleared the expired flag.
                await Engine.Until(() => service.IsSubscriptionExpired == false);
                Assert.True(profiles.IsMediaAllowed);
                Assert.Equal("Annual subscription", profiles.UserSubscriptionTitle);
            }
        }

        [Fact]
        public async Task PasswordIsChangedAndRestoredThroughTheSignInService()
        {
            using (var service = await TestCloud.SignedInAsync("password"))
            {
                var email = service.UserEmail;
                var sso = service.SSOGetUserProfileService();

                // A wrong current password is refused and must leave the password unchanged,
                // because the next call gives TestCloud.Password as the current one.
                await Assert.ThrowsAsync<HttpApiException>(() => sso.ChangePasswordAsync("not-the-password", "new-pass-2", "new-pass-2"));
                await sso.ChangePasswordAsync(TestCloud.Password, "new-pass-2", "new-pass-2");
                await sso.ForgotPassword(email);
                // Restoring a password for an address the cloud does not know is refused as well.
                await Assert.ThrowsAsync<HttpApiException>(() => sso.ForgotPassword(TestCloud.NewEmail("nobody")));

                // The change is checked twice: once in the cloud's user record, and once by
                // signing out and back in with the new password.
                Assert.Equal("new-pass-2", TestCloud.State.Users[email].Password);
                await service.SSOLogoutAsync();
                await service.SSOLoginAsync(email, "new-pass-2");
                Assert.True(service.IsLoggedIn);
            }
        }

        [Fact]
        public async Task UserIsVerifiedByEmailBeforeSigningIn()
        {
            using (var registering = new FtmCloudSyncService(null))
            {
                var email = await registering.Register("verify");

                // Only some of the eight returned values are read. A registered but unpaid user
                // comes back eligible, created, not paid and expired.
                var (isEligible, isCreated, _, _, isPaid, isExpired, _, _) = await registering.GetEmailVerificationData(email, default);
                // An unknown address does not throw; it comes back neither eligible nor created.
                var (unknownIsEligible, unknownIsCreated, _, _, _, _, _, _) = await registering.GetEmailVerificationData(TestCloud.NewEmail("nobody"), default);

                Assert.Equal((true, true, false, true), (isEligible, isCreated, isPaid, isExpired));
                Assert.Equal((false, false), (unknownIsEligible, unknownIsCreated));
            }
        }

        [Fact]
        public async Task ManagementGivesTheAccountPagesTheTokenAndDeletesTheUploadedTree()
        {
            using (var service = await TestCloud.SignedInAsync("manage"))
            {
                ICloudSyncManagementService management = service;
                var email = service.UserEmail;
                var sso = TestCloud.Server.SsoPath;
                var ui = new LoginUi { Email = email };
                service.LoginUiService = ui;
                var notUploaded = StoredTree(email, uploaded: false);
                var uploaded = StoredTree(email);
                // RunContinuationsAsynchronously keeps the test's continuation off the thread that
                // raises DocumentsChanged, and TrySetResult keeps only the first event.
                var deleted = new TaskCompletionSource<(string, CloudDocumentOperation)>(TaskCreationOptions.RunContinuationsAsynchronously);
                service.DocumentsChanged += (s, e) => deleted.TrySetResult(e);

                Assert.Equal(sso + "account/plan", management.GetPlanManagementUrl());
                Assert.Equal(sso + "account/subscription?initiate=false", management.GetPlanSubscriptionUrl());
                Assert.Equal(sso + "account/next-of-kin", management.GetPlanNextOfKinUrl());
                Assert.Equal(sso + "account/connect", management.GetFTMConnectUrl());
                Assert.Equal(sso + "account/album-walk", management.GetFTMAlbumWALKUrl());
                Assert.Equal(sso + "account/next-of-kin/about", management.GetNextOfKinAboutUrl());
                Assert.Equal(sso + "account/sharing", management.GetGuestInviteUrl());
                // The address is escaped in the query: "+" becomes %2b and "@" becomes %40.
                Assert.Equal(sso + "account/forgot-password?email=a%2bb%40example.test", management.GetRestorePasswordUrl("a+b@example.test"));

                var token = management.GetToken();
                // Renewing the session token needs no sign-in, so it changes the token while
                // ui.Logins is still 0.
                await management.UpdateSessionToken();
                var renewed = management.GetToken();
                // The refresh token is renewed by signing in again through the host's login UI.
                await management.UpdateRefreshToken();
                // Exactly one sign-in is asked of the host's UI, and it uses ui.Email with the
                // test password.
                Assert.Equal(1, ui.Logins);
                Assert.NotEqual(token, renewed);
                Assert.NotEqual(renewed, management.GetToken());
                // The token after both renewals still belongs to the same user.
                Assert.Equal(email, TestCloud.State.UserOfAccessToken(management.GetToken()).Email);

                await management.DeleteFenlenoTree();

                // The first DocumentsChanged has to be the uploaded tree reported as deleted.
                Assert.Equal((uploaded.SyncId, CloudDocumentOperation.Deleted), await Engine.Within(deleted.Task));
                // Only the tree that was never uploaded is left on the user's account.
                Assert.Equal(new[] { notUploaded.SyncId }, TestCloud.State.Api().DocumentsOf(TestCloud.State.Users[email]).Select(d => d.SyncId));

                await management.Logout();
                Assert.False(service.IsLoggedIn);
                // After logout the token reads as an empty string, not null.
                Assert.Equal("", management.GetToken());
            }
        }
    }
}
