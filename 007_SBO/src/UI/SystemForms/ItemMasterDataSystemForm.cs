/*
 * Base for wrappers of the system form of type FormType, exposing its item code, item name and bar
 * code edit texts. Each property reads EditTexts by a fixed UID on every access; for example,
 * EditTextItemName reads EditTexts["7"].
 */
using System;
using SBO.UI.FormItems;

namespace SBO.UI.SystemForms
{
    public abstract class ItemMasterDataSystemForm : ModuleFormSystemForm
    {
        /// <summary>
        /// Private const UIDs only; the struct acts as a namespace and is never instantiated.
        /// </summary>
        private struct Base
        {
            public struct EditText
            {
                public const String ItemCode = "5";
                public const String ItemName = "7";
                public const String BarCode = "107";
            }
        }

        public const String FormType = "150";

        protected ItemMasterDataSystemForm()
            : base(FormType)
        {
        }

        public B1EditText EditTextItemCode
        {
            get { return EditTexts[Base.EditText.ItemCode]; }
        }

        public B1EditText EditTextItemName
        {
            get { return EditTexts[Base.EditText.ItemName]; }
        }

        public B1EditText EditTextBarCode
        {
            get { return EditTexts[Base.EditText.BarCode]; }
        }
    }
}
