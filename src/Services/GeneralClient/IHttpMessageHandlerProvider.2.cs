/*
 * Exposes a delegating-handler factory together with an event signalling that the factory changed.
 */
using System;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface IHttpMessageHandlerProvider
    {
        event EventHandler MessageHandlerFactoryChanged;

        IDelegatingHandlerFactory MessageHandlerFactory { get; }
    }
}
