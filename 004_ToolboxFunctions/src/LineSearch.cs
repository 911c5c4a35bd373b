/*
 * Adds a line search (label, text field and button) to a set of forms while the documents
 * line-search setting is on, and moves the focus to the first matching matrix row when the button
 * is pressed or Enter is typed in the field. HandleItemEvent routes each event by form type to a
 * per-form handler. Each handler builds the controls when the form loads, turns Enter in the field
 * into a button click, and runs that form's search when the button is pressed. Most searches walk
 * the matrix cell by cell and wrap around from the selected row; the documents search instead
 * scans the matrix serialized as XML. SetupEventFilter has to register the same form types and
 * event types, and the nested structs hold control UIDs that every form shares, so each handler
 * finds its controls under the same names.
 */
using System;

using System.Xml;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic.FormInfo;
using SBO.Enviroment;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SBO.UI.FormItems.Xml;
using SAPbouiCOM;
using Toolbox.LRF;
using Toolbox.Model;
using BoDataType = SAPbouiCOM.BoDataType;
using BoEventTypes = SAPbouiCOM.BoEventTypes;
using BoOrderType = SAPbouiCOM.BoOrderType;

namespace Toolbox.Functions
{
    /// <summary>
    /// Contains methods to search for lines in a document
    /// </summary>
    public class LineSearch : IFunction, IFunctionItemEvent
    {
        /// <summary>
        /// Handles item event.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        /// <param name="addonData">The addon data.</param>
        /// <param name="config">The config.</param>
        public void HandleItemEvent(B1ItemEvent pVal, B1Form eventForm, AddonData addonData, Config config)
        {
            // The setting is checked here on every event as well as in SetupEventFilter, so while
            // it is off no controls are built and no search runs, whatever events arrive.
            if (config.Documents.UseLineSearch)
            {
                // Form types without a case fall through with no action. Every form type in a
                // group must contain the item and matrix UIDs that its handler reads, because
                // those UIDs are fixed strings inside each handler.
                switch (pVal.FormTypeEx)
                {
                    // All of these form types go to the documents handler, which expects combo box
                    // "3", matrices "38" and "39", and item "138" on the form.
                    case "149":
                    case "60091":
                    case "65300":
                    case "65308":
                    case "140":
                    case "139":
                    case "180":
                    case "179":
                    case "133":
                    case "60090":
                    case "60092":
                    case "65309":
                    case "65301":
                    case "141":
                    case "540000988":
                    case "142":
                    case "181":
                    case "182":
                    case "143":
                        HandleDocuments(pVal, eventForm);
                        break;

                    // The pick-list handler expects matrix "11", item "17" to place the controls
                    // under, and edit text "6" to take the focus back.
                    case "85":
                        HandlePickList(pVal, eventForm);
                        break;

                    // Both form types share one layout here: matrix "13", with items "21" and "22"
                    // as placement anchors.
                    case "720":
                    case "721":
                        HandleGoodsReceiptIssue(pVal, eventForm);
                        break;

                    // These forms are expected to hold matrix "23", and either item "37" or item
                    // "1470000099" depending on the client version.
                    case "940":
                    case "1250000940":
                        HandleInventoryTransfer(pVal, eventForm);
                        break;

                    // The handler relies on matrix "1470000021" and on item "1470000019" as its
                    // anchor.
                    case "1474000001":
                        HandleInventoryCounting(pVal, eventForm);
                        break;

                    // The handler relies on matrix "1470000022" and on item "1470000012" as its
                    // anchor.
                    case "1474000006":
                        HandleInventoryPosting(pVal, eventForm);
                        break;
                }
            }
        }

        #region InventoryPosting

        /// <summary>
        /// Handles the inventory posting.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        private static void HandleInventoryPosting(B1ItemEvent pVal, B1Form eventForm)
        {
            // The search controls are built while the form loads, before the user can type or
            // click, so the two branches below can assume the field and the button already exist.
            if (pVal.IsFormLoading())
            {
                DesignLineSearchOnInventoryPosting(eventForm);
            }

            // Char 13 is the Enter key. In the before-action phase, the key press on the search
            // field becomes a click on the search button, so the search runs through the same path
            // as a mouse click.
            if (pVal.BeforeAction && pVal.ItemUID == EditText.Search && pVal.EventType == BoEventTypes.et_KEY_DOWN && pVal.CharPressed == 13)
            {
                eventForm.Buttons[Button.Search].Click();
                // Clearing BubbleEvent cancels the form's own handling of this Enter key press, so
                // only the search reacts to it.
                pVal.BubbleEvent = false;
            }

            // This check is reached both by a real mouse click and by the Click() issued for Enter
            // above.
            if (pVal.IsItemPressed(Button.Search))
            {
                DoInventoryPostingSearch(eventForm);
            }
        }

        /// <summary>
        /// Does the inventory posting search.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DoInventoryPostingSearch(B1Form eventForm)
        {
            // The search text is lowercased with invariant rules, and the row values below are
            // lowercased the same way, so the ordinal substring test ignores letter case.
            string whatToSearch = eventForm.EditTexts[EditText.Search].ValueAsString.ToLowerInvariant();

            // Empty input skips the scan and shows a warning. It also ensures the search text is
            // non-empty, since an empty string is found at position 0 of every value and would
            // match the first row tested.
            if (whatToSearch != string.Empty)
            {
                var lineFound = false;

                // Rows are numbered from 1. With no selection the scan starts at row 1; with a
                // selected row it starts on the row just after it.
                var index = 1;
                B1Matrix matrix = eventForm.Matrixes["1470000022"];
                // Searching in row order from 0 returns the number of the first selected row, or
                // -1 when no row is selected.
                int nextSelectedRow = matrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                if (nextSelectedRow != -1)
                {
                    index = nextSelectedRow + 1;
                }

                // When the selected row is the last one, the start wraps to row 1. The scan then
                // covers rows 1 to RowCount-1 and stops on reaching the selected row.
                if (nextSelectedRow == matrix.RowCount)
                {
                    index = 1;
                }

                // Column "1470000000" only receives the focus. Matching uses the key column
                // "1470000001" and the code column "1470000003".
                B1Column col = matrix.Columns["1470000000"];
                B1Column keyCol = matrix.Columns["1470000001"];
                B1Column codeCol = matrix.Columns["1470000003"];

                // The loop ends on a match, after the last row, or when the wrapped index comes
                // back to the selected row, so the selected row itself is never tested. Example:
                // with RowCount 5 and row 3 selected, rows 4, 5, 1 and 2 are tested in that order,
                // and index 3 ends the loop. With no selection (-1), rows 1 to 5 are tested and
                // index 6 ends it. An empty matrix with no selection is not scanned at all.
                while (!lineFound && (index <= matrix.RowCount && index != nextSelectedRow))
                {
                    // Progress goes to the status bar for every row tested, as "index/RowCount".
                    Notification.StatusbarWarning(Translation.SearchingLine + " " + index + "/" + matrix.RowCount);

                    var keyValue = string.Empty;
                    // A hidden column contributes an empty string, which cannot contain the
                    // non-empty search text, so only visible columns can produce a match.
                    if (keyCol.Visible)
                    {
                        keyValue = keyCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    var codeValue = string.Empty;
                    if (codeCol.Visible)
                    {
                        codeValue = codeCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    // A row matches when the search text occurs anywhere inside the key value or
                    // the code value, not only at its start.
                    if (keyValue.IndexOf(whatToSearch, StringComparison.Ordinal) != -1 || codeValue.IndexOf(whatToSearch, StringComparison.Ordinal) != -1)
                    {
                        lineFound = true;

                        // Existing selections are cleared first, and then the matching row's cell
                        // in the focus column receives the focus.
                        matrix.ClearSelections();
                        col.Focus(index);
                    }

                    // The index wraps to row 1 only when a row was selected and the scan reaches
                    // the last row from beyond the selection. Without a selection the index simply
                    // passes RowCount and the loop ends. The step also runs after a match, which
                    // is why the index is corrected below.
                    if (nextSelectedRow != -1 && index == matrix.RowCount && index > nextSelectedRow)
                    {
                        index = 1;
                    }
                    else
                    {
                        index++;
                    }
                }

                if (lineFound)
                {
                    // This undoes the step taken after the match. A match on the last row had
                    // reset the index to 1, so this gives 0, which is mapped back to RowCount.
                    // Example: with RowCount 5 and a hit on row 5, the index goes 1, then 0, and
                    // row 5 is reported.
                    index--;

                    int lineToShow = index;
                    if (lineToShow == 0)
                    {
                        lineToShow = matrix.RowCount;
                    }

                    Notification.StatusbarSuccess(string.Format("{0}: {1}", Translation.LineFoundOnPosition, lineToShow));
                }
                else
                {
                    // NoLineContainingFound is used as a format string, and its placeholder
                    // receives the lowercased search text.
                    Notification.StatusbarWarning(string.Format(Translation.NoLineContainingFound, whatToSearch));
                }
            }
            else
            {
                // This is shown when the button is pressed, or Enter is typed, with an empty
                // search field.
                Notification.StatusbarWarning(Translation.NothingWasEnteredInTheSearchField);
            }
        }

        /// <summary>
        /// Designs the line search on inventory posting.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DesignLineSearchOnInventoryPosting(B1Form eventForm)
        {
            // These base sizes are meant for a client font size of 10.
            var lblSearchWidht = 162;
            var lblSearchHeight = 14;
            var txtSearchWidth = 88;
            var txtSearchHeight = 14;
            var btnSearchWidth = 50;
            var btnSearchHeight = 14;

            double configurationFontSize = ClientConfiguration.CurrentConfiguration.FontSize;
            // Any other font size scales every size by fontSize/10 and rounds it with
            // Convert.ToInt32. Example: font size 12 gives a factor of 1.2, so the label width 162
            // becomes 194.4, then 194, and the height 14 becomes 16.8, then 17.
            if (10 != configurationFontSize)
            {
                double relative = Convert.ToDouble(configurationFontSize) / Convert.ToDouble(10);
                lblSearchWidht = Convert.ToInt32((relative * lblSearchWidht));
                lblSearchHeight = Convert.ToInt32((relative * lblSearchHeight));
                txtSearchWidth = Convert.ToInt32((relative * txtSearchWidth));
                txtSearchHeight = Convert.ToInt32((relative * txtSearchHeight));
                btnSearchWidth = Convert.ToInt32((relative * btnSearchWidth));
                btnSearchHeight = Convert.ToInt32((relative * btnSearchHeight));
            }

            // The field is bound to a form user datasource of short text with length 100, not to a
            // database table, so its value belongs to the form alone.
            var searchDs = new XmlUserDatasource(Userdatasource.Search, BoDataType.dt_SHORT_TEXT, 100);
            // Tab order 9999 puts the field last in tab order. With AffectsFormMode false, typing
            // a search term does not switch the form into update mode.
            var searchTxt = new XmlEditText(EditText.Search) { Description = Translation.SearchField, DataBindTable = string.Empty, DatabindAlias = Userdatasource.Search, Width = txtSearchWidth, Height = txtSearchHeight, TabOrder = 9999, AffectsFormMode = false };
            // LinkTo ties the label to the search field.
            var searchLabel = new XmlStaticText(StaticText.Search, Translation.SearchLine) { Width = lblSearchWidht, Height = lblSearchHeight, LinkTo = EditText.Search };
            var searchBtn = new XmlButton(Button.Search, SboTranslation.Search) { Width = btnSearchWidth, Height = btnSearchHeight };

            // The generator collects the datasource and the three items. It is applied only at the
            // end, after every size and position has been set on the objects it already holds.
            var generator = new XmlGuiGenerator();

            generator.AddUserDatasource(searchDs);
            generator.AddItem(searchTxt);
            generator.AddItem(searchLabel);
            generator.AddItem(searchBtn);

            // For Hebrew, the row is mirrored: the field and the button go to the left of the
            // label instead of to its right.
            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
            {
                // The label goes 5 units below item "1470000012". The field follows the label, and
                // the button follows the field with a 2-unit gap.
                searchLabel.PlaceBelow(eventForm, "1470000012", 5);
                searchTxt.PlaceRightTo(searchLabel);
                searchBtn.PlaceRightTo(searchTxt, 2);
            }
            else
            {
                searchLabel.PlaceBelow(eventForm, "1470000012", 5);
                searchTxt.PlaceLeftTo(searchLabel);
                searchBtn.PlaceLeftTo(searchTxt, 2);
            }

            // The vertical position from PlaceBelow is then overridden: all three controls are set
            // 45 units above the top of matrix "1470000022", so they share one line above the
            // matrix.
            int currentTop = eventForm.Matrixes["1470000022"].Top;
            searchLabel.Top = currentTop - 45;
            searchTxt.Top = currentTop - 45;
            searchBtn.Top = currentTop - 45;

            // Apply takes the form's UniqueID, which names this particular open form instance.
            generator.Apply(eventForm.UniqueID);
        }
        #endregion

        #region InventoryCounting

        /// <summary>
        /// Handles the inventory counting.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        private static void HandleInventoryCounting(B1ItemEvent pVal, B1Form eventForm)
        {
            // The flow is the same as in the posting handler: build on load, turn Enter into a
            // button click, and search when the button is pressed.
            if (pVal.IsFormLoading())
            {
                DesignLineSearchOnInventoryCounting(eventForm);
            }

            if (pVal.BeforeAction && pVal.ItemUID == EditText.Search && pVal.EventType == BoEventTypes.et_KEY_DOWN && pVal.CharPressed == 13)
            {
                eventForm.Buttons[Button.Search].Click();
                pVal.BubbleEvent = false;
            }

            if (pVal.IsItemPressed(Button.Search))
            {
                DoInventoryCountingSearch(eventForm);
            }
        }

        /// <summary>
        /// Does the inventory counting search.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DoInventoryCountingSearch(B1Form eventForm)
        {
            // This runs the same wrap-around scan as the posting search, on matrix "1470000021",
            // with the same focus, key and code column UIDs.
            string whatToSearch = eventForm.EditTexts[EditText.Search].ValueAsString.ToLowerInvariant();

            if (whatToSearch != string.Empty)
            {
                var lineFound = false;

                var index = 1;
                B1Matrix matrix = eventForm.Matrixes["1470000021"];
                int nextSelectedRow = matrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                if (nextSelectedRow != -1)
                {
                    index = nextSelectedRow + 1;
                }

                // Example: with RowCount 4 and row 4 selected, the start becomes 1. Rows 1, 2 and
                // 3 are tested, and index 4 equals the selection, so the loop stops.
                if (nextSelectedRow == matrix.RowCount)
                {
                    index = 1;
                }

                B1Column col = matrix.Columns["1470000000"];
                B1Column keyCol = matrix.Columns["1470000001"];
                B1Column codeCol = matrix.Columns["1470000003"];

                // The loop runs until a match, until the index passes RowCount, or until it
                // returns to the selected row.
                while (!lineFound && (index <= matrix.RowCount && index != nextSelectedRow))
                {
                    Notification.StatusbarWarning(Translation.SearchingLine + " " + index + "/" + matrix.RowCount);

                    var keyValue = string.Empty;
                    if (keyCol.Visible)
                    {
                        keyValue = keyCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    var codeValue = string.Empty;
                    if (codeCol.Visible)
                    {
                        codeValue = codeCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    if (keyValue.IndexOf(whatToSearch, StringComparison.Ordinal) != -1 || codeValue.IndexOf(whatToSearch, StringComparison.Ordinal) != -1)
                    {
                        lineFound = true;

                        matrix.ClearSelections();
                        col.Focus(index);
                    }

                    // Wrapping to row 1 needs a selected row that lies before the current last
                    // row. Otherwise the index just increases.
                    if (nextSelectedRow != -1 && index == matrix.RowCount && index > nextSelectedRow)
                    {
                        index = 1;
                    }
                    else
                    {
                        index++;
                    }
                }

                if (lineFound)
                {
                    // The step after the match is undone here. A result of 0 means the hit was on
                    // the last row, which then had reset the index to 1.
                    index--;

                    int lineToShow = index;
                    if (lineToShow == 0)
                    {
                        lineToShow = matrix.RowCount;
                    }

                    Notification.StatusbarSuccess(string.Format("{0}: {1}", Translation.LineFoundOnPosition, lineToShow));
                }
                else
                {
                    Notification.StatusbarWarning(string.Format(Translation.NoLineContainingFound, whatToSearch));
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NothingWasEnteredInTheSearchField);
            }
        }

        /// <summary>
        /// Designs the line search on inventory counting.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DesignLineSearchOnInventoryCounting(B1Form eventForm)
        {
            // Base sizes and font scaling are the same as in the posting design.
            var lblSearchWidht = 162;
            var lblSearchHeight = 14;
            var txtSearchWidth = 88;
            var txtSearchHeight = 14;
            var btnSearchWidth = 50;
            var btnSearchHeight = 14;

            double configurationFontSize = ClientConfiguration.CurrentConfiguration.FontSize;
            if (10 != configurationFontSize)
            {
                double relative = Convert.ToDouble(configurationFontSize) / Convert.ToDouble(10);
                lblSearchWidht = Convert.ToInt32((relative * lblSearchWidht));
                lblSearchHeight = Convert.ToInt32((relative * lblSearchHeight));
                txtSearchWidth = Convert.ToInt32((relative * txtSearchWidth));
                txtSearchHeight = Convert.ToInt32((relative * txtSearchHeight));
                btnSearchWidth = Convert.ToInt32((relative * btnSearchWidth));
                btnSearchHeight = Convert.ToInt32((relative * btnSearchHeight));
            }

            var searchDs = new XmlUserDatasource(Userdatasource.Search, BoDataType.dt_SHORT_TEXT, 100);
            var searchTxt = new XmlEditText(EditText.Search) { Description = Translation.SearchField, DataBindTable = string.Empty, DatabindAlias = Userdatasource.Search, Width = txtSearchWidth, Height = txtSearchHeight, TabOrder = 9999, AffectsFormMode = false };
            var searchLabel = new XmlStaticText(StaticText.Search, Translation.SearchLine) { Width = lblSearchWidht, Height = lblSearchHeight, LinkTo = EditText.Search };
            var searchBtn = new XmlButton(Button.Search, SboTranslation.Search) { Width = btnSearchWidth, Height = btnSearchHeight };

            var generator = new XmlGuiGenerator();

            generator.AddUserDatasource(searchDs);
            generator.AddItem(searchTxt);
            generator.AddItem(searchLabel);
            generator.AddItem(searchBtn);

            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
            {
                // The label is anchored 5 units below item "1470000019".
                searchLabel.PlaceBelow(eventForm, "1470000019", 5);
                searchTxt.PlaceRightTo(searchLabel);
                searchBtn.PlaceRightTo(searchTxt, 2);
            }
            else
            {
                searchLabel.PlaceBelow(eventForm, "1470000019", 5);
                searchTxt.PlaceLeftTo(searchLabel);
                searchBtn.PlaceLeftTo(searchTxt, 2);
            }

            // Here the controls are set 50 units above the top of matrix "1470000021", not 45.
            int currentTop = eventForm.Matrixes["1470000021"].Top;
            searchLabel.Top = currentTop - 50;
            searchTxt.Top = currentTop - 50;
            searchBtn.Top = currentTop - 50;

            generator.Apply(eventForm.UniqueID);
        }
        #endregion

        #region InventoryTransfer

        /// <summary>
        /// Handles the inventory transfer.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        /// <param name="pVal">The p val.</param>
        private static void HandleInventoryTransfer(B1ItemEvent pVal, B1Form eventForm)
        {
            // The same three steps run as in the other handlers, for both transfer form types.
            if (pVal.IsFormLoading())
            {
                DesignLineSearchOnInventoryTransfer(eventForm);
            }

            if (pVal.BeforeAction && pVal.ItemUID == EditText.Search && pVal.EventType == BoEventTypes.et_KEY_DOWN && pVal.CharPressed == 13)
            {
                eventForm.Buttons[Button.Search].Click();
                pVal.BubbleEvent = false;
            }

            if (pVal.IsItemPressed(Button.Search))
            {
                DoInventoryTransferSearch(eventForm);
            }
        }

        /// <summary>
        /// Does the inventory transfer search.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DoInventoryTransferSearch(B1Form eventForm)
        {
            // This runs the same wrap-around scan on matrix "23", with focus column "0", key
            // column "1" and code column "2".
            string whatToSearch = eventForm.EditTexts[EditText.Search].ValueAsString.ToLowerInvariant();

            if (whatToSearch != string.Empty)
            {
                var lineFound = false;

                var index = 1;
                B1Matrix matrix = eventForm.Matrixes["23"];
                int nextSelectedRow = matrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                if (nextSelectedRow != -1)
                {
                    index = nextSelectedRow + 1;
                }

                if (nextSelectedRow == matrix.RowCount)
                {
                    index = 1;
                }

                B1Column col = matrix.Columns["0"];
                B1Column keyCol = matrix.Columns["1"];
                B1Column codeCol = matrix.Columns["2"];

                // Example: with RowCount 3 and row 1 selected, rows 2 and 3 are tested. The index
                // then wraps to 1, which equals the selection, so row 1 is not tested.
                while (!lineFound && (index <= matrix.RowCount && index != nextSelectedRow))
                {
                    Notification.StatusbarWarning(Translation.SearchingLine + " " + index + "/" + matrix.RowCount);

                    var keyValue = string.Empty;
                    if (keyCol.Visible)
                    {
                        keyValue = keyCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    var codeValue = string.Empty;
                    if (codeCol.Visible)
                    {
                        codeValue = codeCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    if (keyValue.IndexOf(whatToSearch, StringComparison.Ordinal) != -1 || codeValue.IndexOf(whatToSearch, StringComparison.Ordinal) != -1)
                    {
                        lineFound = true;

                        matrix.ClearSelections();
                        col.Focus(index);
                    }

                    // Resetting to 1 after the last row is what lets the rows before the selection
                    // be reached.
                    if (nextSelectedRow != -1 && index == matrix.RowCount && index > nextSelectedRow)
                    {
                        index = 1;
                    }
                    else
                    {
                        index++;
                    }
                }

                if (lineFound)
                {
                    // When the hit was on the last row, the index is 0 after this step, and the
                    // line is reported as RowCount.
                    index--;

                    int lineToShow = index;
                    if (lineToShow == 0)
                    {
                        lineToShow = matrix.RowCount;
                    }

                    Notification.StatusbarSuccess(string.Format("{0}: {1}", Translation.LineFoundOnPosition, lineToShow));
                }
                else
                {
                    Notification.StatusbarWarning(string.Format(Translation.NoLineContainingFound, whatToSearch));
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NothingWasEnteredInTheSearchField);
            }
        }

        /// <summary>
        /// Designs the line search on inventory transfer.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DesignLineSearchOnInventoryTransfer(B1Form eventForm)
        {
            // These base sizes are smaller than on the posting and counting forms, and they are
            // scaled with the same font rule.
            var lblSearchWidht = 113;
            var lblSearchHeight = 14;
            var txtSearchWidth = 85;
            var txtSearchHeight = 14;
            var btnSearchWidth = 41;
            var btnSearchHeight = 14;

            double configurationFontSize = ClientConfiguration.CurrentConfiguration.FontSize;
            if (10 != configurationFontSize)
            {
                double relative = Convert.ToDouble(configurationFontSize) / Convert.ToDouble(10);
                lblSearchWidht = Convert.ToInt32((relative * lblSearchWidht));
                lblSearchHeight = Convert.ToInt32((relative * lblSearchHeight));
                txtSearchWidth = Convert.ToInt32((relative * txtSearchWidth));
                txtSearchHeight = Convert.ToInt32((relative * txtSearchHeight));
                btnSearchWidth = Convert.ToInt32((relative * btnSearchWidth));
                btnSearchHeight = Convert.ToInt32((relative * btnSearchHeight));
            }

            var searchDs = new XmlUserDatasource(Userdatasource.Search, BoDataType.dt_SHORT_TEXT, 100);
            var searchTxt = new XmlEditText(EditText.Search) { Description = Translation.SearchField, DataBindTable = string.Empty, DatabindAlias = Userdatasource.Search, Width = txtSearchWidth, Height = txtSearchHeight, TabOrder = 9999, AffectsFormMode = false };
            var searchLabel = new XmlStaticText(StaticText.Search, Translation.SearchLine) { Width = lblSearchWidht, Height = lblSearchHeight, LinkTo = EditText.Search };
            var searchBtn = new XmlButton(Button.Search, SboTranslation.Search) { Width = btnSearchWidth, Height = btnSearchHeight };

            var generator = new XmlGuiGenerator();

            generator.AddUserDatasource(searchDs);
            generator.AddItem(searchTxt);
            generator.AddItem(searchLabel);
            generator.AddItem(searchBtn);

            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
            {
                // The anchor depends on the client version: item "37" when SboVersion.Raw is
                // greater than 910000, and item "1470000099" otherwise. No Top override follows,
                // so the vertical position comes from PlaceBelow alone.
                searchLabel.PlaceBelow(eventForm, SboVersion.Raw > 910000 ? "37" : "1470000099", 5);
                searchTxt.PlaceRightTo(searchLabel);
                searchBtn.PlaceRightTo(searchTxt, 2);
            }
            else
            {
                searchLabel.PlaceBelow(eventForm, SboVersion.Raw > 910000 ? "37" : "1470000099", 5);
                searchTxt.PlaceLeftTo(searchLabel);
                searchBtn.PlaceLeftTo(searchTxt, 2);
            }

            // Apply creates the datasource and the controls on the open transfer form.
            generator.Apply(eventForm.UniqueID);
        }
        #endregion

        #region GoodsReceiptIssue

        /// <summary>
        /// Handles the goods receipt issue.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        private static void HandleGoodsReceiptIssue(B1ItemEvent pVal, B1Form eventForm)
        {
            // The same load, Enter and click handling as the other forms is used for both goods
            // receipt/issue form types.
            if (pVal.IsFormLoading())
            {
                DesignLineSearchOnGoodsReceiptIssue(eventForm);
            }

            if (pVal.BeforeAction && pVal.ItemUID == EditText.Search && pVal.EventType == BoEventTypes.et_KEY_DOWN && pVal.CharPressed == 13)
            {
                eventForm.Buttons[Button.Search].Click();
                pVal.BubbleEvent = false;
            }

            if (pVal.IsItemPressed(Button.Search))
            {
                DoGoodsReceiptIssueSearch(eventForm);
            }
        }

        /// <summary>
        /// Does the goods receipt issue search.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DoGoodsReceiptIssueSearch(B1Form eventForm)
        {
            // This runs the same wrap-around scan on matrix "13", with focus column "0", key
            // column "1" and code column "2".
            string whatToSearch = eventForm.EditTexts[EditText.Search].ValueAsString.ToLowerInvariant();

            if (whatToSearch != string.Empty)
            {
                var lineFound = false;

                var index = 1;
                B1Matrix matrix = eventForm.Matrixes["13"];
                int nextSelectedRow = matrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                if (nextSelectedRow != -1)
                {
                    index = nextSelectedRow + 1;
                }

                if (nextSelectedRow == matrix.RowCount)
                {
                    index = 1;
                }

                B1Column col = matrix.Columns["0"];
                B1Column keyCol = matrix.Columns["1"];
                B1Column codeCol = matrix.Columns["2"];

                // Example: with no selection and a match on row 1, the flag is set on the first
                // pass, the index steps to 2, and the correction after the loop gives row 1.
                while (!lineFound && (index <= matrix.RowCount && index != nextSelectedRow))
                {
                    Notification.StatusbarWarning(Translation.SearchingLine + " " + index + "/" + matrix.RowCount);

                    var keyValue = string.Empty;
                    if (keyCol.Visible)
                    {
                        keyValue = keyCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    var codeValue = string.Empty;
                    if (codeCol.Visible)
                    {
                        codeValue = codeCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    if (keyValue.IndexOf(whatToSearch, StringComparison.Ordinal) != -1 || codeValue.IndexOf(whatToSearch, StringComparison.Ordinal) != -1)
                    {
                        lineFound = true;

                        matrix.ClearSelections();
                        col.Focus(index);
                    }

                    // The increment after a match is always undone by the correction below.
                    if (nextSelectedRow != -1 && index == matrix.RowCount && index > nextSelectedRow)
                    {
                        index = 1;
                    }
                    else
                    {
                        index++;
                    }
                }

                if (lineFound)
                {
                    // This turns the post-match index back into the matched row number.
                    index--;

                    int lineToShow = index;
                    if (lineToShow == 0)
                    {
                        lineToShow = matrix.RowCount;
                    }

                    Notification.StatusbarSuccess(string.Format("{0}: {1}", Translation.LineFoundOnPosition, lineToShow));
                }
                else
                {
                    Notification.StatusbarWarning(string.Format(Translation.NoLineContainingFound, whatToSearch));
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NothingWasEnteredInTheSearchField);
            }
        }

        /// <summary>
        /// Designs the line search on goods receipt issue.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DesignLineSearchOnGoodsReceiptIssue(B1Form eventForm)
        {
            // These base sizes are scaled by fontSize/10 for other client font sizes.
            var lblSearchWidht = 60;
            var lblSearchHeight = 14;
            var txtSearchWidth = 75;
            var txtSearchHeight = 14;
            var btnSearchWidth = 58;
            var btnSearchHeight = 14;

            double configurationFontSize = ClientConfiguration.CurrentConfiguration.FontSize;
            if (10 != configurationFontSize)
            {
                double relative = Convert.ToDouble(configurationFontSize) / Convert.ToDouble(10);
                lblSearchWidht = Convert.ToInt32((relative * lblSearchWidht));
                lblSearchHeight = Convert.ToInt32((relative * lblSearchHeight));
                txtSearchWidth = Convert.ToInt32((relative * txtSearchWidth));
                txtSearchHeight = Convert.ToInt32((relative * txtSearchHeight));
                btnSearchWidth = Convert.ToInt32((relative * btnSearchWidth));
                btnSearchHeight = Convert.ToInt32((relative * btnSearchHeight));
            }

            var searchDs = new XmlUserDatasource(Userdatasource.Search, BoDataType.dt_SHORT_TEXT, 100);
            var searchTxt = new XmlEditText(EditText.Search) { Description = Translation.SearchField, DataBindTable = string.Empty, DatabindAlias = Userdatasource.Search, Width = txtSearchWidth, Height = txtSearchHeight, TabOrder = 9999, AffectsFormMode = false };
            var searchLabel = new XmlStaticText(StaticText.Search, Translation.SearchLine) { Width = lblSearchWidht, Height = lblSearchHeight, LinkTo = EditText.Search };
            var searchBtn = new XmlButton(Button.Search, SboTranslation.Search) { Width = btnSearchWidth, Height = btnSearchHeight };

            var generator = new XmlGuiGenerator();

            generator.AddUserDatasource(searchDs);
            generator.AddItem(searchTxt);
            generator.AddItem(searchLabel);
            generator.AddItem(searchBtn);

            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
            {
                // For left-to-right languages, the label is anchored 5 units below item "22", with
                // the field and the button to its right.
                searchLabel.PlaceBelow(eventForm, "22", 5);
                searchTxt.PlaceRightTo(searchLabel);
                searchBtn.PlaceRightTo(searchTxt, 2);
            }
            else
            {
                // The Hebrew layout is built from the other end: the button is anchored below item
                // "21", the field goes to its right, and the label to the right of the field. Read
                // right to left, this gives label, field, button.
                searchBtn.PlaceBelow(eventForm, "21", 5);
                searchTxt.PlaceRightTo(searchBtn);
                searchLabel.PlaceRightTo(searchTxt);
            }

            // Both layouts are then moved to 18 units above the top of matrix "13".
            int currentTop = eventForm.Matrixes["13"].Top;
            searchLabel.Top = currentTop - 18;
            searchTxt.Top = currentTop - 18;
            searchBtn.Top = currentTop - 18;

            generator.Apply(eventForm.UniqueID);
        }
#endregion

        #region PickList

        /// <summary>
        /// Handles the pick list.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        private static void HandlePickList(B1ItemEvent pVal, B1Form eventForm)
        {
            // Pick-list controls are built on load like on the other forms, but directly through
            // the form rather than through the XML generator.
            if (pVal.IsFormLoading())
            {
                DesignLineSearchOnPickList(eventForm);
            }

            if (pVal.BeforeAction && pVal.ItemUID == EditText.Search && pVal.EventType == BoEventTypes.et_KEY_DOWN && pVal.CharPressed == 13)
            {
                eventForm.Buttons[Button.Search].Click();
                pVal.BubbleEvent = false;
            }

            if (pVal.IsItemPressed(Button.Search))
            {
                DoPickListSearch(eventForm);
            }
        }

        /// <summary>
        /// Designs the line search on pick list.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DesignLineSearchOnPickList(B1Form eventForm)
        {
            // The gap to item "17" is also a base value for font size 10, and it is scaled
            // together with the sizes.
            var lblSearchWidht = 90;
            var lblSearchHeight = 14;
            var txtSearchWidth = 170;
            var txtSearchHeight = 14;
            var btnSearchWidth = 50;
            var btnSearchHeight = 14;
            var gapToMatrix = 40;

            double configurationFontSize = ClientConfiguration.CurrentConfiguration.FontSize;
            if (10 != configurationFontSize)
            {
                double relative = Convert.ToDouble(configurationFontSize) / Convert.ToDouble(10);
                lblSearchWidht = Convert.ToInt32((relative * lblSearchWidht));
                lblSearchHeight = Convert.ToInt32((relative * lblSearchHeight));
                txtSearchWidth = Convert.ToInt32((relative * txtSearchWidth));
                txtSearchHeight = Convert.ToInt32((relative * txtSearchHeight));
                btnSearchWidth = Convert.ToInt32((relative * btnSearchWidth));
                btnSearchHeight = Convert.ToInt32((relative * btnSearchHeight));
                gapToMatrix = Convert.ToInt32((relative * gapToMatrix));
            }

            // The user datasource that the search field binds to is added before the field itself.
            eventForm.UserDatasources.Add(Userdatasource.Search, BoDataType.dt_SHORT_TEXT, 100);

            // The label is created with its scaled width; its height is set separately.
            B1StaticText label = eventForm.StaticTexts.Add(StaticText.Search, Translation.SearchLine, lblSearchWidht);
            label.Height = lblSearchHeight;

            // The field is bound to the search user datasource and given its scaled width.
            B1EditText searchTxt = eventForm.EditTexts.Add(EditText.Search, Translation.SearchField, Userdatasource.Search, txtSearchWidth);
            // Tab order 9999 and AffectsFormMode false match the settings used in the XML-built
            // layouts.
            searchTxt.TabOrder = 9999;
            searchTxt.Height = txtSearchHeight;
            searchTxt.AffectsFormMode = false;

            B1Button searchBtn = eventForm.Buttons.Add(Button.Search, SboTranslation.Search, btnSearchWidth, btnSearchHeight);

            // The label goes below item "17" at the scaled gap. The field and the button are then
            // placed relative to the label, mirrored for Hebrew.
            label.PlaceBelow("17", gapToMatrix);
            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
            {
                searchTxt.PlaceRightTo(label);
                searchBtn.PlaceRightTo(searchTxt, 2);
            }
            else
            {
                searchTxt.PlaceLeftTo(label);
                searchBtn.PlaceLeftTo(searchTxt, 2);
            }

            // The label is linked only after the field exists.
            label.LinkTo(searchTxt);
            // Once the controls are added, the focus is put on edit text "6" instead of being left
            // on the new controls.
            Refocus.DoRefocus(eventForm);
            eventForm.EditTexts["6"].Focus();
        }

        /// <summary>
        /// Does the pick list search.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DoPickListSearch(B1Form eventForm)
        {
            // This runs the same wrap-around scan on matrix "11", with focus column "0", key
            // column "12" and code column "11".
            string whatToSearch = eventForm.EditTexts[EditText.Search].ValueAsString.ToLowerInvariant();

            if (whatToSearch != string.Empty)
            {
                var lineFound = false;

                var index = 1;
                B1Matrix matrix = eventForm.Matrixes["11"];
                int nextSelectedRow = matrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                if (nextSelectedRow != -1)
                {
                    index = nextSelectedRow + 1;
                }

                if (nextSelectedRow == matrix.RowCount)
                {
                    index = 1;
                }

                B1Column col = matrix.Columns["0"];
                B1Column keyCol = matrix.Columns["12"];
                B1Column codeCol = matrix.Columns["11"];

                // Example: with RowCount 6 and row 6 selected, the start resets to 1, rows 1 to 5
                // are tested, and index 6 ends the loop.
                while (!lineFound && (index <= matrix.RowCount && index != nextSelectedRow))
                {
                    Notification.StatusbarWarning(Translation.SearchingLine + " " + index + "/" + matrix.RowCount);

                    var keyValue = string.Empty;
                    if (keyCol.Visible)
                    {
                        keyValue = keyCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    var codeValue = string.Empty;
                    if (codeCol.Visible)
                    {
                        codeValue = codeCol.GetValueAsString(index).ToLowerInvariant();
                    }

                    // A hit on either visible column ends the scan at this row.
                    if (keyValue.IndexOf(whatToSearch) != -1 || codeValue.IndexOf(whatToSearch) != -1)
                    {
                        lineFound = true;

                        matrix.ClearSelections();
                        col.Focus(index);
                    }

                    if (nextSelectedRow != -1 && index == matrix.RowCount && index > nextSelectedRow)
                    {
                        index = 1;
                    }
                    else
                    {
                        index++;
                    }
                }

                if (lineFound)
                {
                    // The row number reported is the index before the step that followed the
                    // match, or RowCount when that step wrapped to 1.
                    index--;

                    int lineToShow = index;
                    if (lineToShow == 0)
                    {
                        lineToShow = matrix.RowCount;
                    }

                    Notification.StatusbarSuccess(string.Format("{0}: {1}", Translation.LineFoundOnPosition, lineToShow));
                }
                else
                {
                    Notification.StatusbarWarning(string.Format(Translation.NoLineContainingFound, whatToSearch));
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NothingWasEnteredInTheSearchField);
            }
        }
        #endregion

        #region Documents

        /// <summary>
        /// Handles the documents.
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        private static void HandleDocuments(B1ItemEvent pVal, B1Form eventForm)
        {
            // All document form types share this handler and the same control UIDs.
            if (pVal.IsFormLoading())
            {
                DesignLineSearchOnDocuments(eventForm);
            }

            if (pVal.BeforeAction && pVal.ItemUID == EditText.Search && pVal.EventType == BoEventTypes.et_KEY_DOWN && pVal.CharPressed == 13)
            {
                eventForm.Buttons[Button.Search].Click();
                pVal.BubbleEvent = false;
            }

            if (pVal.IsItemPressed(Button.Search))
            {
                DoSearchOnDocuments(eventForm);
            }
        }

        /// <summary>
        /// Does the search on documents.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DoSearchOnDocuments(B1Form eventForm)
        {
            // The text is lowercased, and each cell value is lowercased before comparing.
            var whatToSearch = eventForm.EditTexts[EditText.Search].ValueAsString;
            whatToSearch = whatToSearch.ToLowerInvariant();

            if (whatToSearch != string.Empty)
            {
                var lineFound = false;

                // The value of combo box "3"'s datasource picks the matrix: "I" selects matrix
                // "38", and any other value, empty included, selects matrix "39".
                var matrixDataSource = eventForm.ComboBoxes["3"].GetDataSourceValueAsString();

                B1Matrix table = matrixDataSource == "I" ? eventForm.Matrixes["38"] : eventForm.Matrixes["39"];
                B1Column col;

                // The focus column is "0" in whichever matrix was chosen.
                if (matrixDataSource == "I")
                {
                    col = table.Columns["0"];
                }
                else
                {
                    col = table.Columns["0"];
                }

                // This search compares the selection with VisualRowCount. When the selected row is
                // the last visible one, the start resets to 0, so the first pass begins at row 1.
                // With no selection, -1 is kept, and every row index exceeds it, so the first pass
                // also covers all rows.
                int nextSelectedRow = table.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
                if (nextSelectedRow == table.VisualRowCount)
                {
                    nextSelectedRow = 0;
                }

                // The whole matrix is serialized to XML and parsed once, so the scan reads cell
                // values from the document instead of from each matrix cell.
                string xml = table.SerializeAsXml(SAPbouiCOM.BoMatrixXmlSelect.mxs_All);
                var doc = new XmlDocument();
                // Setting XmlResolver to null stops the parser from resolving any external
                // resources the XML refers to.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                // Each Row element is one matrix row, in order, so its 1-based position in this
                // list is used as the row number.
                XmlNodeList rows = doc.GetElementsByTagName("Row");

                var index = 1;
                // First pass: only rows after the selected one are tested. A match breaks out
                // before the increment, so the index ends as the matched row's number.
                foreach (XmlNode row in rows)
                {
                    if (index > nextSelectedRow)
                    {
                        // Within a row, the Columns element holds one entry per cell, each with ID
                        // and Value children. A missing Value leaves the value empty, and an empty
                        // value cannot match.
                        foreach (XmlNode prop in row.ChildNodes)
                        {
                            if (prop.Name == "Columns")
                            {
                                foreach (XmlNode columns in prop.ChildNodes)
                                {
                                    var value = string.Empty;
                                    var id = string.Empty;

                                    foreach (XmlNode column in columns.ChildNodes)
                                    {
                                        if (column.Name == "ID")
                                        {
                                            id = column.InnerText;
                                        }
                                        else if (column.Name == "Value")
                                        {
                                            value = column.InnerText;
                                        }
                                    }

                                    // Only cells whose column ID is "1", "2", "3" or "4" are
                                    // compared; all other columns are ignored.
                                    if (id == "1" || id == "3" || id == "2" || id == "4" || id == "1")
                                    {
                                        // A cell matches when its lowercased value contains the
                                        // search text anywhere.
                                        if (value.ToLowerInvariant().IndexOf(whatToSearch) != -1)
                                        {
                                            lineFound = true;
                                            // Each break leaves only one loop, so the lineFound
                                            // checks at each outer level carry the match out to
                                            // the row loop.
                                            break;
                                        }
                                    }
                                }
                            }

                            if (lineFound)
                            {
                                break;
                            }
                        }
                    }

                    if (lineFound)
                    {
                        break;
                    }

                    index++;
                }

                // Second pass: if nothing matched after the selection, every row is scanned again
                // from row 1. Example: with 6 rows and row 2 selected, the first pass tests rows 3
                // to 6; if none matches, the second pass tests rows 1 to 6, and the selected row 2
                // can match here.
                if (!lineFound)
                {
                    index = 1;
                    nextSelectedRow = 0;
                    foreach (XmlNode row in rows)
                    {
                        if (index > nextSelectedRow)
                        {
                            foreach (XmlNode prop in row.ChildNodes)
                            {
                                if (prop.Name == "Columns")
                                {
                                    foreach (XmlNode columns in prop.ChildNodes)
                                    {
                                        var value = string.Empty;
                                        var id = string.Empty;

                                        foreach (XmlNode column in columns.ChildNodes)
                                        {
                                            if (column.Name == "ID")
                                            {
                                                id = column.InnerText;
                                            }
                                            else if (column.Name == "Value")
                                            {
                                                value = column.InnerText;
                                            }
                                        }

                                        if (id == "1" || id == "3" || id == "2" || id == "4" || id == "1")
                                        {
                                            if (value.ToLowerInvariant().IndexOf(whatToSearch) != -1)
                                            {
                                                lineFound = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (lineFound)
                                {
                                    break;
                                }
                            }
                        }

                        if (lineFound)
                        {
                            break;
                        }

                        index++;
                    }
                }

                // The index is already the 1-based matched row, since both passes break before
                // incrementing. It is used unchanged for the focus and the message.
                if (lineFound)
                {
                    table.ClearSelections();
                    col.Focus(index);

                    Notification.StatusbarSuccess(string.Format("{0}: {1}", Translation.LineFoundOnPosition, index));
                }
                else
                {
                    Notification.StatusbarWarning(string.Format(Translation.NoLineContainingFound, whatToSearch));
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NothingWasEnteredInTheSearchField);
            }
        }

        /// <summary>
        /// Designs the line search on documents.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        private static void DesignLineSearchOnDocuments(B1Form eventForm)
        {
            // These base sizes are meant for font size 10, like on the other forms.
            var lblSearchWidht = 60;
            var lblSearchHeight = 14;
            var txtSearchWidth = 75;
            var txtSearchHeight = 14;
            var btnSearchWidth = 50;
            var btnSearchHeight = 14;

            double configurationFontSize = ClientConfiguration.CurrentConfiguration.FontSize;
            if (10 != configurationFontSize)
            {
                double relative = Convert.ToDouble(configurationFontSize) / Convert.ToDouble(10);
                lblSearchWidht = Convert.ToInt32((relative * lblSearchWidht));
                lblSearchHeight = Convert.ToInt32((relative * lblSearchHeight));
                txtSearchWidth = Convert.ToInt32((relative * txtSearchWidth));
                txtSearchHeight = Convert.ToInt32((relative * txtSearchHeight));
                btnSearchWidth = Convert.ToInt32((relative * btnSearchWidth));
                btnSearchHeight = Convert.ToInt32((relative * btnSearchHeight));
            }

            var searchDs = new XmlUserDatasource(Userdatasource.Search, BoDataType.dt_SHORT_TEXT, 100);
            var searchTxt = new XmlEditText(EditText.Search) { Description = Translation.SearchField, DataBindTable = string.Empty, DatabindAlias = Userdatasource.Search, Width = txtSearchWidth, Height = txtSearchHeight, TabOrder = 9999, AffectsFormMode = false };
            var searchLabel = new XmlStaticText(StaticText.Search, Translation.SearchLine) { Width = lblSearchWidht, Height = lblSearchHeight, LinkTo = EditText.Search };
            var searchBtn = new XmlButton(Button.Search, SboTranslation.Search) { Width = btnSearchWidth, Height = btnSearchHeight };

            var generator = new XmlGuiGenerator();

            generator.AddUserDatasource(searchDs);
            generator.AddItem(searchTxt);
            generator.AddItem(searchLabel);
            generator.AddItem(searchBtn);

            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
            {
                // For left-to-right languages, the label goes 5 units to the right of item "138";
                // for Hebrew, the whole row extends to the left instead.
                searchLabel.PlaceRightTo(eventForm, "138", 5);
                searchTxt.PlaceRightTo(searchLabel);
                searchBtn.PlaceRightTo(searchTxt, 2);
            }
            else
            {
                searchLabel.PlaceLeftTo(eventForm, "138", 5);
                searchTxt.PlaceLeftTo(searchLabel);
                searchBtn.PlaceLeftTo(searchTxt, 2);
            }

            // When SboVersion.Raw is at least 881316, each control is moved up by its own scaled
            // height after being placed.
            if (SboVersion.Raw >= 881316)
            {
                searchLabel.Top -= lblSearchHeight;
                searchTxt.Top -= txtSearchHeight;
                searchBtn.Top -= btnSearchHeight;
            }

            // The layout is applied to this form instance only after the version shift above.
            generator.Apply(eventForm.UniqueID);
        }
        #endregion

        /// <summary>
        /// Registers the three event types HandleItemEvent reacts to: form load for building the
        /// controls, item pressed for the button, and key down for Enter in the field. With the
        /// setting off, nothing is registered.
        /// </summary>
        public void SetupEventFilter(AddonEventFilter eventFilter, Config config)
        {
            if (!config.Documents.UseLineSearch)
            {
                return;
            }

            // The three lists are identical. A form type added to the switch in HandleItemEvent
            // must also appear in each list, or its events never reach the handler.
            eventFilter.Add(BoEventTypes.et_FORM_LOAD, new[]
	            {
	                "65213", "65214", "720", "721", "149", "60091", "65300", "65308", "140", "139",
	                "180", "179", "133", "60090", "60092", "65309", "65301", "141", "540000988", "142",
	                "181", "182", "143", "85", "720", "721", "940", "1250000940", "1474000001", "1474000006"
	            });

            eventFilter.Add(BoEventTypes.et_ITEM_PRESSED, new[]
	            {
	                "65213", "65214", "720", "721", "149", "60091", "65300", "65308", "140", "139",
	                "180", "179", "133", "60090", "60092", "65309", "65301", "141", "540000988", "142",
	                "181", "182", "143", "85", "720", "721", "940", "1250000940", "1474000001", "1474000006"
	            });

            eventFilter.Add(BoEventTypes.et_KEY_DOWN, new[]
	            {
	                "65213", "65214", "720", "721", "149", "60091", "65300", "65308", "140", "139",
	                "180", "179", "133", "60090", "60092", "65309", "65301", "141", "540000988", "142",
	                "181", "182", "143", "85", "720", "721", "940", "1250000940", "1474000001", "1474000006"
	            });
        }

        /// <summary>
        /// These UIDs are shared by every form, so each handler finds its controls by these
        /// constants, whatever the form type.
        /// </summary>
        private struct StaticText
        {
            /// <summary>
            /// UID of the label placed next to the search field.
            /// </summary>
            public const string Search = "BOY_97_1";
        }

        /// <summary>
        /// Unlike the other structs, this one is public, so code outside the class can refer to the
        /// search field's UID.
        /// </summary>
        public struct EditText
        {
            /// <summary>
            /// The handlers match this UID to detect Enter typed in the search field, and they read
            /// the search text from it.
            /// </summary>
            public const string Search = "BOY_97_4";
        }

        private struct Userdatasource
        {
            /// <summary>
            /// The search field's DatabindAlias points at this user datasource, so both must use
            /// the same UID.
            /// </summary>
            public const string Search = "BOY_97_5";
        }

        private struct Button
        {
            /// <summary>
            /// The Enter handling clicks the button with this UID, and the press check watches for
            /// it to start the search.
            /// </summary>
            public const string Search = "BOY_97_2";
        }
    }
}
