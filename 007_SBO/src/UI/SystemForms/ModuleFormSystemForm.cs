/*
 * Base for wrappers of system forms. ReinflateFromExistingForm rebinds a wrapper to an existing
 * form by copying TypeEx and InnerForm before SetupFormItemCollections runs; the subclass's
 * SystemFormLoading hook runs last.
 */
using SBO.AddonLogic;

namespace SBO.UI.SystemForms
{
    public abstract class ModuleFormSystemForm : ModuleFormAdapterEx
    {
        public abstract void SystemFormLoading();

        protected ModuleFormSystemForm(string formType)
            : base(formType)
        {
        }

        internal void ReinflateFromExistingForm(B1Form existingForm)
        {
            TypeEx = existingForm.TypeEx;
            InnerForm = existingForm.InnerForm;
            SetupFormItemCollections();
            SystemFormLoading();
        }
    }
}
