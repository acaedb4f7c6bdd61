/*
 * Immutable pair of a version string and a fork ID, set once in the constructor.
 */
using Sync.JALTALOR.Services.GeneralClient;
using System;

namespace Sync.JALTALOR.Services.Model
{
    public class JobResult
    {
        public JobResult(string version, string forkId)
        {
            Version = version;
            ForkId = forkId;
        }

        public string Version { get; }

        public string ForkId {get;}
    }
}
