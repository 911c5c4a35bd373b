using System.Linq;
using SBO.UI.HostedForm.Control;
using SBO.UI.HostedForm.View;

namespace SBO.AddonLogic
{
    /// <summary>
    /// A module's hosted .NET forms get their events as the module's form handlers; what they
    /// need besides is the hoster window, made ready here when the module has any.
    /// </summary>
    public static class HostedB1FormAdapterController
    {
        public static void FindAndRegisterHostedB1Forms(IModule module, AddonData addonData)
        {
            if (ModuleAdapterController.TypesOfModule(module).Any(t => typeof(HostedB1Form).IsAssignableFrom(t) && !t.IsAbstract))
            {
                _ = HosterController.MainHosterForm;
            }
        }
    }
}
