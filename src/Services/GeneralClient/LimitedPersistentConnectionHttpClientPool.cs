/*
 * Hands out HttpClient instances bound to a base address, keeping up to a target number of
 * reusable keep-alive clients and creating throwaway clients when none of them is idle.
 * AcquireClient pops an idle persistent client or creates a new one, and FreeClient either pushes
 * a persistent client back or disposes it. Changing BasePath, PersistentConnectionCount or the
 * provider's handler factory disposes idle clients, marks in-use persistent clients for disposal
 * when they are freed, and calls CheckAndManagePersistentConnections to trim or refill the
 * persistent set to the target. The lock on the idle stack also guards the acquired-persistent
 * list, and the lock on the dispose-on-free set is only taken inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Net.Http;
using System.Net.Http.Handlers;

namespace Sync.JALTALOR.Services.GeneralClient
{
    /// <summary>
    /// Simple pool that enhances HttpClient message throughput<br/> because there is only N persistent connections
    /// </summary>
    public class LimitedPersistentConnectionHttpClientPool : IHttpClientPool
    {
        private IHttpMessageHandlerProvider _messageHandlerProvider;
        /// <summary>
        /// Overflow clients created when no persistent client is idle; FreeClient disposes them
        /// instead of reusing them.
        /// </summary>
        private List<HttpClient> _acquiredNonPersistentClients;
        /// <summary>
        /// Persistent clients currently handed out; guarded by the lock on
        /// _availablePersistentClients rather than by its own lock.
        /// </summary>
        private List<HttpClient> _acquiredPersistentClients;
        /// <summary>
        /// Idle persistent clients ready for reuse; its lock also covers
        /// _acquiredPersistentClients.
        /// </summary>
        private Stack<HttpClient> _availablePersistentClients;
        private Uri _basePath;
        /// <summary>
        /// Target total of idle plus acquired persistent clients that
        /// CheckAndManagePersistentConnections maintains.
        /// </summary>
        private int _persistentConnectionCount;
        /// <summary>
        /// Needed if we wrap <see cref="System.Net.Http.HttpClientHandler"/> in <see cref="System.Net.Http.DelegatingHandler"/>s to decompress content, as default HttpClientHandler auto-decompression not working<br/>
        /// because of null decompression method passed in contructor of HttpContent
        /// </summary>
        private DecompressionMethods _decompressionMethod;
        /// <summary>
        /// Clients that must be disposed instead of reused when freed, because the address, handler
        /// or target count changed while they were in use.
        /// </summary>
        private HashSet<HttpClient> _disposeOnFree;

        public LimitedPersistentConnectionHttpClientPool(int persistentConnectionCount, Uri basePath, DecompressionMethods decompres = DecompressionMethods.None, IHttpMessageHandlerProvider messageHandlerProvider = null)
        {
            _messageHandlerProvider = messageHandlerProvider;
            if (_messageHandlerProvider != null)
            {
                _messageHandlerProvider.MessageHandlerFactoryChanged += OnMessageHandlerChanged;
            }

            _basePath = basePath;
            _persistentConnectionCount = persistentConnectionCount;
            _decompressionMethod = decompres;
            _availablePersistentClients = new Stack<HttpClient>();

            // Fills the idle stack up front; this only pushes, so it can run before the acquired
            // lists exist.
            CreatePersistentConnections(_persistentConnectionCount);

            _acquiredPersistentClients = new List<HttpClient>();
            _acquiredNonPersistentClients = new List<HttpClient>();
            _disposeOnFree = new HashSet<HttpClient>();
        }

        public HttpClient AcquireClient()
        {
            CheckDisposed();

            HttpClient ret = null;

            lock (_availablePersistentClients)
            {
                if (_availablePersistentClients.Count > 0)
                {
                    ret = _availablePersistentClients.Pop();
                    // Re-adds keep-alive because FreeClient clears every default header before
                    // pushing a client back.
                    ret.DefaultRequestHeaders.Connection.Add("keep-alive");
                    _acquiredPersistentClients.Add(ret);
                }
            }
            if (ret == null)
            {
                // Created outside the lock and without a keep-alive header, so it is not counted
                // toward the persistent target.
                ret = CreateConnection();

                lock (_acquiredNonPersistentClients)
                {
                    _acquiredNonPersistentClients.Add(ret);
                }
            }

            return ret;
        }

        public void FreeClient(HttpClient acquiredClient)
        {
            CheckDisposed();

            var persistent = false;
            lock (_availablePersistentClients)
            {
                // Remove returns false for a client not in the persistent list, which sends it to
                // the non-persistent branch.
                persistent = _acquiredPersistentClients.Remove(acquiredClient);
            }

            if (persistent)
            {
                bool disposeOnFree = false;
                lock (_disposeOnFree)
                {
                    disposeOnFree = _disposeOnFree.Remove(acquiredClient);
                }

                if (!disposeOnFree)
                {
                    // Removes headers the previous borrower added so the next caller starts clean;
                    // AcquireClient restores keep-alive.
                    acquiredClient.DefaultRequestHeaders.Clear();

                    lock (_availablePersistentClients)
                    {

                        _availablePersistentClients.Push(acquiredClient);
                    }
                }
                else
                {
                    acquiredClient.Dispose();
                    // Replaces the disposed client with a new one when the persistent set has
                    // fallen below its target.
                    CheckAndManagePersistentConnections();
                }
            }
            else
            {
                lock (_acquiredNonPersistentClients)
                {
                    persistent = _acquiredNonPersistentClients.Remove(acquiredClient);
                }

                if (!persistent)
                {
                    // Clients trimmed by CheckAndManagePersistentConnections are removed from the
                    // acquired list and kept only in this set, so they are found here; a client in
                    // neither collection is left alone.
                    lock (_disposeOnFree)
                    {
                        persistent = _disposeOnFree.Remove(acquiredClient);
                    }
                }

                if (persistent)
                {
                    acquiredClient.Dispose();
                }
            }
        }

        public Uri BasePath { get {
                return _basePath;
            }
            // Idle clients are replaced with new ones; clients in use are marked to be disposed when
            // freed, since their address cannot change mid-request.
            set {
                CheckDisposed();
                // Uri's inequality operator compares addresses by value, so setting an equal
                // address does nothing.
                if (_basePath != value)
                {
                    _basePath = value;
                    lock (_availablePersistentClients)
                    {
                        lock (_disposeOnFree)
                        {
                            foreach (var e in _acquiredPersistentClients)
                            {
                                _disposeOnFree.Add(e);
                            }
                        }

                        while (_availablePersistentClients.Count > 0)
                        {
                            _availablePersistentClients.Pop().Dispose();
                        }
                    }

                    // Refills the idle stack with clients bound to the new address, counting
                    // marked in-use clients until they are freed.
                    CheckAndManagePersistentConnections();
                }
            }
        }

        /// <summary>
        /// Applies the same replacement as the BasePath setter, so new clients are built with the
        /// provider's new handler factory.
        /// </summary>
        private void OnMessageHandlerChanged(object sender, EventArgs newHandler)
        {
            lock (_availablePersistentClients)
            {
                lock (_disposeOnFree)
                {
                    foreach (var e in _acquiredPersistentClients)
                    {
                        _disposeOnFree.Add(e);
                    }
                }
                while (_availablePersistentClients.Count > 0)
                {
                    _availablePersistentClients.Pop().Dispose();
                }
            }

            CheckAndManagePersistentConnections();
        }

        private void CreatePersistentConnections(int count)
        {
            for (int i = 0; i < count; i++)
            {
                var persistentConnection = CreatePersistantConnection();
                _availablePersistentClients.Push(persistentConnection);
            }
        }

        private void CheckAndManagePersistentConnections()
        {
            lock (_availablePersistentClients)
            {
                lock (_disposeOnFree)
                {
                    // Trims acquired clients first, then idle ones; for example, with a target of
                    // 2, 1 idle and 3 acquired, two acquired clients are moved to the
                    // dispose-on-free set, leaving 1 idle and 1 acquired.
                    while (_persistentConnectionCount < _availablePersistentClients.Count + _acquiredPersistentClients.Count)
                    {
                        if (_acquiredPersistentClients.Count > 0)
                        {
                            var lastIndex = _acquiredPersistentClients.Count - 1;
                            _disposeOnFree.Add(_acquiredPersistentClients[lastIndex]);
                            _acquiredPersistentClients.RemoveAt(lastIndex);
                        }
                        else if (_availablePersistentClients.Count > 0)
                        {
                            _availablePersistentClients.Pop().Dispose();
                        }
                        else break;
                    }
                }

                // For example, with a target of 3, 0 idle and 1 acquired, 2 new idle clients are
                // created.
                var create = _persistentConnectionCount - (_availablePersistentClients.Count + _acquiredPersistentClients.Count);
                if (create > 0)
                {
                    CreatePersistentConnections(create);
                }
            }
        }

        /// <summary>
        /// Gets the message handler by message handler provider if possible and wraps it in <see cref="HttpClientHandler"/> if <see cref="_decompressionMethod"/> is not None
        /// </summary>
        /// <returns></returns>
        protected virtual HttpMessageHandler GetMessageHandler()
        {
            // The provider's handler is outermost and the HttpClientHandler innermost, so
            // decompression happens before provider handlers see the content.
            var provHandler = _messageHandlerProvider?.MessageHandlerFactory;

            HttpMessageHandler innerHandler = null;
            if (_decompressionMethod != DecompressionMethods.None)
            {
                innerHandler = new HttpClientHandler() { AutomaticDecompression = _decompressionMethod };
            }
            else
            {
                innerHandler = new HttpClientHandler();
            }
             
            if (provHandler != null)
            {
                var resultHandler = provHandler.CreateHandler();
                if (innerHandler != null)
                {
                    resultHandler.InnerHandler = innerHandler;
                }
                return resultHandler;
            }

            return innerHandler;
        }

        private HttpClient CreateConnection()
        {
            HttpMessageHandler handler = GetMessageHandler();
            var client = handler == null ? new HttpClient() : new HttpClient(handler);

            client.BaseAddress = _basePath;
            // Requests from pool clients are never cut off by HttpClient's own timeout, so any
            // time limit has to come from a cancellation token.
            client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            return client;
        }


        private HttpClient CreatePersistantConnection()
        {
            var result = CreateConnection();
            result.DefaultRequestHeaders.Connection.Add("keep-alive");
            return result;
        }

        public int PersistentConnectionCount
        {
            get
            {
                return _persistentConnectionCount;
            }
            set
            {
                // A negative value is clamped to 0, and with 0 every AcquireClient call creates a
                // throwaway client.
                if (value < 0) value = 0;
                if (_persistentConnectionCount != value)
                {
                    _persistentConnectionCount = value;
                    CheckAndManagePersistentConnections();
                }
            }
        }

        #region Disposability
        private bool _disposedValue = false;
        /// <summary>
        /// Disposes acquired clients as well as idle ones, including clients callers still hold.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    lock (_acquiredNonPersistentClients)
                    {
                        foreach (var e in _acquiredNonPersistentClients)
                        {
                            e.Dispose();
                        }
                        _acquiredNonPersistentClients.Clear();
                    }

                    lock (_availablePersistentClients)
                    {
                        foreach (var e in _acquiredPersistentClients)
                        {
                            e.Dispose();
                        }

                        _acquiredPersistentClients.Clear();
                        while (_availablePersistentClients.Count>0)
                        {
                            _availablePersistentClients.Pop().Dispose();
                        }
                    }
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void CheckDisposed()
        {
            if (_disposedValue)
            {
                // FreeClient checks this too, so returning a client after the pool is disposed
                // throws ObjectDisposedException.
                throw new ObjectDisposedException("LimitedPersistentConnectionHttpClientPool");
            }
        }
        #endregion
    }
}
