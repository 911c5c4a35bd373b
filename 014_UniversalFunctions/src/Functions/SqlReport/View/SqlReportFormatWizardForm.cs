/*
 * Turns a SQL report's column format, a string of ';'-separated entries "N[part|part]", into
 * editable grid rows and back again. OpenForm reads the string from the setup form's
 * @BOY_41_FUNCTIONS data source with ReadFormat and fills one data-table row per column with
 * AddRows. It also stores the setup form's UniqueID in a user data source. On OK, EventItem calls
 * UpdateFormat. That method finds the setup form again by the stored id, rebuilds the string from
 * the rows and writes it back. The stored id is the only link the wizard keeps to the setup form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.LRF;

namespace UniversalFunctions.Functions.SqlReport.View
{
    /// <summary>
    /// Builds the column format of a SQL report (U_BOY_FOREX of the setup form that opened it),
    /// one grid row per report column: caption, width, linked object, right justified, hidden
    /// and any other format parts. OK writes the format back to the setup form.
    /// </summary>
    public class SqlReportFormatWizardForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_41_SQLFORMATW";

        /// <summary>
        /// Rows shown even when the format names fewer columns, so the user can fill in columns
        /// that have no entry yet.
        /// </summary>
        private const int MinimumRowCount = 20;
        /// <summary>
        /// Prefixes and keywords are matched against the upper-cased part, so they must stay upper
        /// case; "cap:Total" still counts as a caption.
        /// </summary>
        private const string CaptionPrefix = "CAP:";
        private const string WidthPrefix = "WIDTH:";
        private const string RightKeyword = "RIGHT";
        private const string HideKeyword = "HIDE";

        /// <summary>
        /// The linked objects a report column can have: master data by key, documents by number
        /// (journal entries by their number, contact persons by code) and documents by DocEntry.
        /// </summary>
        private static readonly string[] LinkedObjects =
        {
            "OCRD", "OITM", "OACT", "OOPR", "OCLG", "OPKL", "OHEM", "OSCL", "OCTR", "OSLT", "OINS", "OFCT", "OCPN", "OCPR",
            "OJDT", "OQUT", "ORDR", "ODLN", "ORDN", "OINV", "ORIN", "ODPI", "OPRQ", "OPQT", "OPOR", "OPDN", "ORPD", "OPCH",
            "ORPC", "ODPO", "ORCT", "OVPM", "OIGN", "OIGE", "OWTR", "OWTQ", "OWOR", "OIPF",
            "OJDT_ENTRY", "OQUT_ENTRY", "ORDR_ENTRY", "ODLN_ENTRY", "ORDN_ENTRY", "OINV_ENTRY", "ORIN_ENTRY", "OPRQ_ENTRY",
            "OPQT_ENTRY", "OPOR_ENTRY", "OPDN_ENTRY", "ORPD_ENTRY", "OPCH_ENTRY", "ORPC_ENTRY", "ORCT_ENTRY", "OVPM_ENTRY",
            "OIGN_ENTRY", "OIGE_ENTRY", "OWTR_ENTRY", "OWTQ_ENTRY", "OWOR_ENTRY", "DRAFT_ENTRY"
        };

        private struct DataTable
        {
            public const string Uid = "BOY_DT1";

            public struct Columns
            {
                public const string Column = "BOY_DT1a";
                public const string Caption = "BOY_DT1b";
                public const string Width = "BOY_DT1c";
                public const string LinkedObject = "BOY_DT1d";
                public const string RightJustified = "BOY_DT1e";
                public const string Hide = "BOY_DT1f";
                public const string Other = "BOY_DT1g";
            }
        }

        private struct Grid
        {
            public const string Columns = "BOY_G1";
        }

        private struct Buttons
        {
            public const string Ok = "BOY_B1";
        }

        private struct UserDataSource
        {
            /// <summary>
            /// Holds the setup form's UniqueID, the only way UpdateFormat finds that form again.
            /// </summary>
            public const string ParentFormUid = "BOY_U1";
        }

        /// <summary>
        /// The handler of the wizard's events.
        /// </summary>
        public SqlReportFormatWizardForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// OK writes the format to the setup form and closes the wizard.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // The item id alone does not identify this wizard, so the form type is checked before
            // OK acts.
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Buttons.Ok))
            {
                UpdateFormat(eventForm);
            }
        }

        /// <summary>
        /// Opens the wizard on the format of the setup form's SQL report.
        /// </summary>
        public static void OpenForm(B1Form parentForm)
        {
            // The format is read first, so a format the wizard cannot read stops it before a
            // form is made.
            var entries = ReadFormat(parentForm.DBDatasources["@BOY_41_FUNCTIONS"].GetValueAsString("U_BOY_FOREX"));
            var form = new B1Form(Translation.Format, FormType, BoFormBorderStyle.fbs_Fixed, 760, 425);
            form.UserDatasources.Add(UserDataSource.ParentFormUid, BoDataType.dt_SHORT_TEXT, 254);
            form.UserDatasources[UserDataSource.ParentFormUid].ValueAsString = parentForm.UniqueID;

            var dataTable = form.DataTables.Add(DataTable.Uid);
            dataTable.Columns.Add(DataTable.Columns.Column, BoFieldsType.ft_Integer);
            dataTable.Columns.Add(DataTable.Columns.Caption, BoFieldsType.ft_AlphaNumeric, 100);
            dataTable.Columns.Add(DataTable.Columns.Width, BoFieldsType.ft_Integer);
            dataTable.Columns.Add(DataTable.Columns.LinkedObject, BoFieldsType.ft_AlphaNumeric, 20);
            dataTable.Columns.Add(DataTable.Columns.RightJustified, BoFieldsType.ft_AlphaNumeric, 1);
            dataTable.Columns.Add(DataTable.Columns.Hide, BoFieldsType.ft_AlphaNumeric, 1);
            dataTable.Columns.Add(DataTable.Columns.Other, BoFieldsType.ft_AlphaNumeric, 254);
            // The rows are filled before the grid is made, so the grid shows them as soon as it
            // binds to the table.
            AddRows(dataTable, entries);

            var grid = form.Grids.Add(Grid.Columns, dataTable, 730, 350, BoMatrixSelect.ms_None);
            grid.Move(5, 5);
            var column = grid.EditTextColumns[DataTable.Columns.Column];
            column.TitleObject.Caption = SboTranslation.Column;
            // The column number is the key each entry is written back under, so it stays
            // read-only.
            column.Editable = false;
            grid.EditTextColumns[DataTable.Columns.Caption].TitleObject.Caption = Translation.Caption;
            grid.EditTextColumns[DataTable.Columns.Width].TitleObject.Caption = SboTranslation.Width;
            var linkedObject = grid.ComboBoxColumns[DataTable.Columns.LinkedObject];
            linkedObject.TitleObject.Caption = SboTranslation.LinkedObject;
            // The empty value lets a row have no linked object; Dictionary.Add throws on a
            // repeated key, so LinkedObjects must keep its names unique.
            var linkedObjects = new Dictionary<string, string> { { string.Empty, string.Empty } };
            foreach (var objectName in LinkedObjects)
            {
                linkedObjects.Add(objectName, objectName);
            }

            linkedObject.SetValidValues(linkedObjects);
            grid.CheckBoxColumns[DataTable.Columns.RightJustified].TitleObject.Caption = SboTranslation.RightJustified;
            grid.CheckBoxColumns[DataTable.Columns.Hide].TitleObject.Caption = SboTranslation.Hide;
            grid.EditTextColumns[DataTable.Columns.Other].TitleObject.Caption = SboTranslation.Other;
            grid.AutoResizeColumns();

            form.Buttons.AddOk(Buttons.Ok);
            form.Buttons.AddCancel();
            form.UnFreeze();
        }

        /// <summary>
        /// The parts of each entry "N[part|part]" of the format, by column N (counted from 1).
        /// </summary>
        private static Dictionary<int, string[]> ReadFormat(string format)
        {
            var entries = new Dictionary<int, string[]>();
            // Example "1[OCRD|CAP:Name];3[RIGHT|WIDTH:80]" gives {1: [OCRD, CAP:Name], 3: [RIGHT,
            // WIDTH:80]}; ";;" leaves no empty entry, and a repeated column keeps its last entry.
            foreach (var entry in format.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var bracket = entry.IndexOf("[", StringComparison.Ordinal);
                // An entry without '[' makes bracket -1 and Substring throws, and a non-number
                // throws FormatException; either stops OpenForm.
                var column = Convert.ToInt32(entry.Substring(0, bracket), CultureInfo.InvariantCulture);
                // The length drops the closing character. For "3[RIGHT|WIDTH:80]" (17 chars,
                // bracket 1) it is Substring(2, 14), which gives "RIGHT|WIDTH:80".
                entries[column] = entry.Substring(bracket + 1, entry.Length - bracket - 2).Split('|');
            }

            return entries;
        }

        /// <summary>
        /// One row per report column, at least 20, and as many as the highest column the format
        /// names, filled from the format's parts.
        /// </summary>
        private static void AddRows(B1DataTable dataTable, Dictionary<int, string[]> entries)
        {
            // DefaultIfEmpty(0) keeps Max from throwing on an empty format. Keys {3, 25} give 25
            // rows, and no keys give 20.
            var rowCount = Math.Max(MinimumRowCount, entries.Keys.DefaultIfEmpty(0).Max());
            dataTable.Rows.Add(rowCount);
            for (var row = 0; row < rowCount; row++)
            {
                var caption = string.Empty;
                var width = 0;
                var linkedObject = string.Empty;
                var rightJustified = false;
                var hide = false;
                var other = new List<string>();
                string[] parts;
                // Rows count from 0 and columns from 1, so row 2 reads the entry of column 3.
                if (entries.TryGetValue(row + 1, out parts))
                {
                    foreach (var part in parts)
                    {
                        // Only matching uses the upper-cased copy; the caption and other parts
                        // keep the user's own case.
                        var upper = part.ToUpperInvariant();
                        if (upper.StartsWith(CaptionPrefix))
                        {
                            caption = part.Substring(CaptionPrefix.Length);
                        }
                        else if (upper.StartsWith(WidthPrefix))
                        {
                            width = Convert.ToInt32(part.Substring(WidthPrefix.Length), CultureInfo.InvariantCulture);
                        }
                        else if (upper == RightKeyword)
                        {
                            rightJustified = true;
                        }
                        else if (upper == HideKeyword)
                        {
                            hide = true;
                        }
                        else if (linkedObject.Length == 0 && LinkedObjects.Contains(upper))
                        {
                            linkedObject = upper;
                        }
                        else
                        {
                            // Unknown parts keep their order and are joined with '|'. UpdateFormat
                            // writes them back as they are, so they survive a round trip.
                            other.Add(part);
                        }
                    }
                }

                dataTable.SetValue(DataTable.Columns.Column, row, row + 1);
                dataTable.SetValue(DataTable.Columns.Caption, row, caption);
                dataTable.SetValue(DataTable.Columns.Width, row, width);
                dataTable.SetValue(DataTable.Columns.LinkedObject, row, linkedObject);
                dataTable.SetValue(DataTable.Columns.RightJustified, row, rightJustified);
                dataTable.SetValue(DataTable.Columns.Hide, row, hide);
                dataTable.SetValue(DataTable.Columns.Other, row, string.Join("|", other));
            }
        }

        /// <summary>
        /// Builds the format from the rows and writes it to the setup form, which goes to update
        /// mode so that the user saves it. If the setup form is closed meanwhile, nothing is
        /// written and the wizard stays open.
        /// </summary>
        private static void UpdateFormat(B1Form eventForm)
        {
            B1Form parentForm;
            if (!B1Form.IsFormOpen(eventForm.UserDatasources[UserDataSource.ParentFormUid].ValueAsString, false, out parentForm))
            {
                return;
            }

            var dataTable = eventForm.DataTables[DataTable.Uid];
            var entries = new List<string>();
            // Parts are written in a fixed order: linked object, RIGHT, HIDE, other, WIDTH,
            // caption. For example, a right-justified row 3 with width 80 and caption "Total"
            // becomes "3[RIGHT|WIDTH:80|CAP:Total]".
            for (var row = 0; row < dataTable.Rows.Count; row++)
            {
                var parts = new List<string>();
                var linkedObject = dataTable.GetValueAsString(DataTable.Columns.LinkedObject, row);
                // A row with no linked object chosen gives an empty string here and adds no part.
                if (linkedObject.Length > 0)
                {
                    parts.Add(linkedObject);
                }

                if (dataTable.GetValueAsBoolean(DataTable.Columns.RightJustified, row))
                {
                    parts.Add(RightKeyword);
                }

                if (dataTable.GetValueAsBoolean(DataTable.Columns.Hide, row))
                {
                    parts.Add(HideKeyword);
                }

                var other = dataTable.GetValueAsString(DataTable.Columns.Other, row);
                if (other.Length > 0)
                {
                    // The other text goes in as one part even if it holds '|'. ReadFormat splits
                    // it again, and AddRows rejoins the pieces into the other column.
                    parts.Add(other);
                }

                var width = dataTable.GetValueAsInteger(DataTable.Columns.Width, row);
                // A width of 0 means no width, so no WIDTH part is written.
                if (width > 0)
                {
                    parts.Add(WidthPrefix + width.ToString(CultureInfo.InvariantCulture));
                }

                // The caption goes last: the golden arrow reads no part after it.
                var caption = dataTable.GetValueAsString(DataTable.Columns.Caption, row);
                if (caption.Length > 0)
                {
                    parts.Add(CaptionPrefix + caption);
                }

                // Rows with nothing set are left out, so the string can skip column numbers: only
                // rows 1 and 3 give "1[…];3[…]".
                if (parts.Count > 0)
                {
                    entries.Add(string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", dataTable.GetValueAsInteger(DataTable.Columns.Column, row), string.Join("|", parts)));
                }
            }

            // With no row set, the field gets an empty string.
            parentForm.DBDatasources["@BOY_41_FUNCTIONS"].SetValue("U_BOY_FOREX", string.Join(";", entries));
            // Only OK mode is switched; a setup form in add or update mode is left in its mode.
            if (parentForm.Mode == BoFormMode.fm_OK_MODE)
            {
                parentForm.SwitchToUpdate();
            }

            // The wizard closes only after the format is written, so OK does nothing visible when
            // the setup form is gone.
            eventForm.Close();
        }
    }
}
