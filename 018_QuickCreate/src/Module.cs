namespace QuickCreate
{
    using System;
    using System.Linq;
    using QuickCreate.Control;
    using QuickCreate.Model;
    using QuickCreate.View;
    using QuickCreate.View.Nnm;
    using SBO.AddonLogic;
    using SBO.DI.Metadata;
    using SBO.Feedback.Control;
    using SBO.UI.Events;

    /// <summary>
    /// The addon module.
    /// </summary>
    public class  Module : ModuleAdapter
    {
        #region Static Fields
        /// <summary>
        /// Feedback counter for the use of the business partner quick create.
        /// </summary>
        internal static int FeedbackUseOfBusinessPartner;

        /// <summary>
        /// Feedback counter for the use of the item quick create.
        /// </summary>
        internal static int FeedbackUseOfItem;
        #endregion

        /// <summary>Initializes a new instance of the <see cref="Module"/> class.</summary>
        /// <param name="addonData">The addon data.</param>
        public Module(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>The report feedback.</summary>
        /// <returns>
        /// Message to send to remote server(could be a null reference)
        /// </returns>
        public override FeedbackModule ReportFeedback()
        {
            FeedbackModule result = new FeedbackModule("BOY_23", "Quick Create");

            // The entries are added only when the business partner fields are already cached.
            // Otherwise the result carries just the module id and name, and GetBpFields is not
            // called from here.
            if (BusinessPartnerFieldsController.IsCached)
            {                
                // Counts only the business partner fields whose position is not 999. This entry
                // uses Replace, so the count is sent as an absolute value, while the two usage
                // counters below use Add and are sent as increments.
                result.AddEntry(new SBO.Feedback.Model.ModuleEntry("Business Partner Customizations", BusinessPartnerFieldsController.GetBpFields().Where(c => c.Position != 999).Count(), SBO.Feedback.Model.Operation.Replace));
                result.AddEntry(new SBO.Feedback.Model.ModuleEntry("Use Of Business Partner", FeedbackUseOfBusinessPartner, SBO.Feedback.Model.Operation.Add));
                result.AddEntry(new SBO.Feedback.Model.ModuleEntry("Use Of Item", FeedbackUseOfItem, SBO.Feedback.Model.Operation.Add));
            }

            return result;
        }
        #region EventHandling Methods
        /// <summary>
        /// Determines whether this instance should react (in event handlers) [the specified p val].
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        /// <param name="codeItemUid">The code item uid.</param>
        /// <param name="nameItemUid">The name item uid.</param>
        /// <returns>True ore False</returns>
        private static bool ShouldReact(B1ItemEvent pVal, SBO.UI.B1Form eventForm, string codeItemUid, string nameItemUid)
        {
            switch (pVal.FormTypeEx)
            {
                case "134":
                case "150":
                    // On forms 134 and 150 the check uses the displayed text instead of the data
                    // source. The code field needs both code and name to be empty. A failed check
                    // here is not final: control falls through to the data source check below.
                    if (pVal.ItemUID == codeItemUid && string.IsNullOrEmpty(eventForm.EditTexts[codeItemUid].ValueAsString) && string.IsNullOrEmpty(eventForm.EditTexts[nameItemUid].ValueAsString))
                    {
                        return true;
                    }

                    // In the name field only the name has to be empty, so a typed code does not
                    // block quick create when End is pressed on the name.
                    if (pVal.ItemUID == nameItemUid && string.IsNullOrEmpty(eventForm.EditTexts[nameItemUid].ValueAsString))
                    {
                        return true;
                    }
                    
                    break;
            }

            if (pVal.ItemUID == codeItemUid || pVal.ItemUID == nameItemUid)
            {
                // This is the general rule, and every form type except 134 and 150 reaches only
                // this check. It reads the bound data source, not the text shown on screen. Both
                // code and name must be empty; a value in either field blocks the dialog,
                // whichever field had focus.
                if (string.IsNullOrEmpty(eventForm.EditTexts[codeItemUid].GetDataSourceValueAsString()) && string.IsNullOrEmpty(eventForm.EditTexts[nameItemUid].GetDataSourceValueAsString()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Must be overridden in order to use the IL.EventHandler.EventItem function
        /// Is called if the current module reacts on the triggered event and if the function has been correctly setup
        /// Shall take care of the triggered event
        /// </summary>
        /// <param name="pVal">The event arguments</param>
        /// <param name="eventForm">The event form</param>
        public override void EventItem(B1ItemEvent pVal, SBO.UI.B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // Null configuration means neither quick create runs. Each of the two blocks below
            // checks its own Use flag, so one event can go through both switches.
            var configuration = ConfigurationController.GetConfiguration();

            if (configuration == null)
            {
                return;
            }

            if (configuration.QuickCreate != null && configuration.QuickCreate.Use)
            {
                switch (pVal.FormTypeEx)
                {
                    case "134":
                        // The two string arguments are the item uids of the code field and the
                        // name field on that form type. They are passed to ShouldReact and must
                        // match real edit texts, or the lookup fails.
                        OpenQuickCreateBusinessPartner(pVal, eventForm, "5", "7", SAPbobsCOM.BoCardTypes.cCustomer, Model.AllowedBusinessPartnerTypes.All);
                        break;

                    case "651":
                        OpenQuickCreateBusinessPartner(pVal, eventForm, "9", "9", SAPbobsCOM.BoCardTypes.cLid, Model.AllowedBusinessPartnerTypes.All);
                        break;

                    case "60110":
                        OpenQuickCreateBusinessPartner(pVal, eventForm, "14", "79", SAPbobsCOM.BoCardTypes.cCustomer, Model.AllowedBusinessPartnerTypes.OnlyCustomers);
                        break;

                    case "60150":
                        OpenQuickCreateBusinessPartner(pVal, eventForm, "48", "49", SAPbobsCOM.BoCardTypes.cCustomer, Model.AllowedBusinessPartnerTypes.OnlyCustomers);
                        break;
                    
                    case "60126":
                        OpenQuickCreateBusinessPartner(pVal, eventForm, "2", "4", SAPbobsCOM.BoCardTypes.cCustomer, Model.AllowedBusinessPartnerTypes.OnlyCustomers);                        
                        break;

                    case "320":
                        OpenQuickCreateBusinessPartner(pVal, eventForm, "9", "11", SAPbobsCOM.BoCardTypes.cCustomer, Model.AllowedBusinessPartnerTypes.LeadsAndCustomers);
                        break;

                    // Option button "56" chooses customer mode. Otherwise this form defaults to
                    // suppliers. Both cases use the same code and name items.
                    case "170":
                        if (eventForm.OptionBtns["56"].Selected)
                        {
                            OpenQuickCreateBusinessPartner(pVal, eventForm, "5", "32", SAPbobsCOM.BoCardTypes.cCustomer, Model.AllowedBusinessPartnerTypes.OnlyCustomers);                             
                            break;
                        }

                        OpenQuickCreateBusinessPartner(pVal, eventForm, "5", "32", SAPbobsCOM.BoCardTypes.cSupplier, Model.AllowedBusinessPartnerTypes.OnlySuppliers);
                        break;

                    case "426":
                        if (eventForm.OptionBtns["57"].Selected)
                        {
                            OpenQuickCreateBusinessPartner(pVal, eventForm, "5", "32", SAPbobsCOM.BoCardTypes.cSupplier, Model.AllowedBusinessPartnerTypes.OnlySuppliers);                             
                            break;
                        }

                        OpenQuickCreateBusinessPartner(pVal, eventForm, "5", "32", SAPbobsCOM.BoCardTypes.cSupplier, Model.AllowedBusinessPartnerTypes.OnlySuppliers);                                 
                        break;

                    default:
                        // Form types with no case of their own are checked against the sales and
                        // purchase document groups. Sales forms 149 and 139 also allow leads;
                        // other sales documents allow only customers.
                        if (pVal.IsFormTypeSalesDocument)
                        {
                            switch (pVal.FormTypeEx)
                            {
                                case "149":
                                case "139":
                                    OpenQuickCreateBusinessPartner(pVal, eventForm, "4", "54", SAPbobsCOM.BoCardTypes.cCustomer, Model.AllowedBusinessPartnerTypes.LeadsAndCustomers);
                                    break;
                                default:
                                    OpenQuickCreateBusinessPartner(pVal, eventForm, "4", "54", SAPbobsCOM.BoCardTypes.cCustomer, Model.AllowedBusinessPartnerTypes.OnlyCustomers);
                                    break;
                            }
                        }
                        else if (pVal.IsFormTypePurchaseDocument)
                        {
                            OpenQuickCreateBusinessPartner(pVal, eventForm, "4", "54", SAPbobsCOM.BoCardTypes.cSupplier, Model.AllowedBusinessPartnerTypes.OnlySuppliers);
                        }

                        break;
                }                
            }

            if (configuration.QuickCreateItem != null && configuration.QuickCreateItem.Use)
            {                
                switch (pVal.FormTypeEx)
                {
                    case "150":                        
                            if (IsEndPressedInAddMode(pVal) && ShouldReact(pVal, eventForm, "5", "7"))
                            {
                                OpenQuickCreateItem(eventForm);
                            }

                        break;
                    default:
                        if (pVal.IsFormTypePurchaseDocument || pVal.IsFormTypeSalesDocument)
                        {
                            if (pVal.IsFormModeAdd || pVal.IsFormModeOK || pVal.IsFormModeUpdate)
                            {
                                try
                                {
                                    // The dialog opens only in the before-action phase of an End
                                    // key press in column "1" of matrix "38". Any exception is
                                    // caught so that a failure only shows in the status bar and
                                    // the log, and never reaches the document event.
                                    if (pVal.BeforeAction && pVal.ItemUID == "38" && pVal.EventType == SAPbouiCOM.BoEventTypes.et_KEY_DOWN && pVal.ColUID == "1" && pVal.CharPressed == 35)
                                    {
                                        OpenQuickQreateItemFromDocumentsMatrix(pVal, eventForm);
                                    }
                                }
                                catch (Exception e)
                                {
                                    SBO.UI.Notification.StatusbarError("Error loading Quick Create Item (" + e.Message + ")");
                                    SBO.Logging.Log.WriteDefaultLogEntry("Error in quick create: " + e);
                                }
                            }
                        }

                        break;
                }
            }
        }
        #endregion

        /// <summary>The open quick qreate item from documents matrix.</summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        private static void OpenQuickQreateItemFromDocumentsMatrix(B1ItemEvent pVal, SBO.UI.B1Form eventForm)
        {
            SBO.UI.FormItems.B1Matrix matrix = eventForm.Matrixes["38"];

            // The row's data must be loaded into the data source before the column value can be
            // read. Without this, the check would see whichever line was loaded last.
            matrix.GetLineData(pVal.Row);
            // Opens only on a row whose column "1" is empty, so a line that already has a value is
            // never replaced.
            if (matrix.Columns["1"].GetDataSourceValueAsString() == string.Empty)
            {
                QuickCreateItemForm.OpenForm(eventForm.UniqueID);
            }
        }

        /// <summary>The open quick create business partner.</summary>
        /// <param name="pVal">The p val.</param>
        /// <param name="eventForm">The event form.</param>
        /// <param name="bpCodeEditTextUid">The bp code edit text uid.</param>
        /// <param name="bpNameEditTextUid">The bp name edit text uid.</param>
        /// <param name="defaultCardType">The default Card Type.</param>
        /// <param name="allowedBusinessPartnerTypes">The allowed Business Partner Types.</param>
        private static void OpenQuickCreateBusinessPartner(B1ItemEvent pVal, SBO.UI.B1Form eventForm, string bpCodeEditTextUid, string bpNameEditTextUid, SAPbobsCOM.BoCardTypes defaultCardType, Model.AllowedBusinessPartnerTypes allowedBusinessPartnerTypes)
        {
            if (IsEndPressedInAddMode(pVal) && ShouldReact(pVal, eventForm, bpCodeEditTextUid, bpNameEditTextUid))
            {
                try
                {
                    // Errors while opening are shown in the status bar and logged instead of being
                    // thrown into the UI event loop.
                    QuickCreateBusinessPartnerForm.OpenForm(eventForm.UniqueID, defaultCardType, allowedBusinessPartnerTypes);
                }
                catch (Exception e)
                {
                    SBO.UI.Notification.StatusbarError(string.Format("Error loading Quick Create BP ({0})", e.Message));
                    SBO.Logging.Log.WriteDefaultLogEntry(string.Format("Error in quick create: {0}", e));
                }
            }
        }

        /// <summary>
        /// The open quick create item.
        /// </summary>
        /// <param name="eventForm">
        /// The event form.
        /// </param>
        private static void OpenQuickCreateItem(SBO.UI.B1Form eventForm)
        {
            try
            {
                QuickCreateItemForm.OpenForm(eventForm.UniqueID);
            }
            catch (Exception e)
            {
                SBO.UI.Notification.StatusbarError(string.Format("Error loading Quick Create Item ({0})", e.Message));
                SBO.Logging.Log.WriteDefaultLogEntry(string.Format("Error in quick create: {0}", e));
            }
        }

        /// <summary>Is called if the system creates the main menu items
        /// Shall set up new menu items for the Sap Business One Application main menu</summary>
        public override void SetupMenuItems()
        {
            base.SetupMenuItems();

            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_23_QCCONF", QuickCreate.LRF.Translation.QuickCreateConfiguration);
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_23_DC", QuickCreate.LRF.Translation.QuickCreateDataCleaner);
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_23_SBPUIDF", QuickCreate.LRF.Translation.QuickCreateMatchBpWithUid);
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_23_B1BPIMP", QuickCreate.LRF.Translation.QuickCreateBPImport);
        }

        /// <summary>
        /// Must be overridden in order to use the SetupData function
        /// Is called only if the SetupData function exists or throws an exception
        /// Shall setup new database entries which can be used for the complete framework
        /// </summary>
        public override void SetupData()
        {
            base.SetupData();            
            BusinessPartnerFieldsController.CreateDefaultData();
            // Calling this here ensures the configuration is loaded or created during setup, even
            // though the result is not used.
            ConfigurationController.GetConfiguration();
            ProviderController.CreateDefaultData();
        }

        /// <summary>Must be overridden in order to use the FillEventType function
        /// Is called if the current module reacts on the beforeAction and/or the action part of the triggered event and if the function has been correctly setup
        /// Returns the event filter of the current module</summary>
        /// <returns>The eventfilter for the current addon.</returns>
        public override AddonEventFilter SetupEventFilter()
        {
            // A form type that is not listed here never reaches EventItem for key presses, so a
            // new form in the switch above must be added here as well.
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_KEY_DOWN, new[] { "134", "651", "60110", "60126", "60150", "320", "150", "60091", "65300", "65308", "140", "139", "180", "179", "149", "133", "60090", "60092", "65309", "65301", "141", "540000988", "142", "181", "182", "143", "170", "426", "BOY_23_CZF", "BOY_23_NSRF" });

            // et_COMBO_SELECT is added twice with different form types.
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_COMBO_SELECT, new[] { "BOY_23_01", "BOY_23_DWF", "BOY_23_SBPUIDFF" });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, new[] { "BOY_23_01", "BOY_23_02", "BOY_23_QCC", "BOY_23_BPCF", "BOY_QCPCF_NN", "BOY_23_SRF", "BOY_QCPCF_BROENNOEY", "BOY_23_DWF", "BOY_23_SBPUIDFF", "BOY_23_QTG", "BOY_23_CZF", "BOY_23_NSRF", "BOY_23_NFLF", NnmCampaignForm.FormType, "BOY_23_NNMCF", "BOY_23_CHCFORM", "BOY_23_GRAYDON" });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_CLICK, new[] { "BOY_23_QCC", "BOY_23_BPCF", "BOY_23_SRF", "BOY_23_NSRF" });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_VALIDATE, new[] { "BOY_23_02", "BOY_23_DWF", "BOY_23_QTG", NnmCampaignForm.FormType });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_RIGHT_CLICK, new[] { "BOY_23_02", "BOY_23_01", "134" });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_COMBO_SELECT, new[] { "BOY_23_02", NnmCampaignForm.FormType });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_DOUBLE_CLICK, new[] { "BOY_23_SRF", "BOY_23_QTG", "BOY_23_CZF" });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_UNLOAD, new[] { "BOY_23_DWF", "BOY_23_SBPUIDFF" });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_LOAD, new[] { "134" });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_RESIZE, new[] { "BOY_23_SBPUIDFF", "BOY_23_SRF", "BOY_23_CZF", "BOY_23_NSRF" });
            this.EventFilter.Add(SAPbouiCOM.BoEventTypes.et_MENU_CLICK, new[] { "BOY_23_NNMCF" });                        
            return this.EventFilter;
        }

        /// <summary>
        /// Must be overridden in order to use the SetupTables function
        /// Is called only if the SetupTables function exists or throws an exception
        /// Shall setup new database tables which must be used for the complete framework
        /// </summary>
        /// <param name="metadataChanges">If metadata changes was triggered (output) <see cref="bool"/></param>
        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);
            // These tables must be created in SetupTables before SetupFields adds UDFs to them.
            // The metadataChanges flag is set by ref whenever something is created.
            UserDefinedTables.Add("BOY_23_QCCFG", "Quick Create configuration", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add("BOY_23_QCCBF", "Quick Create Cust. Bp Fields", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add("BOY_23_QCXH", "Quick Create XML hash", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add("BOY_23_QCP", "Quick Create Providers", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add("BOY_23_QCPI", "Quick Create Provider Id", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        /// <summary>
        /// Must be overridden in order to use the SetupFields function
        /// Is called only if the SetupFields function exists or throws an exception
        /// Shall setup new Fields(UDFs) in the database which must be used for the complete framework
        /// </summary>
        /// <param name="metadataChanges">If metadata changes was triggered (output) <see cref="bool"/></param>
        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);

            // Setup Configuration Fields.
            UserDefinedFields.AddAlphaRegular("BOY_23_QCCFG", "BOY_UCCBP", "Use QC BP", 1, "Y", false, ref metadataChanges);       
            // Unlike its neighbours, this field passes true as the last flag.
            UserDefinedFields.AddAlphaRegular("BOY_23_QCCFG", "BOY_BP_UBTANDST", "Use QC BP - Both BT and ST", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCCFG", "BOY_UCCITM", "Use QC Item", 1, "Y", false, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCCFG", "BOY_BP_CFTID", "Check FedTaxId Duplicates", 1, "N", false, ref metadataChanges);

            // Setup Customer Fields UDFs.
            UserDefinedFields.AddAlphaRegular("BOY_23_QCCBF", "BOY_ITEMUID", "Item Uid", 10, string.Empty, false, ref metadataChanges);
            // The numeric size of 3 allows positions up to 999, the value left out of the feedback
            // count.
            UserDefinedFields.AddNumeric("BOY_23_QCCBF", "BOY_POSITION", "Position", 3, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCCBF", "BOY_UDF", "Udf", 20, string.Empty, false, ref metadataChanges);

            // Setup XML configuration fields.
            UserDefinedFields.AddAlphaRegular("BOY_23_QCXH", "BOY_XMLLI", "Language", 3, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCXH", "BOY_DBNAME", "Database Name", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCXH", "BOY_XMLHASH", "Xml Hash", 254, ref metadataChanges);

            // Setup Provider UDFs.
            UserDefinedFields.AddAlphaRegular("BOY_23_QCP", "BOY_ISACTIVE", "Provider Active", 1, "N", false, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCP", "BOY_ISDEFAULT", "Is default", 1, "N", false, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCP", "BOY_SEARCHPRIVATE", "Search Private", 1, "N", false, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCP", "BOY_SEARCHBUSINESS", "Search Company", 1, "N", false, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCP", "BOY_NNACCESSKEY", "NN Access key", 254, string.Empty, false, ref metadataChanges);            
            UserDefinedFields.AddAlphaRegular("BOY_23_QCP", "BOY_KRAKUSERNAME", "Username", 254, string.Empty, false, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCP", "BOY_KRAKPASSWORD", "Password", 254, string.Empty, false, ref metadataChanges);

            // Setup Company House UDFs.
            UserDefinedFields.AddAlphaRegular("BOY_23_QCP", "BOY_COMPSTATSEARCH", "Company Status Search Enabled", 1, "N", false, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_23_QCP", "BOY_TRANSID", "Company House TransactionId", 11, ref metadataChanges);

            // Setting Provider Id UDF.
            UserDefinedFields.AddAlphaRegular("BOY_23_QCPI", "BOY_PROVIDER", "Provider Code", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCPI", "BOY_BPPROVIDERUID", "Bp Provider Uid", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_23_QCPI", "BOY_LASTUPDATED", "Last Updated", 100, ref metadataChanges);
            // The length of 15 matches the code field of OCRD.
            UserDefinedFields.AddAlphaRegular("BOY_23_QCPI", "BOY_BPCODE", "BP Code", 15, ref metadataChanges);

            // Setting Company Status UDF on OCRD
            UserDefinedFields.AddAlphaRegular("OCRD", "BOY_23_QCCS", "Quick Create Company Status", 254, ref metadataChanges);
            // The field allows only Y and N.
            UserDefinedFields.AddAlphaRegular("OCRD", "BOY_23_ADPRTCD", "Quick Create Ad Protected", 1, new SBO.DI.Metadata.UserDefinedFieldsValidValues() { { "Y", "Yes" }, { "N", "No" } }, ref metadataChanges);
        }

        /// <summary>
        /// Determines whether [is end pressed in add mode] [the specified p val].
        /// </summary>
        /// <param name="pVal">The p val.</param>
        /// <returns>True if it is</returns>
        private static bool IsEndPressedInAddMode(B1ItemEvent pVal)
        {
            // Reacts only in the before-action phase, only in Add mode, and only for key code 35,
            // which is the End key. An End press in Find or OK mode, or after the key has been
            // handled, never opens a dialog.
            return pVal.BeforeAction && pVal.IsFormModeAdd && pVal.CharPressed == 35;
        }

        /// <summary>
        /// Toggles the select column of all grid rows.
        /// Either selects all rows or deselects all rows.
        /// </summary>
        /// <param name="eventForm">
        /// The event form.
        /// </param>
        /// <param name="grid">
        /// The grid.
        /// </param>
        /// <param name="colUid">
        /// The col uid.
        /// </param>
        public static void HandleSelectAll(SBO.UI.B1Form eventForm, SBO.UI.FormItems.B1Grid grid, string colUid)
        {
            // Freezing stops the grid from redrawing row by row while the whole table is reloaded
            // from XML.
            eventForm.Freeze();
            SBO.UI.FormItems.B1DataTable dataTable = grid.DataTable;
            string xmlData = dataTable.SerializeAsXml(SAPbouiCOM.BoDataTableXmlSelect.dxs_DataOnly);
            // The pattern must match the exact element text that dxs_DataOnly serialization writes
            // for a cell, including the column uid. If the format differs, nothing is replaced and
            // the grid reloads unchanged.
            string selectAllString = "<ColumnUid>" + colUid + "</ColumnUid><Value>Y</Value>";
            string deselectAllString = "<ColumnUid>" + colUid + "</ColumnUid><Value>N</Value>";

            // This is a toggle on the serialized data. If even one row holds Y in the column,
            // every Y becomes N. Only when no row is Y do the N values become Y. For example, Y,
            // N, N becomes N, N, N, and pressing again gives Y, Y, Y. Cells with any other value,
            // or an empty value, are left unchanged.
            if (xmlData.Contains(selectAllString))
            {
                SBO.UI.Notification.StatusbarWarning(QuickCreate.LRF.Translation.DeselectingData);
                xmlData = xmlData.Replace(selectAllString, deselectAllString);
            }
            else
            {
                SBO.UI.Notification.StatusbarWarning(QuickCreate.LRF.Translation.SelectingData);
                xmlData = xmlData.Replace(deselectAllString, selectAllString);
            }

            dataTable.LoadSerializedXml(SAPbouiCOM.BoDataTableXmlSelect.dxs_DataOnly, xmlData);
            eventForm.UnFreeze();         
            SBO.UI.Notification.StatusbarClear();
        }
    }
}
