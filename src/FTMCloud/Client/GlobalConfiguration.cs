/*
 * Gives the shared default HTTP configuration a factory for strategies that repeat a request after
 * a network error.
 */
using Sync.JALTALOR.Services.GeneralClient;

namespace Sync.JALTALOR.FTMCloud.Client
{
    /// <summary>
    /// Represents a set of configuration settings
    /// </summary>
    public class GlobalConfiguration : HttpConfiguration
    {
        public static void Init()
        {
            // Only the instance held in Default when Init runs gets the factory; configurations
            // built or assigned later start without one.
            HttpConfiguration.Default.RepeatRequestOnNetErrorStrategyFactory =
                new Sync.JALTALOR.Services.GeneralClientImpl.RepeatRequestOnNetErrorStrategyFactory();
        }
    }
}
