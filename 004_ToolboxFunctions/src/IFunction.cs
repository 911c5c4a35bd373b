using SBO.AddonLogic;
using Toolbox.Model;

namespace Toolbox.Functions
{
    /// <summary>
    /// A small function of the toolbox: it asks the client for the events it needs while its
    /// switch in the configuration is on.
    /// </summary>
    public interface IFunction
    {
        /// <summary>
        /// Adds the events the function needs to the module's filter.
        /// </summary>
        /// <param name="eventFilter">The module's filter</param>
        /// <param name="config">The toolbox configuration</param>
        void SetupEventFilter(AddonEventFilter eventFilter, Config config);
    }
}
