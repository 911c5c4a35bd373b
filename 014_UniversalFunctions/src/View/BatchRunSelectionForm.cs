/*
 * Lets a user run a file-exporter batch by hand on records they pick. OpenForm runs the batch SQL,
 * copies each result row into the form's data table behind a tick column and keeps the batch code
 * in a user data source. EventItem then routes Run, All and None for this form type. Run reads the
 * first-column values of the ticked rows as keys, looks the batch up again by its stored code,
 * closes the form and hands batch and keys to a Runner on a new thread. The Runner calls the
 * universal function and shows the outcome in BatchRunnerResultForm.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.DI;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.Control;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;

namespace UniversalFunctions.View
{
    /// <summary>
    /// Runs a file-exporter batch by hand: lists what the batch SQL gives, lets the user tick the
    /// records to export (the key is the SQL's first column) and runs the export of those on a
    /// worker thread; the outcome opens in the BatchRunnerResultForm.
    /// </summary>
    public class BatchRunSelectionForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_41_BATCHRSFROM";

        /// <summary>
        /// Creates the handler of the form's events.
        /// </summary>
        public BatchRunSelectionForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Handles Run, All and None.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Base handling runs first for any form; the button ids below are checked only on this
            // form type.
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed(Button.Run))
            {
                Run(eventForm);
            }
            else if (pVal.IsItemPressed(Button.All))
            {
                SelectAll(eventForm, true);
            }
            else if (pVal.IsItemPressed(Button.None))
            {
                SelectAll(eventForm, false);
            }
        }

        /// <summary>
        /// Opens the form with the records the batch SQL gives, none ticked.
        /// </summary>
        public static void OpenForm(UniversalFunctionBatch configuration)
        {
            B1Recordset records;
            try
            {
                // A failing query shows its message and opens no form at all.
                records = B1Recordset.DoQuery(configuration.Sql);
            }
            catch (Exception exception)
            {
                Notification.MessageBox(Translation.ErrorSelectingData + ": " + exception.Message);
                return;
            }

            // DesignForm returns the form from its saved XML when there is one, otherwise builds
            // it with only the tick column; the SQL columns are added on each opening below.
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                // Run needs the batch code after the user has ticked rows, so it is kept on the
                // form rather than in a field of this handler.
                form.UserDatasources[UserdataSource.Batch].ValueAsString = configuration.Code;
                B1DataTable selection = form.DataTables[DataTable.Uid];
                // One text column a SQL column, after the tick column; the titles are the SQL's
                // column names.
                for (int i = 0; i < records.FieldsCount; i++)
                {
                    // For SELECT DocEntry, CardCode the columns are BOY_C0 and BOY_C1; values go
                    // in as text of up to 254 characters, whatever their SQL type.
                    selection.Columns.Add(DataTable.Columns.ColumnPrefix + i, BoFieldsType.ft_AlphaNumeric, 254);
                }

                int row = 0;
                while (!records.EoF)
                {
                    selection.Rows.Add(1);
                    // Each row starts unticked, so Run exports nothing unless the user ticks rows
                    // or presses All.
                    selection.SetValue(DataTable.Columns.Select, row, "N");
                    for (int i = 0; i < records.FieldsCount; i++)
                    {
                        // A null value becomes an empty string through Convert.ToString.
                        selection.SetValue(DataTable.Columns.ColumnPrefix + i, row, Convert.ToString(records[i].Value));
                    }

                    records.MoveNext();
                    row++;
                }

                B1Grid grid = form.Grids[Grid.Records];
                // Shown again so the grid takes the columns added above.
                grid.DataTable = selection;
                // Only the tick column is editable; the SQL columns are read-only and titled with
                // the SQL's column names.
                B1GridColumnCheckBox select = grid.CheckBoxColumns[DataTable.Columns.Select];
                select.TitleObject.Caption = SboTranslation.Include;
                select.Editable = true;
                for (int i = 0; i < records.FieldsCount; i++)
                {
                    B1GridColumn column = grid.Columns[DataTable.Columns.ColumnPrefix + i];
                    column.TitleObject.Caption = records[i].Name;
                    column.Editable = false;
                }

                grid.AutoResizeColumns();
            }
            finally
            {
                // UnFreeze sits in finally so a failure while filling the grid does not leave the
                // form frozen.
                form.UnFreeze();
            }
        }

        /// <summary>
        /// Starts the export of the ticked records and closes the form.
        /// </summary>
        private static void Run(B1Form eventForm)
        {
            B1DataTable selection = eventForm.DataTables[DataTable.Uid];
            var keys = new List<string>();
            for (int row = 0; row < selection.Rows.Count; row++)
            {
                // Only the key column BOY_C0 is read; for example, a ticked row with DocEntry 15
                // in the first column adds the key "15". Duplicate first-column values are passed
                // on as they are.
                if (selection.GetValueAsString(DataTable.Columns.Select, row) == "Y")
                {
                    keys.Add(selection.GetValueAsString(DataTable.Columns.ColumnPrefix + 0, row));
                }
            }

            if (keys.Count == 0)
            {
                // With nothing ticked the form stays open, so the user can tick rows and press Run
                // again.
                Notification.StatusbarError(Translation.NoLinesWasSelected);
                return;
            }

            // The configuration is fetched before Close, because the batch code lives in the
            // form's user data source.
            UniversalFunctionBatch configuration = UniversalFunctionBatchController.GetConfiguration(eventForm.UserDatasources[UserdataSource.Batch].ValueAsString);
            eventForm.Close();
            // The thread gets only the batch and the keys, so it touches no item of the closed
            // form.
            var thread = new Thread(new Runner(configuration, keys).Run);
            thread.Start();
        }

        private static void SelectAll(B1Form eventForm, bool select)
        {
            try
            {
                // Freeze keeps the grid from redrawing row by row while every tick is set to Y or
                // N.
                eventForm.Freeze();
                B1DataTable selection = eventForm.DataTables[DataTable.Uid];
                for (int row = 0; row < selection.Rows.Count; row++)
                {
                    selection.SetValue(DataTable.Columns.Select, row, select ? "Y" : "N");
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        private static B1Form DesignForm()
        {
            // A form type saved before is loaded from its XML; SaveToXML at the end stores the
            // freshly built layout for the next opening.
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }

            form = new B1Form(Translation.UniversalFunctionBatchRunner, FormType, BoFormBorderStyle.fbs_Sizable, 700, 450);
            form.UserDatasources.Add(UserdataSource.Batch, BoDataType.dt_SHORT_TEXT, 50);
            B1DataTable selection = form.DataTables.Add(DataTable.Uid);
            selection.Columns.Add(DataTable.Columns.Select, BoFieldsType.ft_AlphaNumeric, 1);
            B1Grid grid = form.Grids.Add(Grid.Records, selection, 670, 360, BoMatrixSelect.ms_None);
            grid.Move(5, 5);
            form.Buttons.AddOk(Button.Run, SboTranslation.Ok);
            form.Buttons.AddCancel();
            form.Buttons.AddBottomRight(Button.None, SboTranslation.None);
            form.Buttons.Add(Button.All, SboTranslation.All).PlaceLeftTo(Button.None);
            form.AddSupportForHebrewLanguage();
            form.SaveToXML();
            return form;
        }

        /// <summary>
        /// Runs the export of the chosen records on a worker thread and shows one result line a
        /// file-handler entry.
        /// </summary>
        private class Runner
        {
            private readonly UniversalFunctionBatch _configurationToRun;
            private readonly List<string> _keys;

            public Runner(UniversalFunctionBatch configurationToRun, List<string> keys)
            {
                _configurationToRun = configurationToRun;
                _keys = keys;
            }

            public void Run()
            {
                try
                {
                    Notification.StatusbarWarning(Translation.Running);
                    Function function = new Function();
                    // The function runs with the batch's universal function code, its logging flag
                    // and the ticked keys; its FileHandlerResultCollection is what becomes the
                    // result lines.
                    List<Elderix.Utilities.FileHandler.Model.FileHandlerResultEntry> result = function.ActivateFunctionServer(_configurationToRun.UniversalFunction, _configurationToRun.LoggingEnabled, _keys).FileHandlerResultCollection;
                    if (result.Count > 0)
                    {
                        BatchRunnerResultForm.OpenForm(result);
                    }
                    else
                    {
                        // With no entries, the Running message is cleared from the status bar and
                        // no empty result form opens.
                        Notification.StatusbarWarning(string.Empty);
                    }
                }
                catch (Exception e)
                {
                    // Any exception becomes a single failed line with an empty key; the
                    // exception's text, stack trace included, goes into the message.
                    BatchRunnerResultForm.OpenForm(new List<UniversalFunctionGenerationStatus>
                    {
                        new UniversalFunctionGenerationStatus(string.Empty, false, "Error in run: " + e)
                    });
                }
            }
        }

        private struct Button
        {
            public const string Run = "BOY_B1";
            public const string All = "BOY_B2";
            public const string None = "BOY_B3";
        }

        private struct DataTable
        {
            public const string Uid = "BOY_DT1";

            public struct Columns
            {
                public const string Select = "BOY_SEL";

                /// <summary>
                /// Followed by the index of the SQL column.
                /// </summary>
                public const string ColumnPrefix = "BOY_C";
            }
        }

        private struct Grid
        {
            public const string Records = "BOY_G1";
        }

        private struct UserdataSource
        {
            public const string Batch = "BOY_U1";
        }
    }
}
