/*
 * Adds the items described by UdfLine records to an SAP Business One form and binds them to table
 * columns. It has two paths. ApplyUdfLines creates each item at once through the form wrappers.
 * ApplyUdfLinesViaXml collects XML item descriptions and applies them to the form in one batch.
 * Both paths skip inactive lines and lines with an empty ItemUid, choose the bound column by the
 * same rule, and fill combo boxes from an "SQL:" query, a "key,description;..." list or the UDF's
 * linked table. They also place an optional label next to the data item. Secondary items get their
 * UIDs from UdfItemUidController, with "L" for labels and "G" for linked buttons, so the XML path
 * can find them again after the batch is applied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ItemPlacementTool.LRF;
using ItemPlacementTool.Model;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.Logging;
using SBO.UI;
using SBO.UI.FormItems;
using SBO.UI.FormItems.Xml;

namespace ItemPlacementTool.Control
{
    /// <summary>
    /// Stateless helper; every method works only on the form and the UdfLine records passed in.
    /// </summary>
    public static class PlacementUdfLinesController
    {
        /// <summary>
        /// Key of the last entry added to linked-table combo boxes whose table type is
        /// bott_NoObject; it is public, so other code can match a chosen combo value against it.
        /// </summary>
        public const string DefineNewKeyword = "-DefNew-";
        /// <summary>
        /// Values of UdfLine.Type that choose the item kind; any other value, including an empty
        /// string, falls to the default case and becomes a plain edit text.
        /// </summary>
        private const string TypeEditText = "ET";
        private const string TypeComboBox = "CB";
        private const string TypeCheckbox = "CK";
        private const string TypeTextArea = "TA";
        private const string TypePictureBox = "PI";

        /// <summary>
        /// Creates, sizes and styles each item immediately, line by line, in this order: the item,
        /// its label, its position, its style, its linked button and finally its per-mode
        /// editability.
        /// </summary>
        public static void ApplyUdfLines(B1Form eventForm, IEnumerable<UdfLine> udfLines)
        {
            foreach (var udfLine in udfLines)
		    {
                // Lines that are switched off or have no UID produce no item and no label.
                if (!udfLine.Active || udfLine.ItemUid == String.Empty)
                    continue;

                var linkTo = udfLine.LinkTo;

                // Empty when no table is given, the ItemUid when a table but no field is given,
                // and the Field whenever one is set; for example Table "@T" with Field "" binds to
                // the ItemUid, and the same table with Field "U_Col" binds to "U_Col".
                var bindField = "";
                if (!String.IsNullOrWhiteSpace(udfLine.Table))
                    bindField = udfLine.ItemUid;
                if (!String.IsNullOrWhiteSpace(udfLine.Field))
                    bindField = udfLine.Field;

                Item dataItem;
                // Stays null unless a label is created; the linked-button step checks it before
                // shrinking the label.
                Item labelItem = null;

                switch (udfLine.Type)
                {
                    case TypeEditText:
                        B1EditText editText = eventForm.EditTexts.Add(udfLine.ItemUid, udfLine.Description, udfLine.Table, bindField);
                        // A tab order of 9999 puts the new field after items with lower tab
                        // orders.
                        editText.TabOrder = 9999;
                        editText.SuppressZeros = udfLine.SuppressZeroes;
                        if (udfLine.Password)    editText.IsPassword = true;
                        dataItem = editText.InnerItem;
                        break;
                    case TypeComboBox:
                        var comboBox = eventForm.ComboBoxes.Add(udfLine.ItemUid, true, udfLine.Table, bindField);
                        comboBox.TabOrder = 9999;
                        dataItem = comboBox.InnerItem;
                        try
                        {
                            // A null ValidValues throws here and lands in the catch below, which
                            // logs the error and leaves the combo box without values.
                            if (udfLine.ValidValues.StartsWith("SQL:"))
                            {
                                var sql = udfLine.ValidValues;
                                // Dynamic keywords are replaced with form data before the query
                                // runs; Replace then removes every "SQL:" occurrence, not only the
                                // prefix.
                                sql = DynamicItemData.ReplaceDynamicKeywordsWithData(0, eventForm, sql, 0);
                                comboBox.SetValidValues(GetValidValuesFromSql(sql.Replace("SQL:", String.Empty)));
                            }
                            else // Direct valid values from the LRF File
                            {
                                // Pairs are separated by ";" and key and description by ","; for
                                // "A,Alpha;B,Beta;C" the combo gets A and B, and "C" is dropped
                                // because it splits into one part, as is any part with more than
                                // one comma.
                                var validValues = udfLine.ValidValues.Split(';');
                                var validValuePairs = new Dictionary<string, string>();
                                foreach (var validValueData in from validValuePair in validValues
                                                               select validValuePair.Split(',')
                                                                   into validValueData
                                                                   where validValueData.Length == 2
                                                                   select validValueData)
                                {
                                    // A repeated key makes Dictionary.Add throw, which ends in the
                                    // catch below.
                                    validValuePairs.Add(validValueData[0], validValueData[1]);
                                }
                                comboBox.SetValidValues(validValuePairs);
                            }

                            // Set UDF valid values
                            if (bindField.StartsWith("U_") && comboBox.ValidValues.Count == 0)
                            {
                                var sourceType = UdfValidValuesSource.None;
                                var tableName = string.Empty;
                                BoUTBTableType tableType;
                                // Returns the values and reports, through the out parameters,
                                // where they came from and the kind of linked table.
                                var validValues = UdfHelper.GetValidValuesFromUdf(udfLine.Table, bindField, out sourceType, out tableName, out tableType);
                                if(sourceType == UdfValidValuesSource.LinkedTable)
                                {
                                    // A blank first entry is added only if none of the linked
                                    // values already has an empty key, so the field can always be
                                    // cleared.
                                    if (validValues.All(x => x.Key != String.Empty))
                                    {
                                        ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(string.Empty, String.Empty), ref validValues);   
                                    }
                                    // Only linked tables of type bott_NoObject get the extra
                                    // "define new" entry at the end.
                                    if(tableType == BoUTBTableType.bott_NoObject)
                                    {
                                        ValidValuesHelper.AddFixedValidValueInTheEnd(new KeyValuePair<string, string>(DefineNewKeyword, Translation.DefineNew), ref validValues);   
                                    }
                                    // The combo box had no values before this point, so this list
                                    // becomes its full set.
                                    comboBox.SetValidValues(validValues);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while loading values is only logged; the combo box keeps
                            // whatever values it already had, and the loop goes on with the next
                            // line.
                            Log.WriteDefaultLogEntry(string.Format("Unable to show valid values from Linked Table ({0})", ex.Message), LogEntryType.Error);
                        }
                        break;
                    case TypeCheckbox:
                        // ValOff and ValOn are overridden only when non-empty, so an empty value
                        // keeps the checkbox default.
                        B1CheckBox checkBox = eventForm.CheckBoxes.Add(udfLine.ItemUid, udfLine.Description, udfLine.Table, bindField);
                        if(udfLine.ValOff != String.Empty)
                            checkBox.ValOff = udfLine.ValOff;
                        if (udfLine.ValOn != String.Empty)
                            checkBox.ValOn = udfLine.ValOn;
                        dataItem = checkBox.InnerItem;
                        break;
                    case TypeTextArea:
                        // Unlike the other kinds, the text area gets its width and height when it
                        // is created.
                        B1EditText textArea = eventForm.EditTexts.AddTextArea(udfLine.ItemUid, udfLine.Description, udfLine.Table, bindField, udfLine.Width, udfLine.Height, true);
                        dataItem = textArea.InnerItem;
                        textArea.SuppressZeros = udfLine.SuppressZeroes;
                        break;
                    case TypePictureBox:
                        B1PictureBox pictureBox = eventForm.PictureBoxes.Add(udfLine.ItemUid, String.Empty, udfLine.Width, udfLine.Height);
                        // A bound column takes precedence over a fixed picture path; the path is
                        // used only when no bind field could be derived.
                        if (!String.IsNullOrWhiteSpace(bindField)) // Bind Image source to field as intended
                            pictureBox.DataBind.SetBound(true, udfLine.Table, bindField);
                        else if (!String.IsNullOrWhiteSpace(udfLine.PicturePath) && udfLine.Type == TypePictureBox)
                            pictureBox.ItemValue = udfLine.PicturePath; // Add picture directly
                        dataItem = pictureBox.InnerItem;
                        break;
                    default:
                        // The fallback edit text gets neither the 9999 tab order nor the zero
                        // suppression that the ET case sets.
                        B1EditText oldEditText = eventForm.EditTexts.Add(udfLine.ItemUid, udfLine.Description, udfLine.Table, bindField);
                        dataItem = oldEditText.InnerItem;
                        break;
                }

                // Only edit texts, text areas, lines with an empty type and combo boxes can have a
                // label; checkboxes and pictures never get one, even when Label is set.
                if ((udfLine.Type == TypeEditText || udfLine.Type == TypeTextArea || udfLine.Type == string.Empty ||
                     udfLine.Type == TypeComboBox) && udfLine.Label)
                {
                    // Label UID derived from the item UID with "L"; for example "Tx_1" becomes
                    // "TxL1".
                    var labelItemUid = UdfItemUidController.GenerateSecondaryItemUid(udfLine.ItemUid, "L");
                    labelItem = eventForm.StaticTexts.Add(labelItemUid, udfLine.Description).InnerItem;
                    var lineLabel = udfLine.UdfLineLabel;
                    
                    // For a non-Normal placement that has a saved label layout, both items take
                    // their coordinates as stored, zeros included.
                    if(lineLabel != null && udfLine.PlacementType != PlacementType.Normal)
                    {
                        labelItem.Width = lineLabel.Width;
                        labelItem.Height = lineLabel.Height;
                        labelItem.Left = lineLabel.Left;
                        labelItem.Top = lineLabel.Top;
                        // Right-justifies the label when the add-on runs in Hebrew.
                        if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
                            labelItem.RightJustified = true;

                        dataItem.Left = udfLine.Left;
                        dataItem.Top = udfLine.Top;
                        dataItem.Width = udfLine.Width;
                        dataItem.Height = udfLine.Height;
                    }
                    else
                    {
                        // With Normal placement a zero size or position means the item keeps its
                        // current value.
                        if (udfLine.Width != 0)
                            dataItem.Width = udfLine.Width;

                        if (udfLine.Height != 0)
                            dataItem.Height = udfLine.Height;

                        // The label takes the height of the data item so that the two line up.
                        if (udfLine.Height != 0)
                            labelItem.Height = udfLine.Height;

                        if (udfLine.LabelWidth != 0)
                            labelItem.Width = udfLine.LabelWidth;

                        // The label starts at Left and the data item sits one pixel beside it.
                        // With label Left 200 and Width 80, the data item starts at 281. In
                        // Hebrew, with a data Width of 100, it starts at 200 - 100 - 1 = 99, left
                        // of the label.
                        if (udfLine.Left != 0)
                        {
                            labelItem.Left = udfLine.Left;
                            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
                                dataItem.Left = labelItem.Left + labelItem.Width + 1;
                            else
                                dataItem.Left = labelItem.Left - dataItem.Width - 1;
                        }
                        if (udfLine.Top != 0)
                        {
                            labelItem.Top = udfLine.Top;
                            // The data item shares the label's top so both sit on the same row.
                            dataItem.Top = labelItem.Top;
                        }
                    }


                    // -1 means no pane range is given; otherwise the label and the data item
                    // always share the same pane range.
                    if (udfLine.FromPane != -1)
                    {
                        labelItem.FromPane = udfLine.FromPane;
                        dataItem.FromPane = udfLine.FromPane;
                    }
                    if (udfLine.ToPane != -1)
                    {
                        labelItem.ToPane = udfLine.ToPane;
                        dataItem.ToPane = udfLine.ToPane;
                    }
                    // Ties the label to its data item.
                    labelItem.LinkTo = udfLine.ItemUid;

                    // SetLinkToItem leaves LinkTo unchanged when linkTo is empty.
                    SetLinkToItem(dataItem, linkTo);
                }
                else
                {
                    // Without a label each non-zero value is applied directly, and zero keeps the
                    // default.
                    if (udfLine.Left != 0)
                        dataItem.Left = udfLine.Left;

                    if (udfLine.Top != 0)
                        dataItem.Top = udfLine.Top;

                    if (udfLine.FromPane != -1)
                        dataItem.FromPane = udfLine.FromPane;

                    if (udfLine.ToPane != -1)
                        dataItem.ToPane = udfLine.ToPane;

                    if (udfLine.Width != 0)
                        dataItem.Width = udfLine.Width;

                    if (udfLine.Height != 0)
                        dataItem.Height = udfLine.Height;

                    SetLinkToItem(dataItem, linkTo);
                }
                // Mode effect, justification and text style are applied to every item kind,
                // whatever the line's values.
                dataItem.AffectsFormMode = udfLine.AffectsFormMode;
                dataItem.RightJustified = udfLine.RightJustified;
                // TextStyle is stored as a numeric style value, like the keys TextStyleController
                // offers.
                dataItem.TextStyle  = (int)udfLine.TextStyle;

                // A colour or font size of 0 means not set, so an explicit value of 0 leaves the
                // item's default.
                if (udfLine.ForeColor != 0)
                    dataItem.ForeColor = udfLine.ForeColor;
                if (udfLine.BackColor != 0)
                    dataItem.BackColor = udfLine.BackColor;

                if (udfLine.FontSize != 0)
                    dataItem.FontSize = udfLine.FontSize;

                if (!string.IsNullOrEmpty(udfLine.LinkedButton))
                {
                    // make sure the linked button does not cover the label
                    if (labelItem != null)
                        labelItem.Width -= 20;
                    // The linked button's UID is derived from the item UID with "G".
                    var linkedButtonUid = UdfItemUidController.GenerateSecondaryItemUid(udfLine.ItemUid, "G");
                    // LinkedButton holds the numeric value of a BoLinkedObject as text and is
                    // converted to that enum here.
                    B1LinkedButton linkedButton = eventForm.LinkedButtons.Add(linkedButtonUid, udfLine.ItemUid, (BoLinkedObject)Convert.ToInt32(udfLine.LinkedButton));
                    if (udfLine.FromPane != -1)
                        linkedButton.FromPane = udfLine.FromPane;
                    if (udfLine.ToPane != -1)
                        linkedButton.ToPane = udfLine.ToPane;

                    // The B1Item wrapper connects the data item to its linked button.
                    var b1Item = new B1Item(dataItem, eventForm);
                    b1Item.LinkToLinkButton(linkedButton);
                }

                // Per-mode editability is set last, once the item exists with all its other
                // settings.
                SetAddOkFindEnabledStatus(udfLine, dataItem);
            }
        }

        /// <summary>
        /// Works in two passes. The first builds an XML description of every item and label and
        /// applies them all at once. The second looks the created items up by UID and sets what
        /// needs items that already exist: label links, link-to, linked buttons and picture paths.
        /// </summary>
        public static void ApplyUdfLinesViaXml(B1Form eventForm, IEnumerable<UdfLine> udfLines)
        {
            // Read here and written back at the end, so the form ends on the pane level it had on
            // entry.
            var tempformsCount = eventForm.PaneLevel;

            // Collects every item description so that the form is changed by a single Apply call.
            XmlGuiGenerator generator = new XmlGuiGenerator();
            
            foreach (var udfLine in udfLines)
            {
                if (!udfLine.Active || udfLine.ItemUid == String.Empty)
                    continue;

                // Same binding rule as the inline code in ApplyUdfLines.
                var tableAlias = GetBindField(udfLine);
                XmlItem xItem;
                XmlItem lblItem = null;

                switch (udfLine.Type)
                {
                    case TypeEditText:
                        var xmlEditText = new XmlEditText(udfLine.ItemUid)
                                {
                                    Description = udfLine.Description,
                                    DataBindTable = udfLine.Table,
                                    DatabindAlias = tableAlias,
                                    TabOrder = 9999,
                                    SuppressZeros = udfLine.SuppressZeroes,
                                    IsPassword = udfLine.Password
                                };
                        xItem = xmlEditText;
                        break;
                    case TypeComboBox:
                        var xmlCombobox = new XmlComboBox(udfLine.ItemUid)
                                {
                                    DisplayDesc = true,
                                    DataBindTable = udfLine.Table,
                                    DatabindAlias = tableAlias,
                                    TabOrder = 9999
                                };
                        // Valid Values
                        try
                        {
                            // Same query handling as GetValidValuesFromSql: column 0 gives the key
                            // and column 1 the description, and the reader is closed even if
                            // reading fails.
                            if(udfLine.ValidValues.StartsWith("SQL:"))
                            {
                                var validValues = new Dictionary<string, string>();
                                var sql = udfLine.ValidValues;
                                sql = DynamicItemData.ReplaceDynamicKeywordsWithData(0, eventForm, sql, 0);
                                var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql.Replace("SQL:", String.Empty), QueryParsingOptions.ApplyNoParsing);
                                try
                                {
                                    foreach (var row in reader.Rows)
                                    {
                                        validValues.Add(row.GetValueAsString(0), row.GetValueAsString(1));
                                    }
                                }
                                finally
                                {
                                    reader.Close();
                                }
                                xmlCombobox.ValidValues = validValues;
                            }
                            else // Direct valid values from the LRF File
                            {
                                // Same "key,description;..." format as in ApplyUdfLines; parts
                                // that do not split into exactly two are skipped.
                                var validValues = udfLine.ValidValues.Split(';');
                                foreach (var validValueData in from validValuePair in validValues 
                                                               select validValuePair.Split(',') 
                                                               into validValueData 
                                                               where validValueData.Length == 2 
                                                               select validValueData)
                                {
                                    xmlCombobox.ValidValues.Add(validValueData[0], validValueData[1]);
                                }
                            }

                            // Set UDF valid values
                            if (tableAlias.StartsWith("U_"))
                            {
                                var sourceType = UdfValidValuesSource.None;
                                var tableName = string.Empty;
                                BoUTBTableType tableType;
                                var validValues = UdfHelper.GetValidValuesFromUdf(udfLine.Table, tableAlias, out sourceType, out tableName, out tableType);
                                if (sourceType == UdfValidValuesSource.LinkedTable)
                                {
                                    if (validValues.All(x => x.Key != String.Empty))
                                    {
                                        // The blank entry goes in just before the linked-table
                                        // values, only when none of them has an empty key.
                                        xmlCombobox.ValidValues.Add(string.Empty, String.Empty);    
                                    }
                                    foreach (var validValue in validValues)
                                    {
                                        xmlCombobox.ValidValues.Add(validValue.Key, validValue.Value);    
                                    }
                                    // Tables of type bott_NoObject also get the "define new"
                                    // entry, added last.
                                    if(tableType == BoUTBTableType.bott_NoObject)
                                    {
                                        xmlCombobox.ValidValues.Add(DefineNewKeyword, Translation.DefineNew);
                                    }
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            // A failure is only logged; the combo box keeps the values added
                            // before it and is still generated.
                            Log.WriteDefaultLogEntry(String.Format("Unable to show valid values from Linked Table ({0})", ex.Message), LogEntryType.Error);
                        }
                        xItem = xmlCombobox;
                        break;
                    case TypeCheckbox:
                        var xmlCheckbox = new XmlCheckBox(udfLine.ItemUid, udfLine.Description)
                                      {
                                          DataBindTable = udfLine.Table,
                                          DatabindAlias = tableAlias
                                      };
                        if(udfLine.ValOff != String.Empty)
                            xmlCheckbox.ValOff = udfLine.ValOff;
                        if (udfLine.ValOn != String.Empty)
                            xmlCheckbox.ValOn = udfLine.ValOn;

                        xItem = xmlCheckbox;
                        break;
                    case TypeTextArea:
                        // The text area gets its size at creation and a vertical scroll bar.
                        var xmlTextArea = new XmlTextArea(udfLine.ItemUid)
                                          {
                                              Description = udfLine.Description,
                                              DataBindTable = udfLine.Table,
                                              DatabindAlias = tableAlias,
                                              Width = udfLine.Width,
                                              Height = udfLine.Height,
                                              ScrollBars = BoScrollBars.sb_Vertical
                                          };
                        xItem = xmlTextArea;
                        break;
                    case TypePictureBox:
                        // The picture starts empty; a fixed path is set in the second pass, once
                        // the item exists.
                        var xmlPicture = new XmlPicture(udfLine.ItemUid) {
                            Picture = String.Empty,
                            Width = udfLine.Width,
                            Height = udfLine.Height
                        };
                        // A picture with no table and no field gets an empty alias, the same rule
                        // as the other kinds.
                        xmlPicture.DataBindTable = udfLine.Table;
                        xmlPicture.DatabindAlias = tableAlias;
                        xItem = xmlPicture;
                        break;
                    default:
                        xItem = new XmlEditText(udfLine.ItemUid)
                                                {
                                                    Description = udfLine.Description, 
                                                    DataBindTable = udfLine.Table,
                                                    DatabindAlias = tableAlias
                                                };
                        break;
                }

                // The label rules match ApplyUdfLines, but LinkTo is set only after Apply, in the
                // second pass.
                if ((udfLine.Type == TypeEditText || udfLine.Type == TypeTextArea || udfLine.Type == string.Empty ||
                     udfLine.Type == TypeComboBox) && udfLine.Label)
                {
                    var labelItemUid = UdfItemUidController.GenerateSecondaryItemUid(udfLine.ItemUid, "L");
                    lblItem = new XmlStaticText(labelItemUid, udfLine.Description);
                    var lineLabel = udfLine.UdfLineLabel;

                    if(lineLabel != null && udfLine.PlacementType != PlacementType.Normal)
                    {
                        lblItem.Width = lineLabel.Width;
                        lblItem.Height = lineLabel.Height;
                        lblItem.Left = lineLabel.Left;
                        lblItem.Top = lineLabel.Top;
                        if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
                            lblItem.RightJustified = true;

                        xItem.Left = udfLine.Left;
                        xItem.Top = udfLine.Top;
                        xItem.Width = udfLine.Width;
                        xItem.Height = udfLine.Height;
                    }
                    else
                    {
                        // Zero means the XML default is kept for that value.
                        if (udfLine.Width != 0)
                            xItem.Width = udfLine.Width;

                        if (udfLine.LabelWidth != 0)
                            lblItem.Width = udfLine.LabelWidth;

                        if (udfLine.Height != 0)
                        {
                            xItem.Height = udfLine.Height;
                            lblItem.Height = udfLine.Height;
                        }
                        if (udfLine.Left != 0)
                        {
                            lblItem.Left = udfLine.Left;
                            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
                                xItem.Left = lblItem.Left + lblItem.Width + 1;
                            else
                            {
                                xItem.Left = lblItem.Left - xItem.Width - 1;
                                // In this path a Hebrew label is also right-justified in Normal
                                // placement.
                                lblItem.RightJustified = true;
                            }
                        }

                        if (udfLine.Top != 0)
                        {
                            lblItem.Top = udfLine.Top;
                            xItem.Top = lblItem.Top;
                        }
                    }

                    if (udfLine.FromPane != -1)
                    {
                        lblItem.FromPane = udfLine.FromPane;
                        xItem.FromPane = udfLine.FromPane;
                    }
                    if (udfLine.ToPane != -1)
                    {
                        lblItem.ToPane = udfLine.ToPane;
                        xItem.ToPane = udfLine.ToPane;
                    }
                }
                else
                {
                    if (udfLine.Left != 0)
                        xItem.Left = udfLine.Left;

                    if (udfLine.Top != 0)
                        xItem.Top = udfLine.Top;

                    if (udfLine.FromPane != -1)
                        xItem.FromPane = udfLine.FromPane;

                    if (udfLine.ToPane != -1)
                        xItem.ToPane = udfLine.ToPane;

                    if (udfLine.Width != 0)
                        xItem.Width = udfLine.Width;

                    if (udfLine.Height != 0)
                        xItem.Height = udfLine.Height;
                }

                // Editability is set through XML properties rather than SetAutoManagedAttribute,
                // and only modes flagged false are touched.
                if(!udfLine.EditAdd)
                    xItem.EditableInAddMode = false;
                if (!udfLine.EditFind)
                    xItem.EditableInFindMode = false;
                if (!udfLine.EditOk)
                    xItem.EditableInOkMode = false;
                
                xItem.AffectsFormMode = udfLine.AffectsFormMode;
                xItem.RightJustified = udfLine.RightJustified;
                xItem.TextStyle = udfLine.TextStyle;

                // The stored integers are OLE colours; ColorTranslator.FromOle turns them into
                // Color values, so 255 gives red.
                if (udfLine.ForeColor != 0)
                    xItem.ForeColor = ColorTranslator.FromOle(udfLine.ForeColor);
                if (udfLine.BackColor != 0)
                    xItem.BackColor = ColorTranslator.FromOle(udfLine.BackColor);

                if (udfLine.FontSize != 0)
                    xItem.FontSize = udfLine.FontSize;

                // The data item is added before its label.
                generator.AddItem(xItem);
                if(lblItem != null)
                    generator.AddItem(lblItem);
            }
            // Creates every collected item on the form identified by its UniqueID; the loop below
            // depends on these items existing.
            generator.Apply(eventForm.UniqueID);

            // Second pass over the same lines, using the same filter as the first.
            foreach (var udfLine in udfLines.Where(udfLine => udfLine.Active && udfLine.ItemUid != String.Empty))
            {
		        Item labelItem = null;
                Item dataItem = null;

                // Looks up the label only when the first pass could have created one, using the
                // same generated UID.
                if (udfLine.Label)
                {
                    if (udfLine.Type == TypeEditText || udfLine.Type == TypeTextArea || udfLine.Type == string.Empty ||
                        udfLine.Type == TypeComboBox)
                    {
                        var labelItemUid = UdfItemUidController.GenerateSecondaryItemUid(udfLine.ItemUid, "L");
                        labelItem = eventForm.StaticTexts[labelItemUid].InnerItem;
                        labelItem.LinkTo = udfLine.ItemUid;
                    }
                }

                // Link-to is set only for lines that name a target; this also fetches the data
                // item, which the linked-button step then reuses.
                if (!String.IsNullOrEmpty(udfLine.LinkTo))
                {
                    dataItem = eventForm.Items[udfLine.ItemUid].InnerItem;
                    SetLinkToItem(dataItem, udfLine.LinkTo);
                }

                // Linked buttons
                if (!String.IsNullOrEmpty(udfLine.LinkedButton))
                {
                    // make sure the linked button does not cover the label
                    if (labelItem != null)
                        labelItem.Width -= 20;
                    var linkedButtonUid = UdfItemUidController.GenerateSecondaryItemUid(udfLine.ItemUid, "G");
                    B1LinkedButton linkedButton = eventForm.LinkedButtons.Add(linkedButtonUid, udfLine.ItemUid, (BoLinkedObject)Convert.ToInt32(udfLine.LinkedButton));
                    if(udfLine.FromPane != -1)
                        linkedButton.FromPane = udfLine.FromPane;
                    if(udfLine.ToPane != -1)
                        linkedButton.ToPane = udfLine.ToPane;
                    // Fetched here only if the link-to step did not already fetch it.
                    if(dataItem == null)
                        dataItem = eventForm.Items[udfLine.ItemUid].InnerItem;
                    var b1Item = new B1Item(dataItem, eventForm);
                    b1Item.LinkToLinkButton(linkedButton);
                }

                // Add pictures
                if (!String.IsNullOrWhiteSpace(udfLine.PicturePath) && udfLine.Type == TypePictureBox)
                {
                    // A fixed picture path is set only on picture items, after they exist on the
                    // form.
                    eventForm.Items[udfLine.ItemUid].ItemValue = udfLine.PicturePath;
                }
            }

            // Restore the original pane level
            eventForm.PaneLevel = tempformsCount;
        }

        /// <summary>
        /// Runs the query unparsed and uses the first column as the key and the second as the
        /// description. An empty result gives an empty dictionary, which lets ApplyUdfLines fall
        /// back to the UDF values. A repeated key throws out of this method after the reader has
        /// been closed.
        /// </summary>
        private static Dictionary<string, string> GetValidValuesFromSql(string sql)
        {
            var validValues = new Dictionary<string, string>();
            var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql, QueryParsingOptions.ApplyNoParsing);
            try
            {
                foreach (var row in reader.Rows)
                {
                    validValues.Add(row.GetValueAsString(0), row.GetValueAsString(1));
                }
            }
            finally
            {
                reader.Close();
            }
            return validValues;
        }

        /// <summary>
        /// Sets LinkTo only when a target is given, so an empty value keeps the item's current
        /// link.
        /// </summary>
        private static void SetLinkToItem(Item dataItem, string linkTo)
        {
            if (linkTo != String.Empty)
            {
                dataItem.LinkTo = linkTo;
            }
        }

        /// <summary>
        /// Turns editing off for each mode whose flag is false; modes flagged true keep the form's
        /// default behaviour.
        /// </summary>
        private static void SetAddOkFindEnabledStatus(UdfLine udfLine, Item dataItem)
        {
            if (!udfLine.EditAdd)
                dataItem.SetAutoManagedAttribute(BoAutoManagedAttr.ama_Editable, (int)BoAutoFormMode.afm_Add, BoModeVisualBehavior.mvb_False);

            if (!udfLine.EditFind)
                dataItem.SetAutoManagedAttribute(BoAutoManagedAttr.ama_Editable, (int)BoAutoFormMode.afm_Find, BoModeVisualBehavior.mvb_False);

            if (!udfLine.EditOk)
                dataItem.SetAutoManagedAttribute(BoAutoManagedAttr.ama_Editable, (int)BoAutoFormMode.afm_Ok, BoModeVisualBehavior.mvb_False);
        }

        /// <summary>
        /// Returns an empty string when there is no table, the ItemUid when a table but no field is
        /// given, and the Field whenever one is set.
        /// </summary>
        private static string GetBindField(UdfLine udfLine)
        {
            var bindField = "";
            if (!String.IsNullOrWhiteSpace(udfLine.Table))
                bindField = udfLine.ItemUid;
            if (!String.IsNullOrWhiteSpace(udfLine.Field))
                bindField = udfLine.Field;
            return bindField;
        }
    }
}
