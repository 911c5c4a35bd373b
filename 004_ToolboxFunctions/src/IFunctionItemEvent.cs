using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using Toolbox.Model;

namespace Toolbox.Functions
{
    /// <summary>
    /// A toolbox function that acts on item events.
    /// </summary>
    public interface IFunctionItemEvent
    {
        /// <summary>
        /// Handles an item event of the client.
        /// </summary>
        /// <param name="pVal">The event</param>
        /// <param name="eventForm">The form of the event</param>
        /// <param name="addonData">The add-on's data</param>
        /// <param name="config">The toolbox configuration</param>
        void HandleItemEvent(B1ItemEvent pVal, B1Form eventForm, AddonData addonData, Config config);
    }
}
