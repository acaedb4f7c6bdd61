/*
 * Feeds exceptions from real cloud calls, and one built by hand, through
 * ExceptionToUserMessageAdapter.Process and checks the message boxes it asks for. A recording
 * service replaces the adapter's static default message box service, so each box is captured when
 * shown instead of being displayed. The cases are a network failure, a 401, a 503 inside an
 * AggregateException with an assistance button, and a quota error whose server reason becomes the
 * details.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CloudStandIn;
using FTM.Shared;
using FTM.Shared.Services;
using Sync.JALTALOR.FTMCloud.Api;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.Services.Services;
using Sync.JALTALOR.SSO.Api;
using Sync.JALTALOR.SSO.Client;
using Sync.JALTALOR.Utils;
using Xunit;
using FtmError = Sync.JALTALOR.FTMCloud.Model.Error;

namespace Sync.JALTALOR.Tests.Host
{
    /// <summary>The host's error reporting: an exception of a cloud call turned into the user's message box.</summary>
    public class ExceptionMessageTests
    {
        /// <summary>Keeps the message boxes the adapter asks for.</summary>
        class RecordingMessageBoxes : IMessageBoxService
        {
            /// <summary>
            /// Each box is appended with the title, message, details, image and buttons it was
            /// created with. The default button and the owner are dropped.
            /// </summary>
            public readonly List<(string title, string message, string details, MessageBoxService.Image image, MessageBoxService.ButtonInfo[] buttons)> Shown
                = new List<(string, string, string, MessageBoxService.Image, MessageBoxService.ButtonInfo[])>();

            /// <summary>
            /// Recording waits until ShowDialog, so a box that is created but never shown leaves
            /// Shown unchanged.
            /// </summary>
            public IMessageBox CreateStandardDialog(string title, string message, string details, MessageBoxService.Image image,
                MessageBoxService.ButtonInfo[] leftToRightButtons, MessageBoxService.ButtonInfo defaultButton, IntPtr owner)
                => new Box(() => Shown.Add((title, message, details, image, leftToRightButtons)));

            class Box : IMessageBox
            {
                readonly Action _show;
                public Box(Action show) => _show = show;
                /// <summary>
                /// Returns 0 whatever buttons were given, so code that branches on the result
                /// always sees the same choice.
                /// </summary>
                public int ShowDialog() { _show(); return 0; }
            }
        }

        static RecordingMessageBoxes Report(Exception ex, MessageBoxService.ButtonInfoClicked getAssistance = null)
        {
            var boxes = new RecordingMessageBoxes();
            // The default service is a static, so this replaces it for every later caller in the
            // process. Shown is read as soon as Process returns.
            ExceptionToUserMessageAdapter.DefaultMessageBoxService = boxes;
            ExceptionToUserMessageAdapter.Process(ex, getAssistance);
            return boxes;
        }

        static async Task<Exception> Failure(Func<Task> call)
        {
            return await Assert.ThrowsAnyAsync<Exception>(call);
        }

        [Fact]
        public async Task NetworkErrorOfACloudCallIsReportedAsAConnectionProblem()
        {
            // Nothing listens on port 1.
            var api = new UserApi(new HttpConfiguration { BasePath = "http://127.0.0.1:1/sso/" });
            // Nothing answers at the address, and the client reports this as an
            // HttpServiceException.
            var ex = await Failure(() => api.UserProfileGetAsync());
            Assert.IsType<HttpServiceException>(ex);

            var box = Assert.Single(Report(ex).Shown);
            // The adapter puts its title string in the box's message argument and the description
            // in details.
            Assert.Equal(GlobalStrings.NetworkConnectionErrorTitle, box.message);
            Assert.Equal(GlobalStrings.NetworkConnectionErrorDescription, box.details);
        }

        [Fact]
        public async Task UnauthorizedCloudCallShowsNothing()
        {
            var api = new UserApi(new HttpConfiguration { BasePath = TestCloud.Server.SsoPath });
            // No auth service is configured, so the test server answers 401, and the adapter shows
            // no box for that status.
            var ex = await Failure(() => api.UserProfileGetAsync());
            Assert.Equal(401, Assert.IsType<HttpApiException>(ex).ErrorCode);

            Assert.Empty(Report(ex).Shown);
        }

        [Fact]
        public void UnavailableServerInATasksFailureIsReportedWithAssistance()
        {
            MessageBoxService.ButtonInfoClicked getAssistance = (messageBox, buttonIndex) => { };
            // The 503 is found among the aggregate's inner exceptions even though it is not the
            // first. The other inner exception adds no box of its own.
            var box = Assert.Single(Report(new AggregateException(new InvalidOperationException("other"), new HttpApiException(503, "Service unavailable")), getAssistance).Shown);

            Assert.Equal(GlobalStrings.ServerUnavaiableTV_Title, box.message);
            Assert.StartsWith(GlobalStrings.ServerUnavaiableTreeVault_Description, box.details);
            Assert.Equal(MessageBoxService.Image.Error, box.image);
            Assert.Equal(2, box.buttons.Length);
            // There are two buttons, and the first one carries the assistance callback passed to
            // Process.
            Assert.Same(getAssistance, box.buttons[0].Clicked);
        }

        [Fact]
        public async Task QuotaErrorShowsTheServersReason()
        {
            // A signed-in user asks to upload a tree far past his storage plan.
            var configuration = new FTMCloud.Client.HttpConfiguration { BasePath = TestCloud.Server.ApiPath };
            configuration.AuthServiceProvider.AuthService = BearerAuth.ForNewUser("host");
            // 1L << 40 asks for 1,099,511,627,776 bytes of document, which the test server refuses
            // with SIZELIMITEXCEEDED.
            var ex = await Failure(() => new DocumentsApi(configuration).CanCreateSyncDocumentAsync(documentSize: 1L << 40, mediaSize: 0, totalRecordCount: 1));
            Assert.Equal(FtmError.CodeEnum.SIZELIMITEXCEEDED, Assert.IsType<FtmError>(Assert.IsType<HttpApiException>(ex).ErrorContent).Code);

            var box = Assert.Single(Report(ex).Shown);

            Assert.Equal(GlobalStrings.ServerUnknownErrorTV_Title, box.message);
            // For this error the details are the server's own message text, not a string from
            // GlobalStrings.
            Assert.Equal("Size limit exceeded", box.details);
        }
    }
}
