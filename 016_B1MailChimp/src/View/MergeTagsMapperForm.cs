/*
 * Maps a mailing list's merge tags to business-partner fields. Picking a list in the combo fills
 * the grid's data table with one row per merge var of that list. Each row shows the stored table
 * and field for that tag, or is left blank if none is stored. Pressing the save item while the
 * form is in update mode collects every row that names both a table and a field, and hands that
 * set to MergeTagsMapperController with the list id. OpenForm refuses to run without an API key.
 * DesignForm builds the layout only once and then reuses the saved XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1MailChimp.Control;
using B1MailChimp.LRF;
using B1MailChimp.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace B1MailChimp.View
{
    /// <summary>
    /// Form that maps a list's merge tags to fields of the partner (OCRD), the contact person
    /// (OCPR) or the partner's default bill-to or ship-to address (CRD1). One row per merge tag of
    /// the list chosen in the combo; a row with no field is not mapped. Saved in @BOY_18_MERGETAGS.
    /// </summary>
    public class MergeTagsMapperForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_18_MERGETAGS";

        private struct Item
        {
            public const string List = "BOY_01";
            public const string Tags = "BOY_02";
            public const string Save = "1";
        }

        private struct DataTable
        {
            public const string Uid = "BOY_DT1";

            /// <summary>
            /// These column names are shared by DesignForm, LoadList and Save, so renaming one
            /// means changing it in all three.
            /// </summary>
            public struct Column
            {
                public const string MergeTag = "MergeTag";
                public const string Name = "Name";
                public const string Table = "Table";
                public const string Field = "Field";
            }
        }

        public MergeTagsMapperForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // The adapter receives events of every form, so events from any other form type stop
            // here.
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsComboSelect(Item.List))
            {
                LoadList(eventForm);
            }
            else if (pVal.IsItemPressed(Item.Save, EventState.Before) && pVal.IsFormModeUpdate)
            {
                // This runs before the press is handled, and only in update mode. A list that was
                // just loaded is in OK mode, so nothing is saved until a grid cell has been
                // edited.
                Save(eventForm);
            }
        }

        /// <summary>
        /// Opens the form with the service's lists in its combo; no API key, no form.
        /// </summary>
        public static void OpenForm()
        {
            if (String.IsNullOrEmpty(ConfigurationController.GetConfiguration().ApiKey))
            {
                Notification.StatusbarError(Translation.InvalidConfigurationPleaseMakeSureTheAPIKeyIsCorrect);
                return;
            }

            B1Form form = DesignForm();
            B1ComboBox lists = form.ComboBoxes[Item.List];
            // The combo is cleared first, so that it holds exactly the lists the service returns
            // now.
            lists.ClearValidValues();
            foreach (MailList list in ListController.Lists())
            {
                lists.AddValidValue(list.Id, list.Name);
            }
            form.Update();
        }

        /// <summary>
        /// One row for each merge var of the list, with its stored mapping if any.
        /// </summary>
        private static void LoadList(B1Form form)
        {
            string listId = form.ComboBoxes[Item.List].SelectedValue;
            // The result is read as the list's merge vars, and each entry supplies a Tag and a
            // Name.
            List<MergeVar> mergeVars = MailChimpMergeVarsController.GetInterestGroupings(listId);
            List<MergeTagMap> maps = MergeTagsMapperController.GetMergeTagsByList(listId);

            B1DataTable dt = form.DataTables[DataTable.Uid];
            // Old rows are removed so that switching lists leaves none of the previous list's
            // rows. Rows.Add then adds one row per merge var, and the loop fills them by index.
            dt.InnerDataTable.Rows.Clear();
            dt.Rows.Add(mergeVars.Count);
            for (int i = 0; i < mergeVars.Count; i++)
            {
                // The match is made by tag, and if several stored maps share a tag the first one
                // wins. A tag without a match gets an empty Table and Field.
                MergeTagMap map = maps.FirstOrDefault(m => m.MergeTag == mergeVars[i].Tag);
                dt.SetValue(DataTable.Column.MergeTag, i, mergeVars[i].Tag);
                dt.SetValue(DataTable.Column.Name, i, mergeVars[i].Name);
                // The table type is stored as its enum number written as text, for example "3" for
                // bill-to.
                dt.SetValue(DataTable.Column.Table, i, map == null ? string.Empty : ((int)map.Table).ToString());
                dt.SetValue(DataTable.Column.Field, i, map == null ? string.Empty : map.Field);
            }
            // OK mode keeps the loading from counting as an edit.
            form.Mode = BoFormMode.fm_OK_MODE;
        }

        /// <summary>
        /// Replaces the list's stored mappings by the rows that name a table and a field.
        /// </summary>
        private static void Save(B1Form form)
        {
            string listId = form.ComboBoxes[Item.List].SelectedValue;
            if (String.IsNullOrEmpty(listId))
            {
                Notification.StatusbarError(Translation.PleaseSelectAListBeforeAdding);
                return;
            }

            B1DataTable dt = form.DataTables[DataTable.Uid];
            var maps = new List<MergeTagMap>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string table = dt.GetValueAsString(DataTable.Column.Table, i);
                string field = dt.GetValueAsString(DataTable.Column.Field, i);
                // A row with an empty table or an empty field is left out, so clearing either cell
                // unmaps that tag.
                if (!String.IsNullOrEmpty(table) && !String.IsNullOrEmpty(field))
                {
                    // Convert.ToInt32 throws on table text that is not a number, such as "x".
                    maps.Add(new MergeTagMap(listId, dt.GetValueAsString(DataTable.Column.MergeTag, i), (MergeTagMap.TableType)Convert.ToInt32(table), field));
                }
            }

            MergeTagsMapperController.UpdateMergeTags(maps, listId);
        }

        private static B1Form DesignForm()
        {
            // A design saved earlier is reused; otherwise the form is built and saved below.
            B1Form form = B1Form.GetFromXml(FormType);

            if (form == null)
            {
                form = new B1Form(Translation.MergeTagMapping, FormType, BoFormBorderStyle.fbs_Fixed, 520, 330, true);

                B1StaticText listText = form.StaticTexts.Add("BOY_S1", Translation.SelectList, 80);
                B1ComboBox list = form.ComboBoxes.Add(Item.List, true, 250);
                // Choosing a list does not switch the form to update mode, so Save still needs a
                // cell edit.
                list.AffectsFormMode = false;

                B1DataTable dt = form.DataTables.Add(DataTable.Uid);
                dt.Columns.Add(DataTable.Column.MergeTag, BoFieldsType.ft_AlphaNumeric, 30);
                dt.Columns.Add(DataTable.Column.Name, BoFieldsType.ft_AlphaNumeric, 100);
                // The width of 1 allows only a single digit.
                dt.Columns.Add(DataTable.Column.Table, BoFieldsType.ft_AlphaNumeric, 1);
                dt.Columns.Add(DataTable.Column.Field, BoFieldsType.ft_AlphaNumeric, 20);
                B1Grid grid = form.Grids.Add(Item.Tags, dt, 500, 240, BoMatrixSelect.ms_None);
                // Only the Table and Field columns can be edited.
                grid.Columns[DataTable.Column.MergeTag].Editable = false;
                grid.Columns[DataTable.Column.Name].Editable = false;
                grid.Columns[DataTable.Column.Table].TitleObject.Caption = "Table (1 " + Translation.BusinessPartner + ", 2 contact person, 3 bill-to, 4 ship-to)";

                form.Buttons.AddOk();
                form.Buttons.AddCancel();

                listText.Move(5, 5);
                list.PlaceRightTo(listText);
                grid.PlaceBelow(listText);

                form.AddSupportForHebrewLanguage();
                form.SaveToXML();
            }
            return form;
        }
    }
}
