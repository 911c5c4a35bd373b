using System;
using System.Collections.Generic;
using System.Linq;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View.DataTables;
using SBO.UI;
using SBO.UI.Events;
using Udf = SBO.Businesslogic.UdfHelper.Udf;

namespace MasterDataManager.Shared.View
{
    /// <summary>
    /// UDF tab: one grid row a user field of the object type's table; a row whose value is
    /// edited is marked changed, and only changed rows are written.
    /// </summary>
    public class UdfTabUserControl : B1UserControl, IOptionsTab<List<Udf>>
    {
        private const string GridUid = "BOY_U4_G1";

        private string _objectType;
        private readonly UdfDataTable _udfDataTable = new UdfDataTable("BOY_U4_DT1");

        public UdfTabUserControl(B1Form form, string objectType)
            : base(form)
        {
            _objectType = objectType;
        }

        public override void Design(B1UserControlPlacement placement)
        {
            var dataTable = _udfDataTable.Create(Form);
            var grid = Form.Grids.AddToPane(placement.Panelevel, GridUid, dataTable, placement.Width == 0 ? 525 : placement.Width, placement.Height == 0 ? 300 : placement.Height);
            PlaceFirstItem(grid, placement);
        }

        /// <summary>
        /// The object type whose table's user fields Fill lists (the document manager changes it
        /// with its document type).
        /// </summary>
        public string ObjectType
        {
            get { return _objectType; }
            set { _objectType = value; }
        }

        public void Fill()
        {
            _udfDataTable.Populate(Form, _objectType);
        }

        public void Format()
        {
            _udfDataTable.FormatGrid(Form, GridUid);
        }

        public void Reset()
        {
            _udfDataTable.Clear(Form);
        }

        /// <summary>
        /// False, with a warning, when a changed literal value is longer than its field.
        /// </summary>
        public bool Validate()
        {
            var tooLong = GetOptions().FirstOrDefault(x => x.Changed && x.SizeId > 0 && !IsKeyword(x.Value) && (x.Value ?? string.Empty).Length > x.SizeId);
            if (tooLong == null)
            {
                return true;
            }
            Notification.StatusbarWarning(string.Format(Translation.ValueOfUdfXIsTooLong, tooLong.Alias));
            return false;
        }

        public List<Udf> GetOptions()
        {
            var dataTable = _udfDataTable.Get(Form);
            var udfs = new List<Udf>();
            for (var i = 0; i < dataTable.Rows.Count; i++)
            {
                udfs.Add(new Udf(
                    dataTable.GetValueAsString(_udfDataTable.TableColumn, i),
                    dataTable.GetValueAsInteger(_udfDataTable.IdColumn, i),
                    dataTable.GetValueAsString(_udfDataTable.AliasColumn, i),
                    dataTable.GetValueAsString(_udfDataTable.DescriptionColumn, i),
                    dataTable.GetValueAsString(_udfDataTable.TypeColumn, i),
                    dataTable.GetValueAsString(_udfDataTable.EditTypeColumn, i),
                    dataTable.GetValueAsInteger(_udfDataTable.SizeIdColumn, i),
                    dataTable.GetValueAsString(_udfDataTable.LinkedTableColumn, i),
                    dataTable.GetValueAsString(_udfDataTable.ChangeColumn, i) == "Y",
                    dataTable.GetValueAsString(_udfDataTable.ValueColumn, i),
                    null));
            }
            return udfs;
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);

            // An edited value marks its row changed, so it is written on execute.
            if (pVal.IsValidate(GridUid, _udfDataTable.ValueColumn) && pVal.ItemChanged)
            {
                _udfDataTable.Get(Form).SetValue(_udfDataTable.ChangeColumn, pVal.Row, "Y");
            }
        }

        private static bool IsKeyword(string value)
        {
            return value != null && (value.StartsWith("PROPERTY:", StringComparison.OrdinalIgnoreCase) || value.StartsWith("SQL:", StringComparison.OrdinalIgnoreCase));
        }
    }
}
