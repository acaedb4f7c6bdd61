/*
 * Logs either a message or an exception against a source object and an operation id.
 */
using System;

namespace Sync.JALTALOR.Services.GeneralClient
{
    public interface ILogging
    {
        void Log(object sourceObject, string operationId, string e);

        void Log(object sourceObject, string operationId, Exception e);
    }
}
