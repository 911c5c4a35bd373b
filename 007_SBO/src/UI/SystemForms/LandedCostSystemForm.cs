/*
 * Base for wrappers of the system form of type FormType. It exposes only the business-partner code
 * edit text, which is read from EditTexts under UID "3" on each access.
 */
using System;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
    public abstract class LandedCostSystemForm : ModuleFormSystemForm
    {
        private struct Base
        {
            public struct EditText
            {
                public const String BpCode = "3";
            }
        }

        public const String FormType = "992";

        protected LandedCostSystemForm()
            : base(FormType)
        {
        }

        public B1EditText EditTextBpCode
        {
            get { return EditTexts[Base.EditText.BpCode]; }
        }
    }
}
