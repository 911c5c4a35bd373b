/*
 * Keeps IModule instances in insertion order on top of CollectionBase, with a typed indexer, Add
 * and Remove.
 */
using System.Collections;

namespace SBO.AddonLogic
{
    public class AddonModules : CollectionBase
    {
        public IModule this[int index] { get { return ((IModule)InnerList[index]); } }

        public void Add(IModule module) {InnerList.Add(module);}

        public void Remove(IModule module) { InnerList.Remove(module); }
    }
}
