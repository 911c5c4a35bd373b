using SBO.AddonLogic;

namespace FunctionButtons
{
    // SKELETON (helper fb-core replaces this file); SetupTables must call
    // MultiButtonController.CreateMetadata(ref changes) and DataLauncherController.CreateMetadata(ref changes).
    public class Module : ModuleAdapter
    {
        public Module(AddonData addonData)
            : base(addonData)
        {
        }

        public override AddonEventFilter SetupEventFilter()
        {
            throw new System.NotImplementedException();
        }
    }
}
