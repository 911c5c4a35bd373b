using System;
using System.Collections.Generic;
using System.Linq;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Control;
using UniversalFunctions.LRF;

namespace UniversalFunctions.Functions.SqlReport.View
{
    /// <summary>
    /// Chooses the user groups a SQL report is reported to (its permission groups), one grid row
    /// per user group. OK writes the codes of the chosen groups, ";"-separated, to U_BOY_RGRP of
    /// the setup form that opened it.
    /// </summary>
    public class ReportingGroupsForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_41_SQLREPGRP";

        private const string Field = "U_BOY_RGRP";

        private struct DataTable
        {
            public const string Uid = "BOY_DT1";

            public struct Columns
            {
                public const string Selected = "BOY_DT1a";
                public const string Code = "BOY_DT1b";
                public const string Name = "BOY_DT1c";
            }
        }

        private struct Grid
        {
            public const string Groups = "BOY_G1";
        }

        private struct Buttons
        {
            public const string Ok = "BOY_B1";
        }

        private struct UserDataSource
        {
            public const string ParentFormUid = "BOY_U1";
        }

        /// <summary>
        /// The handler of the form's events.
        /// </summary>
        public ReportingGroupsForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// OK writes the chosen groups to the setup form and closes this form.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Buttons.Ok))
            {
                UpdateGroups(eventForm);
            }
        }

        /// <summary>
        /// Opens the form on the groups of the setup form's SQL report.
        /// </summary>
        public static void OpenForm(B1Form parentForm)
        {
            var chosen = parentForm.DBDatasources["@BOY_41_FUNCTIONS"].GetValueAsString(Field)
                                   .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            var groups = UserGroupController.GetUserGroups().Values.ToList();

            var form = new B1Form(Translation.CRMForOutlook, FormType, BoFormBorderStyle.fbs_Fixed, 400, 350);
            form.UserDatasources.Add(UserDataSource.ParentFormUid, BoDataType.dt_SHORT_TEXT, 254);
            form.UserDatasources[UserDataSource.ParentFormUid].ValueAsString = parentForm.UniqueID;

            var dataTable = form.DataTables.Add(DataTable.Uid);
            dataTable.Columns.Add(DataTable.Columns.Selected, BoFieldsType.ft_AlphaNumeric, 1);
            dataTable.Columns.Add(DataTable.Columns.Code, BoFieldsType.ft_AlphaNumeric, 50);
            dataTable.Columns.Add(DataTable.Columns.Name, BoFieldsType.ft_AlphaNumeric, 100);
            dataTable.Rows.Add(groups.Count);
            for (var row = 0; row < groups.Count; row++)
            {
                dataTable.SetValue(DataTable.Columns.Selected, row, chosen.Contains(groups[row].Code));
                dataTable.SetValue(DataTable.Columns.Code, row, groups[row].Code);
                dataTable.SetValue(DataTable.Columns.Name, row, groups[row].Name);
            }

            var grid = form.Grids.Add(Grid.Groups, dataTable, 370, 280, BoMatrixSelect.ms_None);
            grid.Move(5, 5);
            grid.CheckBoxColumns[DataTable.Columns.Selected].TitleObject.Caption = SboTranslation.Select;
            var code = grid.EditTextColumns[DataTable.Columns.Code];
            code.TitleObject.Caption = SboTranslation.Code;
            code.Editable = false;
            var name = grid.EditTextColumns[DataTable.Columns.Name];
            name.TitleObject.Caption = SboTranslation.Name;
            name.Editable = false;
            grid.AutoResizeColumns();

            form.Buttons.AddOk(Buttons.Ok);
            form.Buttons.AddCancel();
            form.UnFreeze();
        }

        /// <summary>
        /// Writes the chosen groups to the setup form, which goes to update mode so that the user
        /// saves them. If the setup form is closed meanwhile, nothing is written and this form
        /// stays open.
        /// </summary>
        private static void UpdateGroups(B1Form eventForm)
        {
            B1Form parentForm;
            if (!B1Form.IsFormOpen(eventForm.UserDatasources[UserDataSource.ParentFormUid].ValueAsString, false, out parentForm))
            {
                return;
            }

            var dataTable = eventForm.DataTables[DataTable.Uid];
            var chosen = new List<string>();
            for (var row = 0; row < dataTable.Rows.Count; row++)
            {
                if (dataTable.GetValueAsBoolean(DataTable.Columns.Selected, row))
                {
                    chosen.Add(dataTable.GetValueAsString(DataTable.Columns.Code, row));
                }
            }

            parentForm.DBDatasources["@BOY_41_FUNCTIONS"].SetValue(Field, string.Join(";", chosen));
            if (parentForm.Mode == BoFormMode.fm_OK_MODE)
            {
                parentForm.SwitchToUpdate();
            }

            eventForm.Close();
        }
    }
}
