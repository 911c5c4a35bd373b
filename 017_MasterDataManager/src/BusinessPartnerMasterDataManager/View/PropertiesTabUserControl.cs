/*
 * Shows a grid with one row per property from a property table, OCQG unless the constructor gives
 * another. Each row has a combo: "do not change" (-999), yes, or no. GetOptions turns the rows
 * into a map from property number to the chosen value. Three buttons set every row to one of those
 * choices at once. Design must run before Fill, Reset or GetOptions, because they all use the data
 * table that Design creates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
    public class PropertiesTabUserControl : B1UserControl, IOptionsTab<ManagerSettingsProperties>
    {
        #region Controls

        private struct Grid
        {
            public const string Properties = "BOY_122";
        }

        private struct DataTable
        {
            public struct Properties
            {
                public const string Uid = "BOY_124";

                public struct Columns
                {
                    public const string PropertyName = "BOY_124A";
                    public const string Property = "BOY_124B";
                    public const string Value = "BOY_124C";
                }
            }
        }

        private struct Button
        {
            public const string YesToAllProperties = "BOY_126";
            public const string NoToAllProperties = "BOY_127";
            public const string IgnoreToAllProperties = "BOY_129";
        }
        #endregion

        /// <summary>
        /// Default property table. The second constructor replaces it, so the same tab can serve
        /// objects other than business partners.
        /// </summary>
        private readonly string _propertyTable = "OCQG";

        public PropertiesTabUserControl(B1Form form) : base(form)
        {
        }

        /// <summary>Properties of another object, e.g. OITG for items.</summary>
        public PropertiesTabUserControl(B1Form form, string propertyTable) : base(form)
        {
            _propertyTable = propertyTable;
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);

            if (pVal.IsItemPressed(Button.YesToAllProperties))
            {
                // The enum's numeric value is stored, matching the keys of the combo's valid
                // values.
                ChangeAllPropertyValues(Convert.ToInt32(BoYesNoEnum.tYES));
                return;
            }

            if (pVal.IsItemPressed(Button.NoToAllProperties))
            {
                ChangeAllPropertyValues(Convert.ToInt32(BoYesNoEnum.tNO));
                return;
            }

            if (pVal.IsItemPressed(Button.IgnoreToAllProperties))
            {
                // -999 is the "do not change" value, the same key used in the combo's valid values
                // and by Fill and Reset.
                ChangeAllPropertyValues(-999);
            }
        }

        public override void Design(B1UserControlPlacement placement)
        {
            // Column order fixes the grid's column order: hidden number, name, then value. Value
            // is alphanumeric so it can hold the combo keys "-999", yes and no as text.
            var dtSource = Form.DataTables.Add(DataTable.Properties.Uid);
            dtSource.Columns.Add(DataTable.Properties.Columns.Property, SAPbouiCOM.BoFieldsType.ft_Integer, 11);
            dtSource.Columns.Add(DataTable.Properties.Columns.PropertyName, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 50);
            dtSource.Columns.Add(DataTable.Properties.Columns.Value, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 8);

            var gridProperties = Form.Grids.AddToPane(placement.Panelevel, Grid.Properties, dtSource, 520, 380);

            var buttonYesToAll = Form.Buttons.AddToPane(placement.Panelevel, Button.YesToAllProperties,
                Translation.AllYes);
            var buttonNoToAll = Form.Buttons.AddToPane(placement.Panelevel, Button.NoToAllProperties,
                Translation.AllNo);
            var buttonIgnoreToAll = Form.Buttons.AddToPane(placement.Panelevel, Button.IgnoreToAllProperties,
                Translation.AllIgnore);

            PlaceFirstItem(gridProperties, placement);
            gridProperties.PlaceRelatedButtons(5, buttonYesToAll, buttonNoToAll, buttonIgnoreToAll);
        }

        public void Reset()
        {
            ChangeAllPropertyValues(-999);
        }

        public ManagerSettingsProperties GetOptions()
        {
            // Every row is included, "do not change" rows too, so the consumer must skip -999
            // values. A property number that appears twice would make Add throw.
            var properties = new Dictionary<int, int>();
            var dtFolder = Form.DataTables[DataTable.Properties.Uid];
            for (int i = 0, count = dtFolder.Rows.Count; i < count; i++)
            {
                // The alphanumeric value is read back as an integer, so "-999" becomes -999.
                properties.Add(dtFolder.GetValueAsInteger(DataTable.Properties.Columns.Property, i), dtFolder.GetValueAsInteger(DataTable.Properties.Columns.Value, i));
            }

            return new ManagerSettingsProperties(properties);
        }

        public void Fill()
        {
            var properties = PropertyController.GetProperties(_propertyTable);

            var dt = Form.DataTables[DataTable.Properties.Uid];
            // Rows are added once for the whole list, and then each index from 0 is filled in.
            dt.Rows.Add(properties.Count);
            for (int i = 0; i < properties.Count; i++)
            {
                dt.SetValue(DataTable.Properties.Columns.Property, i, properties[i].Number);
                dt.SetValue(DataTable.Properties.Columns.PropertyName, i, properties[i].Name);
                // Every property starts as "do not change", so a run with no edits leaves
                // properties as they are.
                dt.SetValue(DataTable.Properties.Columns.Value, i, -999);
            }

            FormatPropertiesGrid();
        }

        private void FormatPropertiesGrid()
        {
            var gridProperties = Form.Grids[Grid.Properties];
            // The number is hidden but kept as the key that GetOptions returns.
            gridProperties.Columns[DataTable.Properties.Columns.Property].Visible = false;

            var gridColumnProperty = gridProperties.Columns[DataTable.Properties.Columns.PropertyName];
            gridColumnProperty.TitleObject.Caption = SboTranslation.Property;
            gridColumnProperty.Editable = false;

            var comboBoxColumnValue = gridProperties.ComboBoxColumns[DataTable.Properties.Columns.Value];
            comboBoxColumnValue.ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;
            comboBoxColumnValue.TitleObject.Caption = SboTranslation.Value;
            // The grid shows the descriptions, while the data table holds the keys.
            comboBoxColumnValue.DisplayType = SAPbouiCOM.BoComboDisplayType.cdt_Description;
            // Valid values are added only once, so formatting the grid again does not duplicate
            // the combo entries.
            if (comboBoxColumnValue.ValidValues.Count == 0)
            {
                var validValues = new Dictionary<string, string>
                {
                    {(-999).ToString(CultureInfo.InvariantCulture), Translation.DoNotChangeThisField},
                    {Convert.ToInt32(BoYesNoEnum.tYES).ToString(CultureInfo.InvariantCulture), Translation.YesChecked},
                    {Convert.ToInt32(BoYesNoEnum.tNO).ToString(CultureInfo.InvariantCulture), Translation.NoUnchecked}
                };
                comboBoxColumnValue.SetValidValues(validValues);
            }

            gridProperties.AutoResizeColumns();
        }

        private void ChangeAllPropertyValues(int valueToSet)
        {
            // Freezing avoids a redraw for each row while every value is overwritten.
            using (Form.Freeze())
            {
                var dtFolder = Form.DataTables[DataTable.Properties.Uid];
                for (var i = 0; i < dtFolder.Rows.Count; i++)
                {
                    dtFolder.SetValue(DataTable.Properties.Columns.Value, i, valueToSet);
                }
            }
        }
    }
}
