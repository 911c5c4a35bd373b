using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ItemPlacementTool.Model;
using SAPbouiCOM;
using SBO.UI;
using SBO.UI.FormItems;

namespace ItemPlacementTool.Control
{
    /// <summary>
    /// Collects the right-clicked item of a form, with its label, linked button and choose button,
    /// for on-the-fly placement, and turns what was collected into lines of the configuration
    /// form.
    /// </summary>
    public static class OnTheFlyController
    {
        public static string OntheFlyItemUid = string.Empty;
        public static FormItemInfo OnTheFlyUdfItem;
        public static FormItemInfo OnTheFlySystemItemData;
        public static FormItemInfo OnTheFlySystemItemLabel;
        public static FormItemInfo OnTheFlySystemItemLinkedButton;
        public static FormItemInfo OnTheFlySystemItemChooseButton;

        /// <summary>
        /// The caption of the label that belongs to the item (or the given description, or the
        /// item's UID when there is none); the items linked to it go into linkedItems.
        /// </summary>
        public static string OnTheFlyFindDescriptionForItem(B1Form form, string description, B1Item item, List<XmlItemInfo> linkedItems)
        {
            var linkedUids = form.Items.Where(i => i.InnerItem.LinkTo == item.UniqueID).Select(i => i.UniqueID).ToList();
            linkedItems.AddRange(XmlItemController.GetAllItems(form).Where(i => linkedUids.Contains(i.UniqueId)));
            var label = form.Items.FirstOrDefault(i => i.Type == BoFormItemTypes.it_STATIC && (i.InnerItem.LinkTo == item.UniqueID || i.UniqueID == item.InnerItem.LinkTo));
            if (label != null)
                return ((StaticText)label.InnerItem.Specific).Caption;
            return string.IsNullOrEmpty(description) ? item.UniqueID : description;
        }

        /// <summary>
        /// Starts a new collection with the item itself: a field to add to the main window, or a
        /// system item to move or hide.
        /// </summary>
        public static void FindDataForItem(B1Form form, OnTheFlyType type, B1Item item, string description)
        {
            OnTheFlyUdfItem = null;
            OnTheFlySystemItemData = null;
            OnTheFlySystemItemLabel = null;
            OnTheFlySystemItemLinkedButton = null;
            OnTheFlySystemItemChooseButton = null;
            var info = new FormItemInfo(item, description) { Hide = type == OnTheFlyType.HideField };
            if (type != OnTheFlyType.AddUdfField)
            {
                OnTheFlySystemItemData = info;
                return;
            }
            var xmlItem = XmlItemController.GetAllItems(form).FirstOrDefault(i => i.UniqueId == item.UniqueID);
            info.Field = xmlItem != null && xmlItem.DataBound ? xmlItem.DataAlias : item.UniqueID;
            info.Table = xmlItem != null && xmlItem.DataBound ? xmlItem.DataTable : SBO.ID.Table.GetFromFormType(form.TypeEx.TrimStart('-')) ?? string.Empty;
            info.Type = GetUdfLineType(item.Type);
            OnTheFlyUdfItem = info;
        }

        /// <summary>
        /// The label the item itself links to goes with it.
        /// </summary>
        public static void FindDataForDirectLinkItem(B1Form form, OnTheFlyType type, B1Item item, string description)
        {
            var linkTo = item.InnerItem.LinkTo;
            if (type != OnTheFlyType.AddUdfField && OnTheFlySystemItemLabel == null && !string.IsNullOrEmpty(linkTo) && form.Items.Contains(linkTo) && form.Items[linkTo].Type == BoFormItemTypes.it_STATIC)
            {
                OnTheFlySystemItemLabel = new FormItemInfo(form.Items[linkTo], description.Replace(" (Data)", string.Empty)) { Hide = type == OnTheFlyType.HideField };
            }
        }

        /// <summary>
        /// The items linked to the item go with it: its label, its linked button and its choose
        /// button.
        /// </summary>
        public static void FindDataForLinkedItems(B1Form form, OnTheFlyType type, List<XmlItemInfo> linkedItems, string description)
        {
            if (type == OnTheFlyType.AddUdfField)
                return;
            foreach (var item in linkedItems.Select(i => form.Items[i.UniqueId]))
            {
                var info = new FormItemInfo(item, description.Replace(" (Data)", string.Empty)) { Hide = type == OnTheFlyType.HideField };
                if (item.Type == BoFormItemTypes.it_STATIC && OnTheFlySystemItemLabel == null)
                    OnTheFlySystemItemLabel = info;
                else if (item.Type == BoFormItemTypes.it_LINKED_BUTTON)
                    OnTheFlySystemItemLinkedButton = info;
                else if (item.Type == BoFormItemTypes.it_BUTTON)
                    OnTheFlySystemItemChooseButton = info;
            }
        }

        /// <summary>
        /// Adds the collected field as a new UDF line.
        /// </summary>
        public static void AddUdfData(B1Matrix matrix, B1DBDatasource dataSource)
        {
            var item = OnTheFlyUdfItem;
            if (item == null)
                return;
            AddLine(matrix, dataSource, item, new Dictionary<string, string>
                {
                    { "U_BOY_FLD", item.Field }, { "U_BOY_TBL", item.Table }, { "U_BOY_TYPE", item.Type }, { "U_BOY_LBL", "Y" },
                    { "U_BOY_LBLW", Number(Math.Max(0, item.LabelWidth)) }, { "U_BOY_PPL", item.PlacementLabel }, { "U_BOY_EADD", "Y" },
                    { "U_BOY_EOK", "Y" }, { "U_BOY_EFIN", "Y" }, { "U_BOY_AFM", "Y" }
                });
        }

        /// <summary>
        /// Adds the collected system item, label, linked button and choose button as system lines.
        /// </summary>
        public static void AddSystemData(B1Matrix matrix, B1DBDatasource dataSource)
        {
            foreach (var item in new[] { OnTheFlySystemItemData, OnTheFlySystemItemLabel, OnTheFlySystemItemLinkedButton, OnTheFlySystemItemChooseButton }.Where(i => i != null))
            {
                AddLine(matrix, dataSource, item, new Dictionary<string, string> { { "U_BOY_HID", item.Hide ? "Y" : "N" } });
            }
        }

        private static void AddLine(B1Matrix matrix, B1DBDatasource dataSource, FormItemInfo item, Dictionary<string, string> values)
        {
            values["U_BOY_ACT"] = "Y";
            values["U_BOY_UID"] = item.Uid;
            values["U_BOY_DESC"] = item.Description;
            values["U_BOY_X"] = Number(item.Left);
            values["U_BOY_Y"] = Number(item.Top);
            values["U_BOY_WDT"] = Number(item.Width != -1 ? item.Width : Math.Max(0, item.LabelWidth));
            values["U_BOY_HGT"] = Number(item.Height);
            values["U_BOY_PANE"] = Number(item.FromPane);
            values["U_BOY_PAN2"] = Number(item.ToPane);
            values["U_BOY_LNKT"] = item.LinkTo;
            values["U_BOY_PPT"] = Number((int)item.PlacementType);
            values["U_BOY_PPI"] = item.PlacementItem;
            values["U_BOY_PFS"] = Number(item.PlacementItemAdditionalTopForLinkedButton);
            int row = dataSource.Size;
            dataSource.InsertRecord(row);
            foreach (var value in values)
            {
                dataSource.SetValue(value.Key, row, value.Value ?? string.Empty);
            }
            matrix.LoadFromDataSource();
        }

        private static string GetUdfLineType(BoFormItemTypes type)
        {
            switch (type)
            {
                case BoFormItemTypes.it_COMBO_BOX: return "CB";
                case BoFormItemTypes.it_CHECK_BOX: return "CK";
                case BoFormItemTypes.it_EXTEDIT: return "TA";
                case BoFormItemTypes.it_PICTURE: return "PI";
                default: return "ET";
            }
        }

        private static string Number(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
