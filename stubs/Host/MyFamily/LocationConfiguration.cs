// Stand-in for the host program (MyFamily.Shared.LocationConfiguration): the web addresses the
// program links to. The cloud account pages are paths relative to the sign-in server, which the
// engine resolves against its own base address.
using System;

namespace MyFamily.Shared.LocationConfiguration
{
    public interface ILocationSet
    {
        string TreeVaultUpgradeStoragePlanPath { get; }
        string TreeVaultNextOfKinURL { get; }
        string TreeVaultFTMConnectURL { get; }
        string TreeVaultFTMAlbumWALKURL { get; }
        string TreeVaultNextOfKinAboutURL { get; }
        string TreeVaultTreeSharingURL { get; }
        string GetTreeVaultSubscriptionPath(string subscriptionInitiateId);
        string GetTreeVaultForgotPasswordPath(string encodedEmail);
        Uri GetFamilySearchOnlineTechSupportURL(string encodedVersion);
    }

    public class LocationSet : ILocationSet
    {
        /// <summary>Where the support pages are.</summary>
        public Uri SupportBaseUri { get; set; } = new Uri("http://127.0.0.1/support/");

        public string TreeVaultUpgradeStoragePlanPath => "account/plan";
        public string TreeVaultNextOfKinURL => "account/next-of-kin";
        public string TreeVaultFTMConnectURL => "account/connect";
        public string TreeVaultFTMAlbumWALKURL => "account/album-walk";
        public string TreeVaultNextOfKinAboutURL => "account/next-of-kin/about";
        public string TreeVaultTreeSharingURL => "account/sharing";
        public string GetTreeVaultSubscriptionPath(string subscriptionInitiateId) => "account/subscription?initiate=" + subscriptionInitiateId;
        public string GetTreeVaultForgotPasswordPath(string encodedEmail) => "account/forgot-password?email=" + encodedEmail;
        public Uri GetFamilySearchOnlineTechSupportURL(string encodedVersion) => new Uri(SupportBaseUri, "?version=" + encodedVersion);
    }

    public static class LocationProvider
    {
        public static ILocationSet Current { get; set; } = new LocationSet();
    }
}
