using System;
using SAPbouiCOM;

namespace SBO.UI.Events
{
    /// <summary>
    /// Set-ups of a form that follow the client's own actions on it: a logged instance (the
    /// history of a record) being opened, and the focus after the add and find menus.
    /// </summary>
    public static class B1EventValidationExtensions
    {
        /// <summary>
        /// When the client opens a logged instance of a record (a form of the log form type, in
        /// view mode), runs the form's set-up on it, as the add-on's own opening would.
        /// </summary>
        public static void SetupLogInstanceOpen(this B1ItemEvent pVal, string formType, string logFormType, B1Form eventForm, Action<B1Form> setup)
        {
            if (pVal.EventType == BoEventTypes.et_FORM_LOAD && !pVal.BeforeAction && eventForm != null
                && (pVal.FormTypeEx == formType || pVal.FormTypeEx == logFormType) && eventForm.TypeEx == logFormType
                && eventForm.Mode == BoFormMode.fm_VIEW_MODE)
            {
                setup(eventForm);
            }
        }

        /// <summary>
        /// After "add" (1282) gives the focus to one item and after "find" (1281) to another, on a
        /// form of the type.
        /// </summary>
        public static void SetupFocusControl(this B1MenuEvent pVal, B1Form form, string formType, string addItemUid, string findItemUid)
        {
            if (pVal.BeforeAction || form == null || form.TypeEx != formType)
                return;
            if (pVal.MenuUID == B1MenuItem.Add)
                form.Items[addItemUid].Focus();
            else if (pVal.MenuUID == B1MenuItem.Find)
                form.Items[findItemUid].Focus();
        }
    }
}
