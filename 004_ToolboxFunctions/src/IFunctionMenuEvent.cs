using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using Toolbox.Model;

namespace Toolbox.Functions
{
    /// <summary>
    /// A toolbox function that acts on menu events.
    /// </summary>
    public interface IFunctionMenuEvent
    {
        /// <summary>
        /// Handles a menu event of the client.
        /// </summary>
        /// <param name="pVal">The event</param>
        /// <param name="eventForm">The active form</param>
        /// <param name="addonData">The add-on's data</param>
        /// <param name="config">The toolbox configuration</param>
        void HandleMenuEvent(B1MenuEvent pVal, B1Form eventForm, AddonData addonData, Config config);
    }
}
