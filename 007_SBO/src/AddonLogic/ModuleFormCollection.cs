/*
 * Holds module forms in the order they were added and keeps at most one instance of each concrete
 * type. Add keys on the runtime type's full name and silently ignores a second instance of a type
 * already present; enumeration returns the forms in insertion order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SBO.AddonLogic
{
    public class ModuleFormCollection : IEnumerable<IModuleForm>
    {
        /// <summary>
        /// Parallel lists kept in step: index i of each list describes the same form.
        /// </summary>
        private readonly List<string> _registeredModuleForms;
        private readonly List<IModuleForm> _forms;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModuleFormCollection()
        {
            _registeredModuleForms = new List<string>();
            _forms = new List<IModuleForm>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(IModuleForm item)
        {
            // For example, adding two instances of the same subclass keeps only the first one.
            var moduleFormString = item.GetType().FullName;
            if (!Exist(moduleFormString))
            {
                _forms.Add(item);
                _registeredModuleForms.Add(moduleFormString);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Exist(string moduleFormFullName)
        {
            return _registeredModuleForms.Contains(moduleFormFullName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<IModuleForm> GetEnumerator()
        {
            return _forms.GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _forms.GetEnumerator();
        }
    }
}
