using SBO.UI;

namespace MasterDataManager.MetaDataManager.View
{
    /// <summary>
    /// The metadata manager's import form. Only its opening is here (what Module calls); its
    /// content comes with the metadata manager (issue 17).
    /// </summary>
    public static class MetadataManagerImportForm
    {
        public const string FormType = "BOY_81_MDMFI";

        /// <summary>
        /// Opens the form: from its cached design when there is one, else an empty one.
        /// </summary>
        public static void OpenForm()
        {
            if (B1Form.GetFromXml(FormType) == null)
            {
                new B1Form(LRF.Translation.MetadataManager + " - " + LRF.Translation.Import, FormType, SAPbouiCOM.BoFormBorderStyle.fbs_Fixed, 300, 400, false);
            }
        }
    }
}
