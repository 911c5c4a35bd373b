/*
 * Holds a settings form for quick-create options on items and business partners, plus a matrix of
 * lookup providers that can be activated, made the default or configured. A menu event calls
 * OpenForm, which gets the layout from DesignForm, fills the checkboxes from the "@BOY_23_QCCFG"
 * data source and loads the provider matrix from "@BOY_23_QCP". Item events go through EventItem:
 * Set Default clears every default flag and then marks the selected row, and unchecking Active on
 * the default row clears its default. Configure opens a provider-specific form by the row's code.
 * Pressing OK in update mode hands the checkbox values and the provider rows to the controllers.
 */
#region

using System.Collections.Generic;
using System.Linq;
using QuickCreate.Control;
using QuickCreate.LRF;
using QuickCreate.Model;
using QuickCreate.View.Providers;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

#endregion

namespace QuickCreate.View
{
    public class ConfigurationForm : ModuleFormAdapter
    {
        #region Constants

        /// <summary>
        /// This value filters incoming events, keys the saved XML layout and is passed when
        /// checking whether the form is already open.
        /// </summary>
        public const string FormType = "BOY_23_QCC";

        private struct Checkboxes
        {
            public const string UseQuickCreateItem = "BOY_S1";
            public const string UseQuickcreateBp = "BOY_S2";
            public const string UseQuickCreateBpUseBothBillToAndShipToAddress = "BOY_S3";
            public const string CheckFederalTaxIdDuplicates = "BOY_S4";
        }

        private struct Buttons
        {
            public const string BpCustomize = "BOY_B4";
            public const string Configure = "BOY_B5";
            public const string SetDefaultProvider = "BOY_B6";
        }

        /// <summary>
        /// The nested structs only group UIDs; the Code column is created with zero width but is
        /// still read by ConfigureProvider.
        /// </summary>
        private struct Matrix
        {
            public struct Lines
            {
                public const string Uid = "BOY_M1";

                public struct Columns
                {
                    public const string Hash = "BOY_M1A";
                    public const string Code = "BOY_M1B";
                    public const string Name = "BOY_M1C";
                    public const string IsActive = "BOY_M1D";
                    public const string IsDefault = "BOY_M1E";
                }
            }
        }

        #endregion


        public ConfigurationForm(AddonData addonData) : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form f)
        {
            base.EventItem(pVal, f);

            // Events of other forms still get the base handling but stop here.
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            pVal.DisableMatrixColumnSelectEx(FormType, Matrix.Lines.Uid);

            // Only the OK press before it is processed, and only in update mode, saves anything.
            // The global configuration is sent first, then the provider rows.
            if (pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.Before))
            {
                UpdateConfiguration(f);
                UpdateProviders(f);
            }

            // Each button branch returns once handled, so a press matches at most one action
            // below.
            if (pVal.IsItemPressed(Buttons.BpCustomize))
            {
                BusinessPartnerCustomizationForm.OpenForm(f.UniqueID);
                return;
            }
            if (pVal.IsItemPressed(Buttons.Configure))
            {
                if (!RowSelected(f))
                {
                    Notification.StatusbarError(Translation.NoProviderSelected);
                    return;
                }

                ConfigureProvider(f);
                return;
            }

            // Fires for any press in the IsActive column; the handler reads that row's flags and
            // may clear its default.
            if (pVal.IsItemPressed(Matrix.Lines.Uid) && pVal.ColUID == Matrix.Lines.Columns.IsActive)
            {
                HandleProviderIsActiveChanges(f, pVal);
                return;
            }

            if (pVal.IsItemPressed(Buttons.SetDefaultProvider))
            {
                if (!RowSelected(f))
                {
                    Notification.StatusbarError(Translation.NoProviderSelected);
                    return;
                }
                // The order matters: every row is set to "N" first and the selected row then gets
                // "Y". Example: with A default and B selected, A goes to N, B goes to N and then B
                // goes to Y. Run the other way round, the new default would be wiped.
                DisableDefaultProvider(f);
                SetDefaultProvider(f);
            }
        }

        /// <summary>
        /// True when at least one row is selected; callers only ever use the first selected row.
        /// </summary>
        private bool RowSelected(B1Form f)
        {
            return f.Matrixes[Matrix.Lines.Uid].Rows.SelectedRows.FirstOrDefault() != null;
        }

        private static void HandleProviderIsActiveChanges(B1Form f, B1ItemEvent pVal)
        {
            var matrix = f.Matrixes[Matrix.Lines.Uid];
            var columnIsActive = f.Matrixes[Matrix.Lines.Uid].Columns[Matrix.Lines.Columns.IsActive];
            var columnIsDefault = f.Matrixes[Matrix.Lines.Uid].Columns[Matrix.Lines.Columns.IsDefault];

            if (pVal.ColUID == Matrix.Lines.Columns.IsActive)
            {
                // Both flags are read from the event's row as they stand when this event is
                // handled.
                var isActive = columnIsActive.GetValueAsBoolean(pVal.Row);
                var isDefault = columnIsDefault.GetValueAsBoolean(pVal.Row);

                // User is marking provider as inactive and the inactive provider is the default provider
                if (!isActive && isDefault)
                {
                    // Each row edit here follows the same three steps: load the row into the data
                    // source, change the field and write the row back.
                    matrix.GetLineData(pVal.Row);
                    columnIsDefault.SetDatasourceValue("N");
                    matrix.SetLineData(pVal.Row);
                }
            }
        }

        private static void SetDefaultProvider(B1Form f)
        {
            var matrix = f.Matrixes[Matrix.Lines.Uid];
            var matrixRows = matrix.Rows;
            var columnIsDefault = matrix.Columns[Matrix.Lines.Columns.IsDefault];
            var columnIsActive = matrix.Columns[Matrix.Lines.Columns.IsActive];
            // No null check here; both callers reach this only after RowSelected has succeeded.
            var matrixRow = matrixRows.SelectedRows.FirstOrDefault();


            matrix.GetLineData(matrixRow.RowIndex);
            columnIsDefault.SetDatasourceValue("Y");
            // Making a provider the default also marks it active, which matches the rule that
            // clearing Active also clears Default.
            columnIsActive.SetDatasourceValue("Y");
            matrix.SetLineData(matrixRow.RowIndex);

            // Switching to update mode makes the next OK press take the save branch in EventItem.
            f.Mode = BoFormMode.fm_UPDATE_MODE;
        }

        private static void DisableDefaultProvider(B1Form f)
        {
            var matrix = f.Matrixes[Matrix.Lines.Uid];
            var matrixRows = matrix.Rows;
            var columnIsDefault = matrix.Columns[Matrix.Lines.Columns.IsDefault];
            // Every row is reset, whether or not it was the default.
            foreach (var matrixRow in matrixRows)
            {
                matrix.GetLineData(matrixRow.RowIndex);
                columnIsDefault.SetDatasourceValue("N");
                matrix.SetLineData(matrixRow.RowIndex);
            }
        }

        private static void ConfigureProvider(B1Form f)
        {
            // With no selection the code stays empty and no case matches, so nothing opens; any
            // code other than "2" to "5" is likewise ignored.
            var providerCode = string.Empty;

            var matrixRow = f.Matrixes[Matrix.Lines.Uid].Rows.SelectedRows.FirstOrDefault();

            if (matrixRow != null)
            {
                providerCode = matrixRow.GetValueAsString(Matrix.Lines.Columns.Code);
            }

            switch (providerCode)
            {
                case "2":
                    BrønnøysundConfigurationForm.OpenForm();
                    break;
                case "3":
                    NnmConfigurationForm.OpenForm();
                    break;
                case "4":
                    CompanyHouseConfigurationForm.OpenForm();
                    break;
                case "5":
                    GraydonConfigurationForm.OpenForm();
                    break;
            }
        }

        private static void UpdateConfiguration(B1Form eventForm)
        {
            // A checkbox counts as on only when its bound value is exactly "Y"; any other value
            // reads as false.
            var useItems = eventForm.CheckBoxes[Checkboxes.UseQuickCreateItem].GetDataSourceValueAsString() == "Y";
            var useBp = eventForm.CheckBoxes[Checkboxes.UseQuickcreateBp].GetDataSourceValueAsString() == "Y";
            var useBoth = eventForm.CheckBoxes[Checkboxes.UseQuickCreateBpUseBothBillToAndShipToAddress].GetDataSourceValueAsString() == "Y";
            var checkDuplicates = eventForm.CheckBoxes[Checkboxes.CheckFederalTaxIdDuplicates].GetDataSourceValueAsString() == "Y";

            // The four flags are combined into a single Configuration object, and the controller
            // gets that object in one call.
            var bpConfiguration = new BpConfiguration(useBp, useBoth, checkDuplicates);
            var itemConfiguration = new ConfigurationItem(useItems);
            var configuration = new Model.Configuration(bpConfiguration, itemConfiguration);

            ConfigurationController.UpdateConfiguration(configuration);
        }


        private static void UpdateProviders(B1Form f)
        {
            // Flushing copies pending matrix edits into the data source; without it the rows read
            // below could miss the user's changes.
            f.Matrixes[Matrix.Lines.Uid].FlushToDataSource();

            var ds = f.DBDatasources["@BOY_23_QCP"];

            var providerConfigurations = new List<ProviderConfiguration>();
            // One ProviderConfiguration is built per data source row, in row order, and the whole
            // list goes to the controller in one call.
            foreach (var row in ds.Rows)
            {
                providerConfigurations.Add(
                    new ProviderConfiguration
                    {
                        Code = row.GetValueAsString("Code"),
                        Name = row.GetValueAsString("Name"),
                        IsActive = row.GetValueAsBoolean("U_BOY_ISACTIVE"),
                        IsDefault = row.GetValueAsBoolean("U_BOY_ISDEFAULT")
                    });
            }

            ProviderController.UpdateProviders(providerConfigurations);
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form f)
        {
            base.EventMenu(pVal, f);

            var menuId = pVal.MenuUID;

            // Opens the form only on the before-action pass of this menu and only when no instance
            // is open.
            if (menuId == "BOY_23_QCCONF" && pVal.BeforeAction && !B1Form.IsFormOpen(FormType, true))
            {
                OpenForm();
            }
        }

        private static void PopulateProviderMatrix(B1Form f)
        {
            try
            {
                // The unfreeze sits in finally so the form is not left frozen if the query or
                // matrix load throws. This freeze nests inside the one in OpenForm.
                f.Freeze();
                // Query reloads the provider rows from the table, and LoadFromDataSource then
                // copies them into the matrix.
                f.DBDatasources["@BOY_23_QCP"].Query();
                f.Matrixes[Matrix.Lines.Uid].LoadFromDataSource();
                f.Matrixes[Matrix.Lines.Uid].AutoResizeColumns();
                f.Matrixes[Matrix.Lines.Uid].SelectionMode = BoMatrixSelect.ms_Auto;
                // Default cannot be ticked directly; it changes only through the Set Default
                // button or by clearing Active.
                f.Matrixes[Matrix.Lines.Uid].Columns[Matrix.Lines.Columns.IsDefault].Editable = false;
            }
            finally
            {
                f.UnFreeze();
            }
        }

        internal static void OpenForm()
        {
            var eventForm = DesignForm();


            try
            {
                eventForm.Freeze();

                eventForm.AddEnviromentInformationToTitle();
                // Querying this data source fills the four checkboxes bound to its fields.
                eventForm.DBDatasources["@BOY_23_QCCFG"].Query();

                PopulateProviderMatrix(eventForm);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        private static B1Form DesignForm()
        {
            // A layout saved earlier is reused; when none exists, the form is built below and
            // saved with SaveToXML so later opens take the first path.
            var f = B1Form.GetFromXml(FormType);

			if (f == null)
			{
                f = new B1Form(Translation.QuickCreateConfiguration, FormType, BoFormBorderStyle.fbs_Floating, 365, 360, true);

                // Databinding
                f.DBDatasources.Add("@BOY_23_QCCFG");
                f.DBDatasources.Add("@BOY_23_QCP");

                // Checkboxes
                var useItems = f.CheckBoxes.Add(Checkboxes.UseQuickCreateItem, Translation.UseQuickCreateItem, "@BOY_23_QCCFG", "U_BOY_UCCITM", 220);
                var useBpAsIs = f.CheckBoxes.Add(Checkboxes.UseQuickcreateBp, Translation.UseQuickCreateBusinessPartner, "@BOY_23_QCCFG", "U_BOY_UCCBP", 220);
                var useBoth = f.CheckBoxes.Add(Checkboxes.UseQuickCreateBpUseBothBillToAndShipToAddress, Translation.CreateAddressAsBothBillToAndShipTo, "@BOY_23_QCCFG", "U_BOY_BP_UBTANDST", 300);
                var checkDuplicates = f.CheckBoxes.Add(Checkboxes.CheckFederalTaxIdDuplicates, Translation.CheckForFederalTaxIdDuplicates, "@BOY_23_QCCFG", "U_BOY_BP_CFTID", 200);
                var bpCustomizeButton = f.Buttons.Add(Buttons.BpCustomize, "...", 20, 14);
                var setAsDefaultProvider = f.Buttons.Add(Buttons.SetDefaultProvider, Translation.SetDefault);
                var openConfigurationForm = f.Buttons.Add(Buttons.Configure, Translation.Configure);
                f.Buttons.AddOk();
                f.Buttons.AddCancel();

                // Matrix
                var providerMatrix = f.Matrixes.Add(Matrix.Lines.Uid, 250, 200);
                // This column has width 25 and no data source binding.
                providerMatrix.Columns.AddEditText(Matrix.Lines.Columns.Hash, string.Empty, 25, false, true);
                providerMatrix.Columns.AddCheckBox(Matrix.Lines.Columns.IsActive, SBO.AddonLogic.LRF.SboTranslation.Active, 20, true, true, "@BOY_23_QCP", "U_BOY_ISACTIVE");
                // Zero width keeps Code out of sight, but it stays bound to the table's Code field
                // so ConfigureProvider can read it.
                providerMatrix.Columns.AddEditText(Matrix.Lines.Columns.Code, "Code", 0, false, false, "@BOY_23_QCP", "Code");
                providerMatrix.Columns.AddEditText(Matrix.Lines.Columns.Name, "Name", 100, false, true, "@BOY_23_QCP", "Name");
                providerMatrix.Columns.AddCheckBox(Matrix.Lines.Columns.IsDefault, SBO.AddonLogic.LRF.SboTranslation.Default, 20, true, true, "@BOY_23_QCP", "U_BOY_ISDEFAULT");

                // Position
                useBpAsIs.Move(5, 5);
                bpCustomizeButton.PlaceRightTo(useBpAsIs);
                useBpAsIs.LinkTo(bpCustomizeButton);
                useBoth.PlaceBelow(useBpAsIs);
                useBoth.Move(15, 5);
                checkDuplicates.PlaceBelow(useBoth);
                // The Set Default and Configure buttons sit to the right of the matrix, and the
                // item checkbox sits below it.
                providerMatrix.PlaceBelow(checkDuplicates, 10);
                setAsDefaultProvider.PlaceRightTo(providerMatrix, 10);
                openConfigurationForm.PlaceBelow(setAsDefaultProvider, 5);
                useItems.PlaceBelow(providerMatrix, 5);

                f.AddSupportForHebrewLanguage();

                f.SaveToXML();
            }
            return f;
        }
    }
}
