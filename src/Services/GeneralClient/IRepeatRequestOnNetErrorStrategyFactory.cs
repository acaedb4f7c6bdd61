/*
 * Builds a network-error retry strategy from the caught HttpRequestException and a callback to run
 * before retrying.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface IRepeatRequestOnNetErrorStrategyFactory 
    {
        IRepeatRequestOnNetErrorStrategy Create(HttpRequestException except, Func<Task> prepareBeforeRetry);
    }
}
