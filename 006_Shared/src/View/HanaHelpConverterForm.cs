/*
 * Runs an SAP Business One form that converts MSSQL text to HANA SQL and can write the result back
 * into a field of the form that opened it. OpenForm gets the form from DesignForm and stores the
 * input text and the parent form, item, column and row in user data sources. If text was passed
 * in, OpenForm converts it at once. Convert swaps patterns found by B1DynamicSyntax for unique
 * dummy values, runs TsqlToHanaConverter on the masked text, and then puts the original patterns
 * back. SendBack later reads the parent location from those same data sources.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Elderix.Utilities;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.LRF;
using Shared.Model;
using DataTable = System.Data.DataTable;

namespace Shared.View
{
    /// <summary>
    /// A form for converting MSSQL statements to Hana SQL.
    /// </summary>
    public class HanaHelpConverterForm : ModuleFormAdapter
    {
        #region Constants and Fields

        /// <summary>
        /// The form type of this form.
        /// </summary>
        public const string FormType = "BOY_SOLVABEX_HANACONVERT";

        /// <summary>
        /// UIDs of the user data sources. The two SQL ones back the text areas and FixCasing backs
        /// the checkbox. The four Parent ones hold the caller's target between OpenForm and
        /// SendBack.
        /// </summary>
        private struct Userdatasource
        {
            public const string MsSql = "BOY_U1";
            public const string HanaSql = "BOY_U2";
            public const string ParentFormUid = "BOY_U3";
            public const string ParentItemUid = "BOY_U4";
            public const string ParentColUid = "BOY_U5";
            public const string ParentRow = "BOY_U6";
            public const string FixCasing = "BOY_U7";
        }

        private struct StaticText
        {
            public const string MsSql = "BOY_S1";
            public const string HanaSql = "BOY_S2";
            public const string Disclaimer = "BOY_S3";
        }

        private struct EditText
        {
            public const string MsSql = "BOY_E1";
            public const string HanaSql = "BOY_E2";
        }

        private struct Checkbox
        {
            public const string FixCasing = "BOY_CK1";
        }

        private struct Button
        {
            public const string Convert = "BOY_B1";
            public const string SendBack = "BOY_B2";
        }

        #endregion  
      
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HanaHelpConverterForm"/> class.
        /// </summary>
        public HanaHelpConverterForm(AddonData addonData)
            : base(addonData)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to handle menu events.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form f)
        {
            base.EventMenu(pVal, f);
            string menuUid = pVal.MenuUID;

            // Acts only on the after-action pass, so one menu click opens one form. The defaults
            // give no parent form, so the send-back button then works as OK and closes the form.
            if (menuUid == "BOY_SOLVABEX_HCONVERT" && !pVal.BeforeAction)
            {
                OpenForm();
            }
        }

        /// <summary>
        /// Method to handle item events.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Item events from every form reach this handler, so events from any other form type
            // are ignored.
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed(Button.Convert))
            {
                Convert(eventForm);
            }
            else if (pVal.IsItemPressed(Button.SendBack))
            {
                SendBack(eventForm);
            }
        }

        /// <summary>
        /// The order of checks matters. An empty result only warns and leaves the form open. With
        /// no parent form, the form just closes. With an open parent, the result is written
        /// according to the parent item's type. If the parent form is no longer open, nothing is
        /// written and this form stays open.
        /// </summary>
        private static void SendBack(B1Form eventForm)
        {
            string textResult = eventForm.UserDatasources[Userdatasource.HanaSql].ValueAsString;
            if (string.IsNullOrEmpty(textResult))
            {
                Notification.StatusbarWarning(Translation.NothingToSelectBack);
                return;
            }

            if (string.IsNullOrEmpty(eventForm.UserDatasources[Userdatasource.ParentFormUid].ValueAsString))
            {
                eventForm.Close();
                return;
            }

            B1Form parent;
            if (B1Form.IsFormOpen(eventForm.UserDatasources[Userdatasource.ParentFormUid].ValueAsString, true, out parent))
            {
                string parentItemUid = eventForm.UserDatasources[Userdatasource.ParentItemUid].ValueAsString;
                string parentColUid = eventForm.UserDatasources[Userdatasource.ParentColUid].ValueAsString;
                // The row comes from ParentRow, which OpenForm sets to -1 when no row is given. It
                // is used only for matrix and grid items.
                int row = eventForm.UserDatasources[Userdatasource.ParentRow].ValueAsInteger;

                var item = parent.Items[parentItemUid];
                switch (item.Type)
                {
                    case BoFormItemTypes.it_MATRIX:
                        var matrix = new B1Matrix(item.InnerItem, parent);
                        matrix.Columns[parentColUid].SetValue(row, textResult);
                        break;
                    case BoFormItemTypes.it_GRID:
                        var grid = new B1Grid(item.InnerItem, parent);
                        // A grid row index can differ from the row of its backing data table, so
                        // the grid row is mapped first and the value is set on the data table at
                        // that index.
                        int datatableRow = grid.GetDataTableRowIndex(row);
                        grid.DataTable.SetValue(parentColUid, datatableRow, textResult);
                        break;
                    default:
                        // Any other item type, such as an edit text, gets the whole result as its
                        // value. The column and row values are ignored in this case.
                        item.ItemValue = textResult;
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the form.
        /// </summary>
        /// <param name="mssql">
        /// The mssql.
        /// </param>
        /// <param name="parentFormUid">
        /// The parent Form Uid.
        /// </param>
        /// <param name="parentItemUid">
        /// The parent Item Uid.
        /// </param>
        /// <param name="parentColUid">
        /// The parent Col Uid.
        /// </param>
        /// <param name="parentRow">
        /// The parent Row.
        /// </param>
        public static void OpenForm(
            string mssql = "",
            string parentFormUid = "",
            string parentItemUid = "",
            string parentColUid = "",
            int parentRow = -1)
        {
            // DesignForm returns either the form loaded from its saved XML or a newly designed
            // one. All setup below happens under Freeze, and the finally block unfreezes it even
            // if a step throws.
            B1Form eventForm = DesignForm();
            try
            {
                eventForm.Freeze();
                eventForm.AddEnviromentInformationToTitle();
                eventForm.UserDatasources[Userdatasource.MsSql].ValueAsString = mssql;

                eventForm.UserDatasources[Userdatasource.ParentColUid].ValueAsString = parentColUid;
                eventForm.UserDatasources[Userdatasource.ParentFormUid].ValueAsString = parentFormUid;
                eventForm.UserDatasources[Userdatasource.ParentItemUid].ValueAsString = parentItemUid;
                eventForm.UserDatasources[Userdatasource.ParentRow].ValueAsInteger = parentRow;
                // The casing checkbox is made visible only on a HANA connection whose database
                // information reports that a connection can be made.
                if (Addon.IsHanaConnection && 
                    DatabaseInformationController.CanConnect(DatabaseInformationController.GetDatabaseInformation()).CanConnect)
                {
                    eventForm.CheckBoxes[Checkbox.FixCasing].Visible = true;
                }

                // With no parent form, SendBack just closes the form, so the button is captioned
                // OK instead of Send Back.
                eventForm.Buttons[Button.SendBack].Caption =
                    string.IsNullOrEmpty(parentFormUid) ? SboTranslation.Ok : Translation.SendBack;

                // Empty text is not converted here, because Convert would only show a "no SQL"
                // warning.
                if (!string.IsNullOrEmpty(mssql))
                {
                    Convert(eventForm);
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        private static void Convert(B1Form eventForm)
        {
            // The wait message is shown before the matching and conversion work starts. Success
            // replaces it, and failure clears it.
            Notification.StatusbarWarning(Translation.ConvertingPleaseWait);

            //We need to store a number statements we substitute out of mssql
            //In order to avoid the conversion engine converting these.
            //One example might be a datatype (i.e. CAST(x as int), CAST(x as datetime))
            int dummyInteger = 100000;
            // The date starts far in the future and is written as yyyyMMdd, so the first candidate
            // is 30000101. Both counters are passed by ref, so each call starts from the last
            // value used.
            var dummyDate = new DateTime(3000, 1, 1);

            string mssql = eventForm.UserDatasources[Userdatasource.MsSql].ValueAsString;
            // Whitespace-only input stops here, and any earlier HANA result is left as it was.
            if (string.IsNullOrWhiteSpace(mssql))
            {
                Notification.StatusbarWarning(SboTranslation.NoSqlProvided);
                return;
            }

            //Find all strings we cannot convert (i.e. CAST(x as int), CAST(x as datetime))
            List<ItemMatch> items = B1DynamicSyntax.GetItemPatternMatches(mssql);
            // Both match lists are taken from the unmodified text, before any substitution below.
            List<DatasourceMatch> datasources = B1DynamicSyntax.GetDatasourceMatches(mssql);

            // Maps each dummy value to the pattern it replaced. Convert uses it to strip quotes
            // before conversion and to restore the patterns afterwards.
            var patternDictionary = new Dictionary<string, string>();
            // Each Replace call swaps every occurrence of a pattern; the matches are distinct, so
            // each pattern is replaced once.
            foreach (ItemMatch itemMatch in items)
            {
                string dummyValue;
                // The dummy type follows the match type. Date creations get a quoted yyyyMMdd
                // literal, CONVERT and CAST get a bare integer, and all other matches get a quoted
                // new Guid. For example, the first CAST match in text that lacks "100000" gets
                // 100000. The next CAST match gets 100001, because 100000 is now in the text.
                switch (itemMatch.ReplaceType)
                {
                    case ReplaceType.SqlCreateDate:
                        dummyValue = GetUniqueDateTimeDummyValue(ref mssql, ref dummyDate);
                        break;
                    case ReplaceType.SqlConvert:
                    case ReplaceType.SqlCast:
                        dummyValue = GetUniqueIntegerDummyValue(ref mssql, ref dummyInteger);
                        break;
                    default:
                        dummyValue = string.Format("'{0}'", Guid.NewGuid());
                        break;
                }

                // Substitute the item strings out of MSSQL with a dummy value
                mssql = mssql.Replace(itemMatch.OriginalPattern, dummyValue);
                patternDictionary.Add(dummyValue, itemMatch.OriginalPattern);
            }

            // Datasource matches go through the same switch, with the same counters and the same
            // dictionary, so their dummies cannot collide with the item dummies.
            foreach (DatasourceMatch datasourceMatch in datasources)
            {
                string dummyValue;
                switch (datasourceMatch.ReplaceType)
                {
                    case ReplaceType.SqlCreateDate:
                        dummyValue = GetUniqueDateTimeDummyValue(ref mssql, ref dummyDate);
                        break;
                    case ReplaceType.SqlConvert:
                    case ReplaceType.SqlCast:
                        dummyValue = GetUniqueIntegerDummyValue(ref mssql, ref dummyInteger);
                        break;
                    default:
                        dummyValue = string.Format("'{0}'", Guid.NewGuid());
                        break;
                }

                // Substitute the item strings out of MSSQL with a dummy value
                mssql = mssql.Replace(datasourceMatch.OriginalPattern, dummyValue);
                patternDictionary.Add(dummyValue, datasourceMatch.OriginalPattern);
            }

            //Allow the dummy values to be interpreted as strings. This way we can substitute the actual values into the conversion result
            // i.e. Unique dummy value 132457, so we surround the value with quotes: "'132457'" and pass this to the conversion engine
            // We should then have output containing the string '132457', which we just have to substitute back to the actual value
            foreach (string key in patternDictionary.Keys.ToList())
            {
                // Example: if the text held 'P' and P became 100000, the text now holds '100000'.
                // It is reduced to 100000, and the stored original becomes 'P', so the quotes come
                // back when the pattern is restored.
                string surroundedKey = string.Format("'{0}'", key);
                if (mssql.Contains(surroundedKey))
                {
                    mssql = mssql.Replace(surroundedKey, key);
                    patternDictionary[key] = string.Format("'{0}'", patternDictionary[key]);
                }
            }

            // Reads the checkbox through its bound one-character data source.
            bool fixCasing = eventForm.UserDatasources[Userdatasource.FixCasing].ValueAsBoolean;

            try
            {
                string result = TsqlToHanaConverter.ConvertTsqlToHana(mssql, fixCasing);

                //Substitute back the actual items
                foreach (KeyValuePair<string, string> pattern in patternDictionary)
                {
                    // Every occurrence of each dummy in the converted text is replaced with its
                    // stored original pattern.
                    result = result.Replace(pattern.Key, pattern.Value);
                }

                eventForm.UserDatasources[Userdatasource.HanaSql].ValueAsString = result;
                Notification.StatusbarSuccess(SboTranslation.ConversionComplete);
            }
            catch (Exception e)
            {
                // On failure the output is cleared, so SendBack cannot return the result of an
                // earlier conversion. The error message is shown in a message box.
                eventForm.UserDatasources[Userdatasource.HanaSql].ValueAsString = string.Empty;
                Notification.MessageBox(
                   "Could not convert the MSSQL (Please note that some SQL can't be auto-converted). " +
                   "Error from conversion was: " + e.Message);

                Notification.StatusbarClear();
            }
        }

        /// <summary>
        /// Counts up until the number's text no longer appears anywhere in the SQL. For example,
        /// starting at 100000 with both 100000 and 100001 present, this returns "100002". This is a
        /// substring check, so a literal such as 1000005 also makes 100000 count as taken.
        /// </summary>
        private static string GetUniqueIntegerDummyValue(ref string mssql, ref int dummyInteger)
        {
            // Find a number it has not already been used in mssql.
            while (mssql.Contains(dummyInteger.ToString(CultureInfo.InvariantCulture)))
            {
                dummyInteger = dummyInteger + 1;
            }

            return dummyInteger.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Works like the integer version, but steps one day at a time. For example, if 30000101 is
        /// present, this returns '30000102' with the quotes included. The SQL text is only
        /// searched, never changed.
        /// </summary>
        private static string GetUniqueDateTimeDummyValue(ref string mssql, ref DateTime dummyDate)
        {
            // Find a date that has not already been used in mssql.
            while (mssql.Contains(dummyDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture)))
            {
                dummyDate = dummyDate.AddDays(1);
            }

            return string.Format("'{0}'", dummyDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Designs the form.
        /// </summary>
        /// <returns>
        /// The form.
        /// </returns>
        private static B1Form DesignForm()
        {
            // The design below is built only when GetFromXml returns null. The form is then
            // written with SaveToXML.
            B1Form eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null)
            {
                eventForm = new B1Form(Translation.MsSqlHanaSqlConverterTool, FormType, BoFormBorderStyle.fbs_Sizable, 740, 500);

                // Add userdatasources
                eventForm.UserDatasources.Add(Userdatasource.HanaSql, BoDataType.dt_LONG_TEXT);
                eventForm.UserDatasources.Add(Userdatasource.MsSql, BoDataType.dt_LONG_TEXT);
                eventForm.UserDatasources.Add(Userdatasource.ParentColUid, BoDataType.dt_SHORT_TEXT, 100);
                eventForm.UserDatasources.Add(Userdatasource.ParentFormUid, BoDataType.dt_SHORT_TEXT, 100);
                eventForm.UserDatasources.Add(Userdatasource.ParentItemUid, BoDataType.dt_SHORT_TEXT, 100);
                eventForm.UserDatasources.Add(Userdatasource.ParentRow, BoDataType.dt_SHORT_NUMBER);
                // FixCasing is a one-character text source, and Convert reads it back as a
                // boolean.
                eventForm.UserDatasources.Add(Userdatasource.FixCasing, BoDataType.dt_SHORT_TEXT, 1);

                // Controls
                B1StaticText sqlText = eventForm.StaticTexts.Add(StaticText.MsSql, Translation.MsSql);
                B1StaticText hanaText = eventForm.StaticTexts.Add(StaticText.HanaSql, Translation.HanaSql);
                B1StaticText disclaimer = eventForm.StaticTexts.Add(StaticText.Disclaimer, Translation.HanaConverterDisclaimer, 700);
                disclaimer.ForeColorEx = Color.Maroon;

                // Both text areas are 700 by 175. SetTabOrder below sets the tab order between the
                // HANA and MSSQL areas.
                B1EditText hanaEdit = eventForm.EditTexts.AddTextArea(EditText.HanaSql, Translation.HanaSql, Userdatasource.HanaSql, 700, 175, true);
                B1EditText sqlEdit = eventForm.EditTexts.AddTextArea(EditText.MsSql, Translation.MsSql, Userdatasource.MsSql, 700, 175, true);

                B1CheckBox fixCasingCheckbox = eventForm.CheckBoxes.Add(Checkbox.FixCasing, SboTranslation.AttemptToFixTheSqlCasing, Userdatasource.FixCasing, 200);

                B1Button convertButton = eventForm.Buttons.Add(Button.Convert, Translation.Convert, 700);
                // The send-back button is added as an OK button. OpenForm sets its caption
                // according to whether a parent form was given.
                eventForm.Buttons.AddOk(Button.SendBack, Translation.SendBack);
                eventForm.Buttons.AddCancel();

                // Layout
                disclaimer.Move(5, 5);

                // The layout is stacked from the top down: disclaimer, MSSQL label, MSSQL area,
                // Convert button, HANA label, HANA area. Each item is placed below the one before
                // it.
                sqlText.PlaceBelow(disclaimer, 5);

                sqlEdit.PlaceBelow(sqlText);

                convertButton.PlaceBelow(sqlEdit, 3);

                hanaText.PlaceBelow(convertButton, 3);

                hanaEdit.PlaceBelow(hanaText);
                eventForm.SetTabOrder(hanaEdit, sqlEdit);

                fixCasingCheckbox.PlaceRightTo("2");
                fixCasingCheckbox.Move(0, 3);

                // Convert is the default button, not the OK-style send-back button.
                eventForm.DefButton = Button.Convert;

                eventForm.AddSupportForHebrewLanguage();

                eventForm.SaveToXML();
            }

            return eventForm;
        }

        #endregion
    }
}
