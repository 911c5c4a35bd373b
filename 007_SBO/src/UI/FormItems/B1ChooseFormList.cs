using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a choose-from-list of a form: the object type it lists and its conditions.
    /// </summary>
    public class B1ChooseFormList
    {
        private readonly ChooseFromList _innerChooseFromList;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ChooseFormList(ChooseFromList innerChooseFromList)
        {
            _innerChooseFromList = innerChooseFromList;
        }

        public ChooseFromList InnerChooseFromList { get { return _innerChooseFromList; } }
        public string UniqueID { get { return _innerChooseFromList.UniqueID; } }
        public string ObjectType { get { return _innerChooseFromList.ObjectType; } }
        public bool MultiSelection { get { return _innerChooseFromList.MultiSelection; } }
        public bool IsSystem { get { return _innerChooseFromList.IsSystem; } }

        /// <summary>
        /// A copy of the conditions; change them with SetConditions.
        /// </summary>
        public B1Conditions GetConditions()
        {
            return new B1Conditions(_innerChooseFromList.GetConditions());
        }

        public void SetConditions(Conditions conditions)
        {
            _innerChooseFromList.SetConditions(conditions);
        }

        public void SetConditions(B1Conditions conditions)
        {
            _innerChooseFromList.SetConditions(conditions == null ? null : conditions.InnerConditions);
        }

        /// <summary>
        /// Removes every condition, so the list shows all records of its object type.
        /// </summary>
        public void ClearConditions()
        {
            _innerChooseFromList.SetConditions(null);
        }
    }
}
