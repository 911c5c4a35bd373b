/*
 * Collects a source, a target, and the ticked users and form types, then hands them all to
 * FormSettingsManagerController. The source and target choices live in user datasources as enum
 * integers. Each grid row keeps a tick, a hidden key and a shown name, and Selected reads back the
 * keys of the ticked rows.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MasterDataManager.FormSettingManager.Control;
using MasterDataManager.FormSettingManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace MasterDataManager.FormSettingManager.View
{
    /// <summary>
    /// The form settings manager: copies the column layouts of the ticked form types from a folder
    /// or a user to a folder or the ticked users.
    /// </summary>
    [B1Form(FormType, B1EventTypes.ItemPressed, B1EventTypes.ComboSelect)]
    public class FormSettingsManagerForm : ModuleFormAdapterEx
    {
        public const string FormType = "BOY_81_FSM";
        private const string ButtonExecute = "BOY_B1";
        private const string Source = "BOY_U1";
        private const string SourceFolder = "BOY_U2";
        private const string SourceUser = "BOY_U3";
        private const string Target = "BOY_U4";
        private const string TargetFolder = "BOY_U5";
        private const string Users = "BOY_DT1";
        private const string FormTypes = "BOY_DT2";
        private const string Include = "A";
        private const string Key = "B";
        private const string Name = "C";

        public FormSettingsManagerForm()
            : base(Translation.FormSettingsManager, BoFormBorderStyle.fbs_Fixed, 800, 500)
        {
            // Items are designed only when the form was not loaded from XML; the combo values and
            // grid rows below are set on every open.
            if (!LoadedFromXml())
            {
                DesignForm();
            }

            using (Freeze())
            {
                AddEnviromentInformationToTitle();
                // Combo keys are the enum members' integers as invariant text, so the datasource
                // value reads back with ValueAsInteger and is cast to FormSettingSource or
                // FormSettingTarget in Execute.
                var sources = new Dictionary<string, string> { { ((int)FormSettingSource.Folder).ToString(CultureInfo.InvariantCulture), SboTranslation.Folder }, { ((int)FormSettingSource.User).ToString(CultureInfo.InvariantCulture), SboTranslation.User } };
                var targets = new Dictionary<string, string> { { ((int)FormSettingTarget.Folder).ToString(CultureInfo.InvariantCulture), SboTranslation.Folder }, { ((int)FormSettingTarget.Users).ToString(CultureInfo.InvariantCulture), Translation.Users } };
                var users = UserController.GetUsers(true, true);
                ComboBoxes["BOY_CB1"].SetValidValues(sources);
                // The source user combo is keyed by user name, while the users grid is keyed by
                // user id. ToDictionary throws ArgumentException if two users share a user name.
                ComboBoxes["BOY_CB2"].SetValidValues(users.ToDictionary(x => x.Username, x => x.Name));
                ComboBoxes["BOY_CB3"].SetValidValues(targets);
                // The form opens set to copy from a user to the ticked users.
                UserDatasources[Source].ValueAsInteger = (int)FormSettingSource.User;
                UserDatasources[Target].ValueAsInteger = (int)FormSettingTarget.Users;
                // Each row is a key and a caption; for example, a user with id 5 gives the key 5
                // and a caption of user name, dash, name.
                Fill("BOY_G1", Users, users.Select(x => new[] { x.Id.ToString(CultureInfo.InvariantCulture), x.Username + " - " + x.Name }).ToList(), SboTranslation.User);
                Fill("BOY_G2", FormTypes, FormTypeController.GetFormTypes().Select(x => new[] { x.FormType, x.FormType + " - " + x.Name }).ToList(), SboTranslation.Formtype);
            }
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(ButtonExecute))
            {
                Execute();
            }
        }

        private void Execute()
        {
            var users = Selected(Users);
            // Ticked ids are matched against a fresh user list, so ids of users that GetUsers no
            // longer returns are dropped.
            var targetUsers = UserController.GetUsers(true, true).Where(x => users.Contains(x.Id.ToString(CultureInfo.InvariantCulture))).ToList();
            // Both folders and the source user are passed for every choice of source and target,
            // together with the two enum values.
            FormSettingsManagerController.Execute((FormSettingSource)UserDatasources[Source].ValueAsInteger, (FormSettingTarget)UserDatasources[Target].ValueAsInteger,
                UserDatasources[SourceFolder].ValueAsString, UserDatasources[SourceUser].ValueAsString, UserDatasources[TargetFolder].ValueAsString, targetUsers, Selected(FormTypes));
        }

        /// <summary>The keys of the ticked rows of a grid.</summary>
        private List<string> Selected(string dataTableUid)
        {
            var dataTable = DataTables[dataTableUid];
            // A row counts as ticked when its Include cell reads as true. The key is read back as
            // a string, so user ids are compared as text.
            return Enumerable.Range(0, dataTable.Rows.Count).Where(i => dataTable.GetValueAsBoolean(dataTableUid + Include, i))
                .Select(i => dataTable.GetValueAsString(dataTableUid + Key, i)).ToList();
        }

        /// <summary>Fills a grid with unticked rows of key and name; only the name is shown.</summary>
        private void Fill(string gridUid, string dataTableUid, List<string[]> rows, string caption)
        {
            var dataTable = DataTables[dataTableUid];
            // Clearing first makes the grid hold exactly the given rows, each written as an
            // unticked N, a key and a name.
            dataTable.Rows.Clear();
            dataTable.Rows.Add(rows.Count);
            for (var i = 0; i < rows.Count; i++)
            {
                dataTable.SetValue(dataTableUid + Include, i, "N");
                dataTable.SetValue(dataTableUid + Key, i, rows[i][0]);
                dataTable.SetValue(dataTableUid + Name, i, rows[i][1]);
            }

            var grid = Grids[gridUid];
            // The tick column has no caption, the key column is hidden and the name column is
            // read-only, so only the tick can be edited.
            grid.CheckBoxColumns[dataTableUid + Include].TitleObject.Caption = string.Empty;
            grid.Columns[dataTableUid + Key].Visible = false;
            var name = grid.EditTextColumns[dataTableUid + Name];
            name.TitleObject.Caption = caption;
            name.Editable = false;
        }

        private void DesignForm()
        {
            UserDatasources.Add(Source, BoDataType.dt_SHORT_TEXT, 10);
            UserDatasources.Add(SourceFolder, BoDataType.dt_SHORT_TEXT, 254);
            UserDatasources.Add(SourceUser, BoDataType.dt_SHORT_TEXT, 25);
            UserDatasources.Add(Target, BoDataType.dt_SHORT_TEXT, 10);
            UserDatasources.Add(TargetFolder, BoDataType.dt_SHORT_TEXT, 254);
            var items = new B1Item[]
            {
                StaticTexts.Add("BOY_S1", Translation.Source, 120), ComboBoxes.Add("BOY_CB1", true, Source, 250),
                StaticTexts.Add("BOY_S2", Translation.SourceFolder, 120), EditTexts.Add("BOY_E1", string.Empty, SourceFolder, 250),
                StaticTexts.Add("BOY_S3", Translation.SourceUser, 120), ComboBoxes.Add("BOY_CB2", true, SourceUser, 250),
                StaticTexts.Add("BOY_S4", Translation.Target, 120), ComboBoxes.Add("BOY_CB3", true, Target, 250),
                StaticTexts.Add("BOY_S5", Translation.TargetFolder, 120), EditTexts.Add("BOY_E2", string.Empty, TargetFolder, 250)
            };
            items[0].Move(5, 5);
            // items[0] anchors the layout at 5,5 before PlaceItems places all ten items.
            PlaceItems(2, true, 15, 5, items);

            foreach (var dataTableUid in new[] { Users, FormTypes })
            {
                var dataTable = DataTables.Add(dataTableUid);
                // Include holds one character for the tick, Key up to 20 characters and Name up to
                // 200.
                dataTable.Columns.Add(dataTableUid + Include, BoFieldsType.ft_AlphaNumeric, 1);
                dataTable.Columns.Add(dataTableUid + Key, BoFieldsType.ft_AlphaNumeric, 20);
                dataTable.Columns.Add(dataTableUid + Name, BoFieldsType.ft_AlphaNumeric, 200);
            }
            var users = Grids.Add("BOY_G1", DataTables[Users], 385, 300, BoMatrixSelect.ms_None);
            var formTypes = Grids.Add("BOY_G2", DataTables[FormTypes], 385, 300, BoMatrixSelect.ms_None);
            // items[8] is the target folder caption, so both grids start below the last row of
            // fields and sit side by side.
            users.PlaceBelow(items[8]);
            formTypes.PlaceRightTo(users);

            Buttons.AddOk(ButtonExecute, Translation.Execute);
            Buttons.AddCancel();
            AddSupportForHebrewLanguage();
        }
    }
}
