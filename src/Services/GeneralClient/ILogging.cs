/*
 * Logging contract with two overloads, one for a message string and one for an exception.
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
