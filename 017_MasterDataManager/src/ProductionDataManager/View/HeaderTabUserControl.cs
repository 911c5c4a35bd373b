/*
 * Builds a tab of a production data form where the user picks new header values (status,
 * warehouse, project, five dimensions, planned quantity and due date) and reads them back as a
 * ProductionHeader. Design must run first, because it creates the user datasources and items. Fill
 * and Reset then look those up by ID on the same Form. Every control is bound to a form user
 * datasource, and the private properties re-read those datasources from the form on each access.
 * Reset and GetOptions therefore only write and read datasource values, never the controls
 * themselves, and both run inside a form freeze.
 */
using System;
using MasterDataManager.LRF;
using MasterDataManager.ProductionDataManager.Model;
using MasterDataManager.Shared.Model;
using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.FormItems;
using DataTable = System.Data.DataTable;

namespace MasterDataManager.ProductionDataManager.View
{
	public class HeaderTabUserControl : B1UserControl, IOptionsTab<ProductionHeader>
	{
		public HeaderTabUserControl(B1Form form)
			: base(form)
		{
		}

        /// <summary>
        /// Registers twelve datasources, creates the labels, combos, edits and check boxes bound to
        /// them, then lays them out. Text datasources get fixed lengths: 8 for the dimension and
        /// warehouse codes, 20 for project, 30 for status and 1 for each change flag. A value
        /// longer than its length will not fit the source.
        /// </summary>
        public override void Design(B1UserControlPlacement placement)
        {
            // Userdatasources
            Form.UserDatasources.Add(Userdatasource.Dimension1, BoDataType.dt_SHORT_TEXT, 8);
            Form.UserDatasources.Add(Userdatasource.Dimension2, BoDataType.dt_SHORT_TEXT, 8);
            Form.UserDatasources.Add(Userdatasource.Dimension3, BoDataType.dt_SHORT_TEXT, 8);
            Form.UserDatasources.Add(Userdatasource.Dimension4, BoDataType.dt_SHORT_TEXT, 8);
            Form.UserDatasources.Add(Userdatasource.Dimension5, BoDataType.dt_SHORT_TEXT, 8);
            Form.UserDatasources.Add(Userdatasource.Warehouse, BoDataType.dt_SHORT_TEXT, 8);
            Form.UserDatasources.Add(Userdatasource.DueDate, BoDataType.dt_DATE);
            // The change flags are one-character text sources that the wrapper reads and writes
            // through ValueAsBoolean in Reset and GetOptions.
            Form.UserDatasources.Add(Userdatasource.DueDateChange, BoDataType.dt_SHORT_TEXT, 1);
            Form.UserDatasources.Add(Userdatasource.PlannedQuantity, BoDataType.dt_SUM);
            Form.UserDatasources.Add(Userdatasource.PlannedQuantityChange, BoDataType.dt_SHORT_TEXT, 1);
            Form.UserDatasources.Add(Userdatasource.Project, BoDataType.dt_SHORT_TEXT, 20);
            Form.UserDatasources.Add(Userdatasource.Status, BoDataType.dt_SHORT_TEXT, 30);

            // StaticTexts
            B1StaticText staticTextDimension1 = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Dimension1, Translation.Dimension1, 200);
            B1StaticText staticTextDimension2 = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Dimension2, Translation.Dimension2, 200);
            B1StaticText staticTextDimension3 = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Dimension3, Translation.Dimension3, 200);
            B1StaticText staticTextDimension4 = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Dimension4, Translation.Dimension4, 200);
            B1StaticText staticTextDimension5 = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Dimension5, Translation.Dimension5, 200);
            B1StaticText staticTextDueDate = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.DueDate, SboTranslation.DueDate, 179);
            B1StaticText staticTextPlannedQuantity = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.PlannedQuantity, Translation.PlannedQuantity, 179);
            B1StaticText staticTextWarehouse = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Warehouse, SboTranslation.Warehouse, 200);
            B1StaticText staticTextProject = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Project, SboTranslation.Project, 200);
            B1StaticText staticTextStatus = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Status, SboTranslation.Status, 200);
            
            // Comboboxes
            B1ComboBox comboBoxDimenstion1 = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Dimension1, true, Userdatasource.Dimension1, 300);
            B1ComboBox comboBoxDimnesion2 = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Dimension2, true, Userdatasource.Dimension2, 300);
            B1ComboBox comboBoxDimension3 = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Dimension3, true, Userdatasource.Dimension3, 300);
            B1ComboBox comboBoxDimension4 = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Dimension4, true, Userdatasource.Dimension4, 300);
            B1ComboBox comboBoxDimension5 = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Dimension5, true, Userdatasource.Dimension5, 300);
            B1ComboBox comboBoxProject = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Project, true, Userdatasource.Project, 300);
            B1ComboBox comboBoxWarehouse = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Warehouse, true, Userdatasource.Warehouse, 300);
            B1ComboBox comboBoxStatus = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Status, true, Userdatasource.Status, 300);

            //Edittexts
            B1EditText editPlannedQty = Form.EditTexts.AddToPane(placement.Panelevel, EditText.PlannedQuantity, Translation.PlannedQuantity, Userdatasource.PlannedQuantity, 300);
            // With SuppressZeros set, the zero that Reset writes into the planned quantity shows
            // as an empty field rather than 0.
            editPlannedQty.SuppressZeros = true;
            B1EditText editDueDate = Form.EditTexts.AddToPane(placement.Panelevel, EditText.DueDate, SboTranslation.DueDate, Userdatasource.DueDate, 300);

            //Checkboxes
            B1CheckBox chkboxDueDate = Form.CheckBoxes.AddToPane(placement.Panelevel, CheckBox.DueDateChange, String.Empty, Userdatasource.DueDateChange, 20);
            // The two check boxes have empty captions. They take the value slot next to their
            // labels in the PlaceItems grid below, which is why their edit texts are positioned
            // separately afterwards.
            B1CheckBox chkBoxPlannedQuantity = Form.CheckBoxes.AddToPane(placement.Panelevel, CheckBox.PlannedQuantityChange, String.Empty, Userdatasource.PlannedQuantityChange, 20);

            // Place first item
            PlaceFirstItem(staticTextStatus, placement);

            // Place items
            Form.PlaceItems(2, true, 15, 5,
                staticTextStatus, comboBoxStatus,
                staticTextPlannedQuantity, chkBoxPlannedQuantity,
                staticTextWarehouse, comboBoxWarehouse,
                staticTextDueDate, chkboxDueDate,
                staticTextDimension1, comboBoxDimenstion1,
                staticTextDimension2, comboBoxDimnesion2,
                staticTextDimension3, comboBoxDimension3,
                staticTextDimension4, comboBoxDimension4,
                staticTextDimension5, comboBoxDimension5,
                staticTextProject, comboBoxProject);

            // Place edit texts manually
            editDueDate.PlaceRightTo(chkboxDueDate, 1);
            // The edit texts are not in the PlaceItems grid, so each is placed right of its check
            // box. The tab order that follows lists the edit texts and combos but skips both check
            // boxes.
            editPlannedQty.PlaceRightTo(chkBoxPlannedQuantity, 1);

            // Tab Order
            Form.SetTabOrder(100, comboBoxStatus, editPlannedQty, comboBoxWarehouse, editDueDate, comboBoxDimenstion1, comboBoxDimnesion2, comboBoxDimension3, comboBoxDimension4, comboBoxDimension5, comboBoxProject);
        }

        /// <summary>
        /// Returns every field to its starting state: "X" in each combo-bound source, zero for
        /// planned quantity, false for both change flags and an empty due date. GetOptions reads
        /// these back as they are, so a combo the user never touched reaches ProductionHeader as
        /// "X".
        /// </summary>
        public void Reset()
        {
            using (Form.Freeze())
            {
                UserDatasourceStatus.ValueAsString = "X";
                UserDatasourceDimension1.ValueAsString = "X";
                UserDatasourceDimension2.ValueAsString = "X";
                UserDatasourceDimension3.ValueAsString = "X";
                UserDatasourceDimension4.ValueAsString = "X";
                UserDatasourcedimension5.ValueAsString = "X";
                UserDatasourceProject.ValueAsString = "X";
                UserDatasourcePlannedQunatity.ValueAsDecimal = Decimal.Zero;
                UserDatasourcePlannedQuantityChange.ValueAsBoolean = false;
                // Writing an empty string clears the date source; a date is only present after the
                // user enters one.
                UserDatasourceDueDate.ValueAsString = String.Empty;
                UserDatasourceDueDateChange.ValueAsBoolean = false;
                UserDatasourceWarehouse.ValueAsString = "X";
            }
        }

        #region ControlProperties

        /// <summary>
        /// Each property below indexes Form.UserDatasources by ID on every access. A lookup only
        /// succeeds after Design has added that ID.
        /// </summary>
        private B1UserDatasource UserDatasourceWarehouse
        {
            get
            {
                return Form.UserDatasources[Userdatasource.Warehouse];
            }
        }

        private B1UserDatasource UserDatasourceDueDateChange
        {
            get
            {
                return Form.UserDatasources[Userdatasource.DueDateChange];
            }
        }

        private B1UserDatasource UserDatasourceDueDate
        {
            get
            {
                return Form.UserDatasources[Userdatasource.DueDate];
            }
        }

        private B1UserDatasource UserDatasourcePlannedQuantityChange
        {
            get
            {
                return Form.UserDatasources[Userdatasource.PlannedQuantityChange];
            }
        }

        private B1UserDatasource UserDatasourcePlannedQunatity
        {
            get
            {
                return Form.UserDatasources[Userdatasource.PlannedQuantity];
            }
        }

        private B1UserDatasource UserDatasourceProject
        {
            get
            {
                return Form.UserDatasources[Userdatasource.Project];
            }
        }

        private B1UserDatasource UserDatasourcedimension5
        {
            get
            {
                return Form.UserDatasources[Userdatasource.Dimension5];
            }
        }

        private B1UserDatasource UserDatasourceDimension4
        {
            get
            {
                return Form.UserDatasources[Userdatasource.Dimension4];
            }
        }

        private B1UserDatasource UserDatasourceDimension3
        {
            get
            {
                return Form.UserDatasources[Userdatasource.Dimension3];
            }
        }

        private B1UserDatasource UserDatasourceDimension2
        {
            get
            {
                return Form.UserDatasources[Userdatasource.Dimension2];
            }
        }

        private B1UserDatasource UserDatasourceDimension1
        {
            get
            {
                return Form.UserDatasources[Userdatasource.Dimension1];
            }
        }

        private B1UserDatasource UserDatasourceStatus
        {
            get
            {
                return Form.UserDatasources[Userdatasource.Status];
            }
        }

        #endregion

        /// <summary>
        /// Snapshots the twelve datasource values into a new ProductionHeader. No validation
        /// happens here, so "X", zero and false reach the header unchanged.
        /// </summary>
        public ProductionHeader GetOptions()
        {
            using (Form.Freeze())
            {
                // Arguments are positional: dimensions 1 to 5, due date, due date flag, planned
                // quantity, quantity flag, project, status, warehouse. Reordering the constructor
                // parameters means reordering this list.
                return new ProductionHeader(
                    UserDatasourceDimension1.ValueAsString,
                    UserDatasourceDimension2.ValueAsString,
                    UserDatasourceDimension3.ValueAsString,
                    UserDatasourceDimension4.ValueAsString,
                    UserDatasourcedimension5.ValueAsString,
                    UserDatasourceDueDate.ValueAsDateTime,
                    UserDatasourceDueDateChange.ValueAsBoolean,
                    UserDatasourcePlannedQunatity.ValueAsDecimal,
                    UserDatasourcePlannedQuantityChange.ValueAsBoolean,
                    UserDatasourceProject.ValueAsString,
                    UserDatasourceStatus.ValueAsString,
                    UserDatasourceWarehouse.ValueAsString);
            }
        }

        /// <summary>
        /// Loads the valid values of each combo by its item ID, so it needs Design to have created
        /// the combos first. Dimensions 1 to 5 take the distribution rules for the matching
        /// dimension number.
        /// </summary>
        public void Fill()
        {
            using (Form.Freeze())
            {
                Module.PopulateComboBoxAsString(Form, Combobox.Dimension1, SBO.Businesslogic.ValidValuesHelper.Common.GetDistributionRuleForDimension(1));
                Module.PopulateComboBoxAsString(Form, Combobox.Dimension2, SBO.Businesslogic.ValidValuesHelper.Common.GetDistributionRuleForDimension(2));
                Module.PopulateComboBoxAsString(Form, Combobox.Dimension3, SBO.Businesslogic.ValidValuesHelper.Common.GetDistributionRuleForDimension(3));
                Module.PopulateComboBoxAsString(Form, Combobox.Dimension4, SBO.Businesslogic.ValidValuesHelper.Common.GetDistributionRuleForDimension(4));
                Module.PopulateComboBoxAsString(Form, Combobox.Dimension5, SBO.Businesslogic.ValidValuesHelper.Common.GetDistributionRuleForDimension(5));
                Module.PopulateComboBoxAsString(Form, Combobox.Project, SBO.Businesslogic.ValidValuesHelper.Common.Projects);
                // Only the status combo passes the extra true argument to
                // PopulateComboBoxAsString.
                Module.PopulateComboBoxAsString(Form, Combobox.Status, SBO.Businesslogic.ValidValuesHelper.Common.ProductionOrderStatus, true);
                Module.PopulateComboBoxAsString(Form, Combobox.Warehouse, SBO.Businesslogic.ValidValuesHelper.Common.Warehouses);
            }
        }

		/// <summary>
		/// Datasource IDs used by Design and the properties; they must stay unique among the form's
		/// user datasources.
		/// </summary>
		private struct Userdatasource
		{
			public const String Status = "BOY_U1_U1";
			public const String PlannedQuantity = "BOY_U1_U2";
			public const String Warehouse = "BOY_U1_U3";
			public const String DueDate = "BOY_U1_U4";
			public const String Dimension1 = "BOY_U1_U5";
			public const String Dimension2 = "BOY_U1_U6";
			public const String Dimension3 = "BOY_U1_U7";
			public const String Dimension4 = "BOY_U1_U8";
			public const String Dimension5 = "BOY_U1_U9";
			public const String Project = "BOY_U1_U10";
			public const String PlannedQuantityChange = "BOY_U1_U11";
			public const String DueDateChange = "BOY_U1_U12";
		}

		private struct StaticText
		{
			public const String Status = "BOY_U1_S1";
			public const String PlannedQuantity = "BOY_U1_S2";
			public const String Warehouse = "BOY_U1_S3";
			public const String DueDate = "BOY_U1_S4";
			public const String Dimension1 = "BOY_U1_S5";
			public const String Dimension2 = "BOY_U1_S6";
			public const String Dimension3 = "BOY_U1_S7";
			public const String Dimension4 = "BOY_U1_S8";
			public const String Dimension5 = "BOY_U1_S9";
			public const String Project = "BOY_U1_S10";
		}

		private struct Combobox
		{
            public const String Status = "BOY_U1_CB1";
            public const String Warehouse = "BOY_U1_CB2";
            public const String Dimension1 = "BOY_U1_CB3";
            public const String Dimension2 = "BOY_U1_CB4";
            public const String Dimension3 = "BOY_U1_CB5";
            public const String Dimension4 = "BOY_U1_CB6";
            public const String Dimension5 = "BOY_U1_CB7";
            public const String Project = "BOY_U1_CB8";
		}

        /// <summary>
        /// The edit text item IDs reuse the Userdatasource IDs of the planned quantity and due date
        /// they are bound to.
        /// </summary>
        private struct EditText
        {
            public const String PlannedQuantity = "BOY_U1_U2";
            public const String DueDate = "BOY_U1_U4";
        }

		/// <summary>
		/// The check box item IDs likewise equal the IDs of their change-flag datasources.
		/// </summary>
		private struct CheckBox
		{
			public const String PlannedQuantityChange = "BOY_U1_U11";
			public const String DueDateChange = "BOY_U1_U12";
		}
    }
}
