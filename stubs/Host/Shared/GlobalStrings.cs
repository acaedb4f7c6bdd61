// Stand-in for the host program (FTM.Shared): the program's user-facing texts that src/ shows.
namespace FTM.Shared
{
    public static class GlobalStrings
    {
        public static string ProductName => "Family Tree";
        public static string TreeVaultCloudServices => "Cloud services";
        public static string AnErrorHasOccurredTheOperationHasBeenCanceled => "An error has occurred. The operation has been canceled.";
        public static string AnErrorOccurredWhileSynchronizingThisTreeTryAgainLater => "An error occurred while synchronizing this tree. Try again later.";
        public static string ServerUnavaiableTV_Title => "The cloud service is unavailable.";
        public static string ServerUnavaiableTreeVault_Description => "The cloud service cannot be reached right now. Your tree is safe on this computer; try again later.";
        public static string ServerUnavaiableQuestionsTV_Title => "Questions? ";
        public static string ServerUnavaiableTV_FTMSupport => "Contact support.";
        public static string ServerUnknownErrorTV_Title => "The cloud service reported an error.";
        public static string NetworkConnectionErrorTitle => "Network connection error.";
        public static string NetworkConnectionErrorDescription => "Check your internet connection and try again.";
        public static string ContactSupport => "Contact Support";
        /// <summary>{0}: the time the maintenance ends.</summary>
        public static string MaintainceWork_Description => "The cloud service is under maintenance until {0}.";
        public static string MaintainceWorkWithoutTime_Description => "The cloud service is under maintenance.";
        public static string DetailsButton => "Details";
        public static string HistoricalWeatherNotFoundTitle => "No historical weather found";
        public static string HistoricalWeatherNotFoundMessage => "No historical weather was found for this fact's date and place.";
        public static string UntitledPhoto => "Untitled";
        public static string MediaFilesLabel => "Media files";
    }
}
