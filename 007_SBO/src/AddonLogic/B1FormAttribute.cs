/*
 * Attribute that carries a form type and a list of B1EventTypes, both readable only from inside
 * this assembly.
 */
using System;
using SBO.UI;

namespace SBO.AddonLogic
{
    public class B1FormAttribute : Attribute
    {
        internal string FormType { get; set; }
        internal B1EventTypes[] B1EventTypes { get; set; }
        public B1FormAttribute(string formType, params B1EventTypes[] b1EventTypes)
        {
            FormType = formType;
            B1EventTypes = b1EventTypes;
        }
    }
}
