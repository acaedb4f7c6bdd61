using System;
using System.Net.Http;
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.CloudServices
{
    /// <summary>
    /// Installed on a client configuration (SSO, FTMWeather): reports each exchange of that client
    /// to the cloud service as a request of the given service. The service is held weakly, so the
    /// configuration does not keep it alive.
    /// </summary>
    internal class PerformExchangeExecutionObserverProxy : IPerformExchangeExecutionObserver
    {
        private readonly WeakReference<FtmCloudSyncService> _cloudSrv;
        private readonly FtmServiceId _serviceId;

        public PerformExchangeExecutionObserverProxy(FtmCloudSyncService cloudSrv, FtmServiceId serviceId)
        {
            _cloudSrv = new WeakReference<FtmCloudSyncService>(cloudSrv);
            _serviceId = serviceId;
        }

        public void ExecuteCompleteSuccess(HttpClient httpClient)
        {
            if (_cloudSrv.TryGetTarget(out var cloudSrv))
                cloudSrv.ExecuteCompleteSuccess(_serviceId);
        }

        public void ExecuteCompleteWithError(HttpClient httpClient, Exception ex)
        {
            if (_cloudSrv.TryGetTarget(out var cloudSrv))
                cloudSrv.ExecuteCompleteWithError(ex, _serviceId);
        }
    }

    /// <summary>
    /// Installed on the FTMCloud client configuration: reports each exchange of the tree cloud to
    /// the cloud service's CloudServiceRequestCompleted side.
    /// </summary>
    internal class FCSSPerformExchangeExecutionObserverProxy : IPerformExchangeExecutionObserver
    {
        private readonly WeakReference<FtmCloudSyncService> _cloudSrv;

        public FCSSPerformExchangeExecutionObserverProxy(FtmCloudSyncService cloudSrv)
        {
            _cloudSrv = new WeakReference<FtmCloudSyncService>(cloudSrv);
        }

        public void ExecuteCompleteSuccess(HttpClient httpClient)
        {
            if (_cloudSrv.TryGetTarget(out var cloudSrv))
                cloudSrv.CloudExecuteCompleteSuccess(FtmServiceId.FtmCloud);
        }

        public void ExecuteCompleteWithError(HttpClient httpClient, Exception ex)
        {
            if (_cloudSrv.TryGetTarget(out var cloudSrv))
                cloudSrv.CloudExecuteCompleteWithError(ex, FtmServiceId.FtmCloud);
        }
    }
}
