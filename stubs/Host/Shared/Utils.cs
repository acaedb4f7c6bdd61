// Stand-in for the host program (FTM.Shared): the host's utilities that src/ calls.
namespace FTM.Shared
{
    public static partial class Utils
    {
        /// <summary>
        /// The cloud environment the host talks to; each client names the environments its own way.
        /// </summary>
        public enum FtmCloudServiceId
        {
            Production, Staging, Test, Development, Pentest,
            Prod, Stage, QA, Dev,
            Stg, Stg01, Stg02, Sta,
            CloudProd, CloudStage, CloudQA, CloudDev, CloudPentest
        }

        public static FtmCloudServiceId GetFtmCloudServiceId() => FtmCloudServiceId.Production;
    }
}
