/*
 * Builds a fixed-size form listing the rows of @BOY_23_QCCBF in a matrix bound to that table. When
 * OK is pressed in update mode, it writes the edited positions and user-defined field aliases back
 * through BusinessPartnerFieldsController. It then deletes the stored layout hashes of the
 * quick-create partner form, so CacheController treats that form's cached layout as stale.
 */
using System.Collections.Generic;
using QuickCreate.Control;
using QuickCreate.LRF;
using QuickCreate.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;

namespace QuickCreate.View
{
    /// <summary>
    /// The fields of the quick-create partner form: position (999 = hidden) and user-defined
    /// field of each row of @BOY_23_QCCBF. Saving makes the cached partner form stale.
    /// </summary>
    public class BusinessPartnerCustomizationForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_23_BPCF";

        /// <summary>
        /// Only groups the item uids of the matrix and its columns.
        /// </summary>
        private struct Matrix
        {
            public const string Uid = "BOY_M1";
            public const string Name = "BOY_M1A";
            public const string Position = "BOY_M1B";
            public const string Udf = "BOY_M1C";
        }

        public BusinessPartnerCustomizationForm(AddonData addonData) : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form f)
        {
            base.EventItem(pVal, f);

            // Runs before the OK press is handled. The form type is checked because this handler
            // can receive events of other forms.
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.Before))
            {
                // Copies the matrix edits into the data source first; without this, the rows read
                // below would still hold the values as loaded.
                f.Matrixes[Matrix.Uid].FlushToDataSource();
                var fields = new List<BusinessPartnerField>();
                foreach (var row in f.DBDatasources["@BOY_23_QCCBF"].Rows)
                {
                    // Only Code, Position and Udf are taken, since UpdateBpFields writes nothing
                    // else.
                    fields.Add(new BusinessPartnerField { Code = row.GetValueAsString("Code"), Position = row.GetValueAsInteger("U_BOY_POSITION"), Udf = row.GetValueAsString("U_BOY_UDF") });
                }

                // This also drops the controller's cached field list.
                BusinessPartnerFieldsController.UpdateBpFields(fields);
                // The delete matches codes by prefix, so the hashes of every language are removed.
                CacheController.ClearDatabaseXmlHash(QuickCreateBusinessPartnerForm.FormType);
            }
        }

        /// <summary>Opens the form (from the configuration form).</summary>
        public static void OpenForm(string parentUid)
        {
            var f = new B1Form(Translation.QuickCreateBusinessPartnerFields, FormType, BoFormBorderStyle.fbs_Fixed, 360, 400, true);
            f.DBDatasources.Add("@BOY_23_QCCBF");
            var matrix = f.Matrixes.Add(Matrix.Uid, 320, 300);
            matrix.Columns.AddEditText(Matrix.Name, SboTranslation.Name, 150, false, true, "@BOY_23_QCCBF", "Name");
            matrix.Columns.AddEditText(Matrix.Position, Translation.Position, 60, true, true, "@BOY_23_QCCBF", "U_BOY_POSITION");
            matrix.Columns.AddEditText(Matrix.Udf, Translation.Udf, 100, true, true, "@BOY_23_QCCBF", "U_BOY_UDF");
            matrix.Move(5, 5);
            f.Buttons.AddOk();
            f.Buttons.AddCancel();
            // The data source is queried before LoadFromDataSource, so the matrix shows the
            // table's current rows.
            f.DBDatasources["@BOY_23_QCCBF"].Query();
            matrix.LoadFromDataSource();
        }
    }
}
