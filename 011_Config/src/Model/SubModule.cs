/*
 * Pairs a module with its uid and three runtime flags: Activated, SpecialModule and IsPlugin.
 * ToString prints all four for display. HasActivatedLicense counts a module as licensed when it
 * asks for no license check. Otherwise it asks LicenseController whether the module's product
 * identifier is valid under the add-on license.
 */
using System;
using System.Reflection;
using SBO.AddonLogic;

namespace Config.Model
{
    using SBOLicense;
    public class SubModule
    {
        public SubModule(string uid, IModule module)
        {
            Uid = uid;
            Module = module;
            // Starts false; SubModuleCollection.AddSpecial sets it to true.
            SpecialModule = false;
        }

        public string Uid { get; private set; }
        public IModule Module { get; private set; }
        public bool Activated { get; set; }
        public bool SpecialModule { get; set; }
        /// <summary>
        /// Boolean for whether the submodule is an actual plugin not loaded as module.
        /// </summary>
        public bool IsPlugin { get; set; }

        public override string ToString()
        {
            return string.Format("{0} - Activated: {1} - Special: {2} - Plugin {3}", Uid, Activated, SpecialModule, IsPlugin);
        }

        public bool HasActivatedLicense()
        {
            return this.Module.ModuleLicenseCheck == false ||
                LicenseController.IsComponentValid(this.Module.ModuleProductIdentifier, Addon.License);
        }

    }
}
