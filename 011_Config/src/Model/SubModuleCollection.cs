/*
 * A list of submodules with helpers to add one flagged as special and to find one by uid.
 */
using System.Collections.Generic;

namespace Config.Model
{
    public class SubModuleCollection : List<SubModule>
    {
        public void AddSpecial(SubModule item)
        {
            item.SpecialModule = true;
            Add(item);
        }

        /// <summary>
        /// Returns the first entry whose uid matches by exact, case-sensitive comparison, or null
        /// when none does.
        /// </summary>
        public SubModule GetByUid(string uid)
        {
            for (int i = 0; i < Count; i++)
            {
                SubModule submodule = this[i];
                if (submodule.Uid == uid)
                {
                    return submodule;
                }
            }

            return null;
        }
    }
}
