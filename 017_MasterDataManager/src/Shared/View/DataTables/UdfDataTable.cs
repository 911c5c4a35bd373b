/*
 * Builds and fills a form data table with one row per user-defined field of a business object's
 * table, which users mark and fill in. Create adds the columns. Populate finds the database table
 * for an object type and writes each UDF's metadata with an empty value and flag N. FormatGrid
 * hides the metadata columns and captions the rest, and Clear resets flags and values. Create must
 * run before the other methods, which find the table by Uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.FormItemCollections;
using SBO.UI.FormItems;
using SAPbouiCOM;
using Udf = SBO.Businesslogic.UdfHelper.Udf;

namespace MasterDataManager.Shared.View.DataTables
{
    /// <summary>
    /// Wrapper around a data table used to hold user defined fields
    /// </summary>
    internal class UdfDataTable
    {
        public readonly string Uid;

        public readonly string TableColumn;
        public readonly string AliasColumn;
        public readonly string EditTypeColumn;
        public readonly string IdColumn;
        public readonly string LinkedTableColumn;
        public readonly string DescriptionColumn;
        public readonly string SizeIdColumn;
        public readonly string TypeColumn;
        public readonly string ChangeColumn;
        public readonly string ValueColumn;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uid">The uid is used to name the datatable</param>
        public UdfDataTable(string uid)
        {
            Uid = uid;
            // Suffixes A to J make the column ids; for example, Uid UD gives UDA to UDJ.
            TableColumn = Uid + "A";
            AliasColumn = Uid + "B";
            EditTypeColumn = Uid + "C";
            IdColumn = Uid + "D";
            LinkedTableColumn = Uid + "E";
            DescriptionColumn = Uid + "F";
            SizeIdColumn = Uid + "G";
            TypeColumn = Uid + "H";
            ChangeColumn = Uid + "I";
            ValueColumn = Uid + "J";
        }

        public B1DataTable Create(B1Form form)
        {
            //create and configure datatable
            B1DataTable dt = form.DataTables.Add(Uid);
            // The visible columns come first: alias, description, change flag and value, followed
            // by the metadata columns that FormatGrid hides.
            dt.Columns.Add(AliasColumn, BoFieldsType.ft_AlphaNumeric, 20);
            dt.Columns.Add(DescriptionColumn, BoFieldsType.ft_AlphaNumeric, 100);

            dt.Columns.Add(ChangeColumn, BoFieldsType.ft_AlphaNumeric, 1);
            dt.Columns.Add(ValueColumn, BoFieldsType.ft_Text, 254);

            dt.Columns.Add(TableColumn, BoFieldsType.ft_AlphaNumeric, 20);
            dt.Columns.Add(EditTypeColumn, BoFieldsType.ft_AlphaNumeric, 20);
            // Field id and size id are stored as integers; the other metadata is text.
            dt.Columns.Add(IdColumn, BoFieldsType.ft_Integer, 11);
            dt.Columns.Add(LinkedTableColumn, BoFieldsType.ft_AlphaNumeric, 20);
            dt.Columns.Add(SizeIdColumn, BoFieldsType.ft_Integer, 11);
            dt.Columns.Add(TypeColumn, BoFieldsType.ft_AlphaNumeric, 20);

            return dt;
        }

        public B1DataTable Get(B1Form eventForm)
        {
            return eventForm.DataTables[Uid];
        }

        private static IEnumerable<Udf> GetUdfs(string objectType)
        {
            // The object type is mapped to its database table; a blank result raises
            // InvalidOperationException naming the object type instead of reading UDFs.
            var table = SBO.ID.Table.GetFromObjectType(objectType);
            if (!String.IsNullOrWhiteSpace(table))
            {
                return UdfHelper.GetUdfsFromTable(table);
            }

            throw new InvalidOperationException(String.Format("Unable to determine table from object type '{0}'", objectType));
            
        }

        public B1DataTable Populate(B1Form eventForm, string objectType)
        {
            // The UDFs are materialized once, so the row count and the row loop see the same list.
            var udfs = GetUdfs(objectType).ToArray();
            var dt = eventForm.DataTables[Uid];

            // Clearing first lets Populate run again for another object type without leaving old
            // rows behind.
            dt.Rows.Clear();
            dt.Rows.Add(udfs.Length);

            foreach (var iRow in Enumerable.Range(0, udfs.Length))
            {
                var udf = udfs[iRow];

                dt.SetValue(TableColumn, iRow, udf.Table);
                dt.SetValue(AliasColumn, iRow, udf.Alias);
                dt.SetValue(EditTypeColumn, iRow, udf.EditType);
                dt.SetValue(IdColumn, iRow, udf.FieldId);
                dt.SetValue(LinkedTableColumn, iRow, udf.LinkedTable);
                dt.SetValue(DescriptionColumn, iRow, udf.Description);
                dt.SetValue(SizeIdColumn, iRow, udf.SizeId);
                dt.SetValue(TypeColumn, iRow, udf.Type);
                // Every row starts with flag N and no value.
                dt.SetValue(ChangeColumn, iRow, "N");
                dt.SetValue(ValueColumn, iRow, String.Empty);
            }
            return dt;
        }

        public void Clear(B1Form eventForm)
        {
            foreach (B1DataRow row in eventForm.DataTables[Uid].Rows)
            {
                // Metadata stays; only the user's marks and values are reset.
                row.SetValue(ChangeColumn, "N");
                row.SetValue(ValueColumn, String.Empty);
            }
        }

        public void FormatGrid(B1Form eventForm, string gridUid)
        {
            B1Grid grid = eventForm.Grids[gridUid];

            GridColumnCollection columns = grid.Columns;
            // The six metadata columns are hidden but kept, so each row still carries its table,
            // edit type, id, linked table, size and type.
            columns[TableColumn].Visible = false;
            columns[EditTypeColumn].Visible = false;
            columns[IdColumn].Visible = false;
            columns[LinkedTableColumn].Visible = false;
            columns[SizeIdColumn].Visible = false;
            columns[TypeColumn].Visible = false;

            grid.CheckBoxColumns[ChangeColumn].TitleObject.Caption = LRF.Translation.Change;

            var alias = grid.EditTextColumns[AliasColumn];
            alias.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Udf;
            alias.TitleObject.Sortable = true;
            // Alias and description are read-only, leaving the change box and value editable.
            alias.Editable = false;

            var value = grid.EditTextColumns[ValueColumn];
            value.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Value;
            value.TitleObject.Sortable = true;

            var description = grid.EditTextColumns[DescriptionColumn];
            description.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Description;
            description.TitleObject.Sortable = true;
            description.Editable = false;

            // Column widths are set by AutoResizeColumns rather than fixed values.
            grid.AutoResizeColumns();
        }
    }

}
