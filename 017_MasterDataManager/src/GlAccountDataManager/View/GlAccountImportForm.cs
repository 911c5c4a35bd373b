/*
 * Gets the import form's B1Form by its form type from XML, or builds a new fixed, untitled one
 * when that lookup returns null, and freezes then unfreezes it when opened.
 */
using SBO.AddonLogic;
using SBO.UI;

namespace MasterDataManager.GlAccountDataManager.View
{
    public class GlAccountImportForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_81_GLADMI";

        public GlAccountImportForm(AddonData addonData)
            : base(addonData)
        {
        }

        public static void OpenForm()
        {
            var form = DesignForm();

            try
            {
                // UnFreeze sits in finally so the form is unfrozen even if Freeze throws.
                form.Freeze();
            }
            finally
            {
                form.UnFreeze();
            }
        }

        private static B1Form DesignForm()
        {
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                form = new B1Form(
                    "Import",
                    FormType,
                    SAPbouiCOM.BoFormBorderStyle.fbs_FixedNoTitle,
                    200,
                    300,
                    false);
            }

            return form;
        }
    }
}
