using SAPbouiCOM;
using SBO.UI;

namespace Shared.Control
{
    /// <summary>
    /// What a right-clicked item of a form is: its dynamic syntax for formatted searches
    /// ($[$item.column.0]), the table and field it is bound to ($[TABLE.Field]) and its value.
    /// </summary>
    public class DynamicSyntaxInformation
    {
        public string ItemSyntax { get; set; }
        public string TableSyntax { get; set; }
        public string ItemUid { get; set; }
        public string ColUid { get; set; }
        public string TableName { get; set; }
        public string TableField { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Gathers the information of the copy-system-information menu and keeps that of the last
    /// right-click until the menu closes.
    /// </summary>
    public class DynamicSyntaxInformationController
    {
        public DynamicSyntaxInformation LastPressed { get; set; }

        public void ResetLastPressed()
        {
            LastPressed = null;
        }

        /// <summary>
        /// The information of an item, or of a matrix column when colUid is given. A data-source
        /// binding gives the table and field (a user data source has no table); only a plain item
        /// has a value.
        /// </summary>
        public DynamicSyntaxInformation GetInformation(B1Form form, string itemUid, string colUid)
        {
            var information = new DynamicSyntaxInformation { ItemUid = itemUid, ColUid = colUid ?? string.Empty };
            information.ItemSyntax = string.Format("$[${0}.{1}.0]", itemUid, string.IsNullOrEmpty(colUid) ? "0" : colUid);
            var item = form.Items[itemUid];
            DataBind dataBind = null;
            try
            {
                dynamic specific = item.InnerItem.Specific;
                dataBind = string.IsNullOrEmpty(colUid) ? specific.DataBind : specific.Columns.Item(colUid).DataBind;
            }
            catch
            {
                // Items such as static texts and buttons have no binding.
            }

            if (dataBind != null && dataBind.DataBound && !string.IsNullOrEmpty(dataBind.TableName))
            {
                information.TableName = dataBind.TableName;
                information.TableField = dataBind.Alias;
                information.TableSyntax = string.Format("$[{0}.{1}]", dataBind.TableName, dataBind.Alias);
            }

            if (string.IsNullOrEmpty(colUid) && item.Type != BoFormItemTypes.it_MATRIX && item.Type != BoFormItemTypes.it_GRID)
            {
                try
                {
                    information.Value = item.ItemValue;
                }
                catch
                {
                    information.Value = null;
                }
            }

            return information;
        }
    }
}
