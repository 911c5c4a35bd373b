using SBO.AddonLogic;

namespace AddAndEditMenus
{
    /// <summary>
    /// The submodule for the add and edit menus, created by the configuration hub. Its forms and logic are not
    /// part of this add-on's first commit, so it sets up nothing and asks for no events.
    /// </summary>
    public class Module : ModuleAdapter
    {
        public Module(AddonData addonData) : base(addonData)
        {
        }

        public override AddonEventFilter SetupEventFilter()
        {
            return EventFilter;
        }
    }
}
