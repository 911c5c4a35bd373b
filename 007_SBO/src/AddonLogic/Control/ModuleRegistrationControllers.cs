using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SBO.AddonLogic
{
    /// <summary>
    /// Finds a module's form handlers (classes implementing IModuleForm in the module's root
    /// namespace, built with the add-on's data) and registers each once.
    /// </summary>
    public static class ModuleFormAdapterController
    {
        public static void FindAndRegisterIModuleForms(IModule module, ModuleFormCollection forms, AddonData addonData)
        {
            foreach (var type in ModuleAdapterController.TypesOfModule(module).Where(t => typeof(IModuleForm).IsAssignableFrom(t) && !t.IsAbstract))
            {
                if (forms.Exist(type.FullName))
                    continue;
                var constructor = type.GetConstructor(new[] { typeof(AddonData) });
                forms.Add((IModuleForm)(constructor != null ? constructor.Invoke(new object[] { addonData }) : Activator.CreateInstance(type)));
            }
        }
    }

    /// <summary>
    /// The module's user-visible texts (its LRF classes) are loaded for the running language.
    /// </summary>
    public static class ModuleAdapterController
    {
        internal static Type[] TypesOfModule(IModule module)
        {
            var moduleNamespace = module.GetType().Namespace ?? string.Empty;
            var root = moduleNamespace.Split('.')[0];
            return module.GetType().Assembly.GetTypes()
                .Where(t => t.Namespace != null && (t.Namespace == root || t.Namespace.StartsWith(root + ".")))
                .ToArray();
        }

        public static void FindAndApplyLanguages(IModule module)
        {
            foreach (var type in TypesOfModule(module).Where(t => t.Namespace.EndsWith(".LRF")))
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }
    }
}
