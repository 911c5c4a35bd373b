/*
 * Stores module form objects in insertion order, keeping at most one per runtime type by tracking
 * each type's full name.
 */
using System.Collections;
using System.Collections.Generic;

namespace SBO.AddonLogic
{
    internal class ModuleFormAdapterExFormCollection : IEnumerable<IModuleFormEx>
    {
        /// <summary>
        /// Parallel to _forms: entry i holds the full type name of the form at index i.
        /// </summary>
        private readonly List<string> _registeredModuleForms;
        private readonly List<IModuleFormEx> _forms;

        public ModuleFormAdapterExFormCollection()
        {
            _registeredModuleForms = new List<string>();
            _forms = new List<IModuleFormEx>();
        }

        /// <summary>
        /// A later item whose type is already stored is silently ignored; a null item throws when
        /// its type is read.
        /// </summary>
        public void Add(IModuleFormEx item)
        {
            string moduleFormName = item.GetType().FullName;
            if (Exist(moduleFormName) == false)
            {
                _forms.Add(item);
                _registeredModuleForms.Add(moduleFormName);
            }
        }

        /// <summary>
        /// Uses ordinal, case-sensitive matching against the full type names that Add records.
        /// </summary>
        public bool Exist(string moduleFormFullName)
        {
            return _registeredModuleForms.Contains(moduleFormFullName);
        }

        public IEnumerator<IModuleFormEx> GetEnumerator()
        {
            return _forms.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _forms.GetEnumerator();
        }
    }
}
