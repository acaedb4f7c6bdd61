/*
 * Turns exceptions raised during cloud synchronization into a message box for the user, choosing
 * the title, text, details, icon and buttons by exception type. The public Process overloads
 * reduce an AggregateException to one preferred inner exception, let ProcessException fill a
 * MessageShowerInfo, and fall back to the inner exception when no message text results. A dialog
 * is shown only when a message box service is supplied. GetErrorMessage runs the same path with no
 * service, so it returns the detailed text without showing anything. The default services are
 * static settable properties shared by every caller.
 */
using FTM.Shared;
using FTM.Shared.Helpers;
using FTM.Shared.Services.MessageBoxService;
using MyFamily.Shared.LocationConfiguration;
using Sync.JALTALOR.FTMCloud.Model;
using Sync.JALTALOR.Models;
using Sync.JALTALOR.Services.GeneralClient;
using Sync.JALTALOR.SSO.Model;
using Sync.JALTALOR.SSO.Model.Services.UserManagementService.Messages;
using InstallerLib.Registration;
using Sync.JALTALOR.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Web;
using MessageBoxStandardImage = FTM.Shared.Services.MessageBoxService.Image;
using FTM.Shared.Services;
using FTM.Shared.Utils.Extensions;

namespace Sync.JALTALOR.Utils
{
    public static class ExceptionToUserMessageAdapter
    {
        /// <summary>
        /// Used by the single-argument Process overload; if it is null, that overload builds the
        /// message but shows no dialog.
        /// </summary>
        public static IMessageBoxService DefaultMessageBoxService { get; set; }
        public static ILogService DefaultLogService { get; set; }

        public static void Process(Exception ex, ButtonInfoClicked action = null)
        {
            // Only this overload filters out unauthorized API errors; the overloads that take a
            // service show a dialog for them too.
            if (!NeedToProcessException(ex))
                return;

            Process(ex, DefaultMessageBoxService, action);
        }

        /// <summary>
        /// Returns the detailed text of the chosen message, which can be null or empty even when a
        /// dialog was shown.
        /// </summary>
        public static string Process(Exception ex, IMessageBoxService messageBoxService, ButtonInfoClicked action = null)
        {
            MessageShowerInfo mi;

            // An aggregate is reduced to one inner exception first, so only one dialog appears
            // however many tasks failed.
            var aggrEx = ex as AggregateException;
            mi = aggrEx != null
                    ? ProcessAggregateException(aggrEx, messageBoxService)
                    : ProcessException(ex, messageBoxService, action);

            // ProcessException starts from a non-empty default text, so this branch is reached
            // mainly when a plain exception has an empty Message.
            if (string.IsNullOrEmpty(mi.MessageText))
            {
                if (ex.InnerException != null)
                {
                    // Recursion goes one level down per call and ends when an exception with text
                    // or with no InnerException is reached.
                    return Process(ex.InnerException, messageBoxService, action);
                }
                else
                {
                    mi.MessageText = GlobalStrings.AnErrorOccurredWhileSynchronizingThisTreeTryAgainLater;
                }
            }

            // The main window of the current process is passed as the dialog owner; with a null
            // service nothing is created or shown.
            var stdBox = mi.Service?
                .CreateStandardDialog(mi.Title, mi.MessageText, mi.DetailedText, mi.Icon, mi.LeftToRightButtons, mi.DefaultButton
                                      , System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            if (stdBox != null)
                stdBox.ShowDialog();
            return mi.DetailedText;
        }

        /// <summary>
        /// Only writes the exception to the log when a log service is given; nothing is shown to
        /// the user.
        /// </summary>
        public static void Process(Exception ex, ILogService logService)
        {
            if (logService != null)
            {
                logService.WriteException(ex);
            }
        }

        /// <summary>
        /// Passing a null service keeps the dialog from appearing, so this only computes and
        /// returns the detailed text.
        /// </summary>
        public static string GetErrorMessage(Exception ex)
        {
            return Process(ex, (IMessageBoxService)null, null);
        }

        #region ProcessAggragateException and ProcessException
        private static MessageShowerInfo ProcessAggregateException(AggregateException ae, IMessageBoxService messageBoxService)
        {
            // Flatten lifts exceptions out of nested aggregates so the type checks below see them.
            // Priority is HttpServiceException, then HttpApiException, then the first exception.
            // An empty list gives null, and ProcessException then keeps its default texts.
            ReadOnlyCollection<Exception> innerExceptions = ae.Flatten().InnerExceptions;

            //This will take first required exception
            var innerEx = innerExceptions.FirstOrDefault(ie => ie is HttpServiceException);
            if (innerEx == null)
            {
                innerEx = innerExceptions.FirstOrDefault(ie => ie is HttpApiException);
                if (innerEx == null)
                {
                    innerEx = innerExceptions.FirstOrDefault();
                }
            }
            // No button action is passed here, so buttons built for the chosen inner exception get
            // a null action.
            var result = ProcessException(innerEx, messageBoxService);
            return result;
        }

        public static bool IsServerUnavailableFromException(HttpApiException e)
        {
            return e.IsServerUnavailableError();
        }

        /// <summary>
        /// Version of the executing assembly as dotted text.
        /// </summary>
        private static string AssemblyVersion
        {
            get => Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Joins the description and a space with the questions title and the support text, which
        /// follow each other with no separator.
        /// </summary>
        private static string ServerUnavaiableTV_DetailedMessage
        {
            get => $"{GlobalStrings.ServerUnavaiableTreeVault_Description} " +
                        $"{GlobalStrings.ServerUnavaiableQuestionsTV_Title}{GlobalStrings.ServerUnavaiableTV_FTMSupport}";
        }

        /// <summary>
        /// Returns false only for an HttpApiException that reports itself as unauthorized; every
        /// other exception, including null, is processed.
        /// </summary>
        private static bool NeedToProcessException(Exception ex)
        {
            var e = ex as HttpApiException;
            return e == null || !e.IsUnauthorized();
        }

        /// <summary>
        /// Fills a message description in three steps: defaults first, then the API or transport
        /// case, then a few known exception types. An unmatched non-null exception shows its own
        /// Message.
        /// </summary>
        private static MessageShowerInfo ProcessException(Exception ex, IMessageBoxService messageBoxService, ButtonInfoClicked action = null)
        {
            // Defaults cover a null exception and the OperationCanceledException case; the icon
            // stays Error unless the server-unavailable branch changes it.
            var mi = new MessageShowerInfo()
            {
                Title = GlobalStrings.TreeVaultCloudServices,
                Service = messageBoxService,
                MessageText = GlobalStrings.AnErrorHasOccurredTheOperationHasBeenCanceled
            };

            var apiEx = ex as HttpApiException;
            if (apiEx != null)
            {
                mi.Service = messageBoxService;
                // A server outage gets a warning with a Get Assistance button, which is the
                // default and carries the caller's action, and a Cancel button. Other API errors
                // keep the default text and show the server's error content as details.
                if (IsServerUnavailableFromException(apiEx))
                {
                    mi.Title = GlobalStrings.TreeVaultCloudServices;
                    mi.MessageText = GlobalStrings.ServerUnavaiableTV_Title;
                    mi.DetailedText = ServerUnavaiableTV_DetailedMessage;
                    var getAssistance = MessageBoxPredefinedButtonInfoFactory.CreateGetAssistance(action);
                    var cancel = MessageBoxPredefinedButtonInfoFactory.CreateCancel(null);
                    mi.SetLeftToRightButtons(new[] { getAssistance, cancel }, getAssistance);
                    mi.Icon = MessageBoxStandardImage.Warning;
                }
                else
				{
					mi.DetailedText = GetErrorContentString(apiEx);
                }
            }
            else
            {
                var httpServiceEx = ex as HttpServiceException;
                if (httpServiceEx != null)
                {
                    mi.Service = messageBoxService;
                    // The WebException is looked for in the inner exception chain, not in the
                    // HttpServiceException itself.
                    WebException webEx = GetInnerException<WebException>(httpServiceEx);
                    // Only a connection failure is treated as the server being down; any other
                    // status, or no WebException, is shown as a generic network error.
                    if (webEx != null && webEx.Status == WebExceptionStatus.ConnectFailure)
                    {
                        mi.Title = GlobalStrings.TreeVaultCloudServices;
                        mi.MessageText = GlobalStrings.ServerUnavaiableTV_Title;
                        mi.DetailedText = ServerUnavaiableTV_DetailedMessage;
                        // The support link includes the product version and build, joined by a dot
                        // and URL-encoded as one query value.
                        var okBtn = MessageBoxPredefinedButtonInfoFactory.CreateOpenUrlButton(GlobalStrings.ContactSupport,
                            ((ILocationSet)LocationProvider.Current).GetFamilySearchOnlineTechSupportURL(
                                HttpUtility.UrlEncode($"{RegistrationTools.FTMProductVersion}.{RegistrationTools.FTMBuild}")).AbsoluteUri);
                        mi.SetLeftToRightButtons(new[] { okBtn }, okBtn);
                    }
                    else
                    {
                        mi.MessageText = GlobalStrings.NetworkConnectionErrorTitle;
                        mi.DetailedText = GlobalStrings.NetworkConnectionErrorDescription;
                    }
                }
                else if (ex is OperationCanceledException)
                {
                    // Same text as the default, set here so the type check stops cancellations
                    // from falling through to the raw Message.
                    mi.MessageText = GlobalStrings.AnErrorHasOccurredTheOperationHasBeenCanceled;
                }
                else if (ex is UnsupportedMediaTypeException)
                {
                    mi.MessageText = GlobalStrings.NetworkConnectionErrorTitle;
                    mi.DetailedText = GlobalStrings.NetworkConnectionErrorDescription;
                }
                else if (ex != null)
                {
                    // An empty Message here leaves MessageText empty, which makes Process retry
                    // with the inner exception.
                    mi.MessageText = ex.Message;
                }
            }
            return mi;
        }

        /// <summary>
        /// Extracts readable text from the server's error body. Each of the two Error models
        /// prefers its _Error text and otherwise falls back to its Code: a name looked up by
        /// attribute for the cloud model, plain ToString for the SSO model. A string body is
        /// returned as is, and anything else yields an empty string.
        /// </summary>
        private static string GetErrorContentString(HttpApiException httpApiEx)
        {
            object content = httpApiEx.ErrorContent;

            if (content is Sync.JALTALOR.FTMCloud.Model.Error)
            {
                Sync.JALTALOR.FTMCloud.Model.Error error = content as Sync.JALTALOR.FTMCloud.Model.Error;

                if (!string.IsNullOrEmpty(error._Error))
                    return error._Error;

                return EnumUtils.GetNameByAttribute(error.Code);
            }
            else if (content is Sync.JALTALOR.SSO.Model.Error)
            {
                Sync.JALTALOR.SSO.Model.Error error = content as Sync.JALTALOR.SSO.Model.Error;

                if (!string.IsNullOrEmpty(error._Error))
                    return error._Error;

                return error.Code.ToString();
            }
            else if (content is string)
            {
                return content as string;
            }

            return string.Empty;
        }
        #endregion

        #region Search InnerException
        /// <summary>
        /// Walks the InnerException chain starting below ex, so ex itself is never matched. An
        /// AggregateException met on the way is searched through its flattened members before the
        /// walk moves on to its own InnerException. Returns the first match or null.
        /// </summary>
        private static T GetInnerException<T>(Exception ex) where T : Exception
        {
            T result = null;
            for (var inner = ex.InnerException; result == null && inner != null; inner = inner.InnerException)
            {
                result = inner as T;
                if (result == null)
                {
                    var aggrEx = inner as AggregateException; //Recursion
                    if (aggrEx != null)
                    {
                        result = GetInnerException<T>(aggrEx);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each flattened member is passed to the Exception overload, so only that member's inner
        /// chain is searched; the first hit wins.
        /// </summary>
        private static T GetInnerException<T>(AggregateException ex) where T : Exception
        {
            foreach (var inner in ex.Flatten().InnerExceptions)
            {
                var result = GetInnerException<T>(inner);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        #endregion

        #region MessageShowerInfo class
        /// <summary>
        /// Collects everything needed to build one standard dialog, plus the service that will show
        /// it.
        /// </summary>
        private class MessageShowerInfo
        {
            public MessageBoxStandardImage Icon { get; set; } = MessageBoxStandardImage.Error;
            public string Title { get; set; }
            public string MessageText { get; set; }
            public string DetailedText { get; set; }
            public IMessageBoxService Service { get; set; }

            public ButtonInfo[] LeftToRightButtons { get; private set; }

            public ButtonInfo DefaultButton { get; private set; }

            /// <summary>
            /// Throws ArgumentOutOfRangeException when the default button is not one of the given
            /// buttons, so a dialog never gets a default it cannot show.
            /// </summary>
            public void SetLeftToRightButtons(ButtonInfo[] leftToRightButtons,
                                        ButtonInfo defaultButton)
            {
                if (!leftToRightButtons.Contains(defaultButton))
                    throw new ArgumentOutOfRangeException("defaultButton", "leftToRightButtons should contains defaultButton value!");

                LeftToRightButtons = leftToRightButtons;
                DefaultButton = defaultButton;
            }
        }
        #endregion
    }
}
