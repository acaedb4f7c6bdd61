/*
 * Turns exceptions raised during synchronization into a message dialog for the user. The public
 * Process skips unauthorized HttpApiException errors and then hands the rest to the private
 * Process. That method picks the most relevant exception from an AggregateException and maps it
 * through ProcessException into a MessageShowerInfo holding the title, texts, icon and buttons. If
 * the mapped text is empty, it retries on the inner exception before using a generic message. The
 * dialog goes through DefaultMessageBoxService, so nothing is shown until that property is set.
 * Any exception thrown while doing this is swallowed.
 */
using FTM.Shared;
using FTM.Shared.Services;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using Sync.JALTALOR.Services.GeneralClient;
using FTM.Shared.Helpers;
using MyFamily.Shared.LocationConfiguration;
using System.Web;
using InstallerLib.Registration;

namespace Sync.JALTALOR.Utils
{
    public static class ExceptionToUserMessageAdapter
    {
        /// <summary>
        /// When this is null, info.Service stays null and the null-conditional call in the private
        /// Process shows no dialog.
        /// </summary>
        public static IMessageBoxService DefaultMessageBoxService { get; set; }
        public static ILogService DefaultLogService { get; set; }
        
        /// <summary>
        /// This is the entry point for showing an error. The empty catch discards every failure,
        /// including the ArgumentOutOfRangeException that SetLeftToRightButtons can throw, so
        /// reporting an error never throws to the caller.
        /// </summary>
        public static void Process(Exception ex, MessageBoxService.ButtonInfoClicked action = null)
        {
            try
            {
                // An HttpApiException that reports unauthorized produces no dialog at all.
                if (!NeedToProcessException(ex))
                    return;
                Process(ex, DefaultMessageBoxService, action);
            }
            catch (Exception)
            {
                
            }
        }
        
        /// <summary>
        /// Returns the detailed text of whichever exception finally supplied the message, which may
        /// be null when the chosen case sets no detail.
        /// </summary>
        private static string Process(Exception ex, IMessageBoxService messageBoxService,
            MessageBoxService.ButtonInfoClicked action = null)
        {
            var info = ex is AggregateException aggregateException
                ? ProcessAggregateException(aggregateException, messageBoxService, action)
                : ProcessException(ex, messageBoxService, action);

            // if no recognized exception, go deeper
            if (string.IsNullOrEmpty(info.MessageText))
            {
                // Recursion happens only when the mapped text is null or empty, for example a
                // plain exception whose Message is "" that wraps an HttpApiException. In that case
                // the inner exception's dialog is shown and its detail is returned.
                if (ex.InnerException != null)
                    return Process(ex.InnerException, messageBoxService, action);
                // Used only when neither this exception nor any inner one produced text.
                info.MessageText = GlobalStrings.AnErrorOccurredWhileSynchronizingThisTreeTryAgainLater;
            }

            // The message is shown as a dialog when there is a message box service.
            info.Service?.CreateStandardDialog(info.Title, info.MessageText, info.DetailedText, info.Icon, info.LeftToRightButtons,
                info.DefaultButton, System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle)?.ShowDialog();

            return info.DetailedText;
        }

        /// <summary>
        /// Only writes the exception to the given log service and shows nothing. A null service is
        /// ignored.
        /// </summary>
        public static void Process(Exception ex, ILogService logService)
        {
            if (!(logService is null)) 
                logService.WriteException(ex);
        }

        /// <summary>
        /// Flatten removes nested aggregates. An HttpServiceException is preferred over an
        /// HttpApiException, which is preferred over the first listed exception. An empty list
        /// yields null, which falls into ProcessException's default case and keeps the default
        /// canceled-operation text.
        /// </summary>
        private static MessageShowerInfo ProcessAggregateException(AggregateException ae,
            IMessageBoxService messageBoxService, MessageBoxService.ButtonInfoClicked action = null)
        {
            var list = ae.Flatten().InnerExceptions;
            var ex = list.FirstOrDefault(ie => ie is HttpServiceException) ?? 
                     list.FirstOrDefault(ie => ie is HttpApiException) ??
                     list.FirstOrDefault();
            
            return ProcessException(ex, messageBoxService, action);
        }

        /// <summary>
        /// Collects the dialog parameters. Buttons can only be set as a pair through
        /// SetLeftToRightButtons, so the default button always belongs to the array.
        /// </summary>
        private class MessageShowerInfo
        {
            public IMessageBoxService Service { get; set; }
            public string Title { get; set; }
            public string MessageText { get; set; }
            public string DetailedText { get; set; }
            public MessageBoxService.Image Icon { get; set; } = MessageBoxService.Image.None;
            public MessageBoxService.ButtonInfo[] LeftToRightButtons { get; private set; }
            public MessageBoxService.ButtonInfo DefaultButton { get; private set; }

            public void SetLeftToRightButtons(MessageBoxService.ButtonInfo[] leftToRightButtons,
                MessageBoxService.ButtonInfo defaultButton)
            {
                // The default button must be an element of the array. Otherwise this throws, and
                // the public Process swallows it, so no dialog appears.
                if (!leftToRightButtons.Contains(defaultButton))
                    throw new ArgumentOutOfRangeException(nameof(defaultButton), "leftToRightButtons should contains defaultButton value!");

                LeftToRightButtons = leftToRightButtons;
                DefaultButton = defaultButton;
            }
        }

        public static bool IsServerUnavailableFromException(HttpApiException e)
        {
            return e.IsServerUnavailableError();
        }

        private static string AssemblyVersion
        {
            get
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                AssemblyName n = asm.GetName();
                return n.Version.ToString();
            }
        }

        /// <summary>
        /// The description is followed by a line break, then the questions title and support text
        /// joined with no separator.
        /// </summary>
        private static string ServerUnavaiableTV_DetailedMessage => GlobalStrings.ServerUnavaiableTreeVault_Description +
            Environment.NewLine +
            GlobalStrings.ServerUnavaiableQuestionsTV_Title +
            GlobalStrings.ServerUnavaiableTV_FTMSupport;

        private static bool NeedToProcessException(Exception ex)
        {
            // Returns false only for an unauthorized HttpApiException. Every other exception,
            // including null, is processed.
            return !(ex is HttpApiException httpApiException && httpApiException.IsUnauthorized());
        }

        private static MessageShowerInfo ProcessException(Exception ex, IMessageBoxService messageBoxService, MessageBoxService.ButtonInfoClicked action = null)
        {
            // Starts from generic values so that each case below only overrides what differs. The
            // default case keeps these values for a null exception.
            var info = new MessageShowerInfo
            {
                Title = GlobalStrings.TreeVaultCloudServices,
                Service = messageBoxService,
                MessageText = GlobalStrings.AnErrorHasOccurredTheOperationHasBeenCanceled
            };

            switch (ex)
            {
                case HttpApiException apEx:
                    info.Service = messageBoxService;
                    info.Title = GlobalStrings.TreeVaultCloudServices;
                    // A server-unavailable error gets the fixed unavailable texts. Any other API
                    // error shows the server's error content as detail.
                    if (IsServerUnavailableFromException(apEx))
                    {
                        info.DetailedText = ServerUnavaiableTV_DetailedMessage;
                        info.MessageText = GlobalStrings.ServerUnavaiableTV_Title;
                    }
                    else
                    {
                        info.MessageText = GlobalStrings.ServerUnknownErrorTV_Title;
                        info.DetailedText = GetErrorContentString(apEx);
                    }

                    // The caller's action is attached to the Get Assistance button, which is also
                    // the default. Close sits to its right.
                    var buttonInfo = MessageBoxPredefinedButtonInfoFactory.CreateGetAssistance(action);
                    var buttonInfo2 = MessageBoxPredefinedButtonInfoFactory.CreateClose();
                    info.SetLeftToRightButtons(new[] { buttonInfo, buttonInfo2},
                        buttonInfo);
                    info.Icon = MessageBoxService.Image.Error;
                    break;
                case HttpServiceException serviceException:
                    info.Service = messageBoxService;
                    // The search begins at the service exception's inner exception and follows the
                    // chain, including the contents of aggregates.
                    var webException = GetInnerException<WebException>(serviceException);
                    // Only a connection failure gets the server-unavailable texts and a single
                    // Contact Support button. Its URL carries the URL-encoded string
                    // "version.build".
                    if (webException?.Status == WebExceptionStatus.ConnectFailure)
                    {
                        info.Title = GlobalStrings.TreeVaultCloudServices;
                        info.MessageText = GlobalStrings.ServerUnavaiableTV_Title;
                        info.DetailedText = ServerUnavaiableTV_DetailedMessage;

                        var buttonInfo3 = MessageBoxPredefinedButtonInfoFactory
                        .CreateOpenUrlButton(GlobalStrings.ContactSupport,
                               ((ILocationSet)LocationProvider.Current).GetFamilySearchOnlineTechSupportURL(System.Web.HttpUtility.UrlEncode(RegistrationTools.FTMProductVersion + "." + RegistrationTools.FTMBuild)).AbsoluteUri
                          );
                        info.SetLeftToRightButtons(new[] { buttonInfo3},
                            buttonInfo3);
                        break;
                    }

                    // Every other service failure, including one with no WebException inside,
                    // shows the network error texts with no buttons set and no icon.
                    info.MessageText = GlobalStrings.NetworkConnectionErrorTitle;
                    info.DetailedText = GlobalStrings.NetworkConnectionErrorDescription;
                    break;
                case OperationCanceledException _:
                    info.MessageText = GlobalStrings.AnErrorHasOccurredTheOperationHasBeenCanceled;
                    break;
                case UnsupportedMediaTypeException _:
                    info.MessageText = GlobalStrings.NetworkConnectionErrorTitle;
                    info.DetailedText = GlobalStrings.NetworkConnectionErrorDescription;
                    break;
                // An unrecognized exception shows its own Message. If that is empty, the private
                // Process tries the inner exception.
                default:
                    if (ex != null)
                        info.MessageText = ex.Message;
                    break;
            }

            return info;
        }

        private static string GetErrorContentString(HttpApiException httpApiEx)
        {
            // Guarded cases come before their unguarded forms. An FTMCloud error with an empty
            // _Error falls back to its code's attribute name, and an SSO error with an empty
            // _Error falls back to its code name. Null or unrecognized content returns an empty
            // string.
            switch (httpApiEx.ErrorContent)
            {
                case FTMCloud.Model.Error error when !string.IsNullOrEmpty(error._Error):
                    return error._Error;
                case FTMCloud.Model.Error error:
                    return error.Code.GetNameByAttribute();
                case SSO.Model.Error sError when !string.IsNullOrEmpty(sError._Error):
                    return sError._Error;
                case SSO.Model.Error sError:
                    return sError.Code.ToString();
                case string errorString:
                    return errorString;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The given exception itself is never tested, because the walk starts at its
        /// InnerException. When a node is an AggregateException that is not T, its flattened
        /// contents are searched before the walk moves on to that node's own InnerException.
        /// </summary>
        private static T GetInnerException<T>(Exception ex) where T : Exception
        {
            T result = null;
            Exception curEx = ex.InnerException;
            while (result == null && curEx != null)
            {
                result = curEx as T;
                if (result == null)
                    switch (curEx)
                    {
                        case AggregateException aex:
                            result = GetInnerException<T>(aex);
                            break;
                    }
                curEx = curEx.InnerException;
            }
            return result;
        }

        private static T GetInnerException<T>(AggregateException ex) where T : Exception
        {
            // Each flattened exception is passed to the Exception overload, which begins at that
            // exception's InnerException. The first match in list order wins, and null means no
            // match.
            var list = ex.Flatten().InnerExceptions;
            foreach (var e in list)
            {
                T result = GetInnerException<T>(e);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
