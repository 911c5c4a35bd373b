/*
 * Shows a dialog that asks for the values of up to twenty placeholders, [%0] to [%19], in a
 * configured SQL report, then runs the report with them. OpenForm builds or reuses the dialog
 * through DesignForm and shows one row per placeholder found in the SQL, using CreateSqlVar and
 * GetTypeAndDescriptionForVar. It stores the SQL, title, function code and parent form in user
 * datasources on the dialog. When OK is pressed, EventItem calls LaunchSqlReportWithVars, which
 * reads those datasources back, fills in each value through GetVarData and opens a grid or chart
 * report. A right-click entry lets a super user open the report's configuration.
 */
namespace UniversalFunctions.Functions.SqlReport.View
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    using SBO.AddonLogic;
    using SBO.AddonLogic.Model;
    using SBO.AddonLogic.View;
    using static SBO.Businesslogic.ValidValuesHelper;
    using SBO.DataAccess;
    using SBO.Enviroment;
    using SBO.ID;
    using SBO.UI;
    using SBO.UI.Events;
    using SBO.UI.FormItems;

    using Shared.Control;

    using UniversalFunctions.Control;
    using UniversalFunctions.Functions.SqlReport.Control;
    using UniversalFunctions.Functions.SqlReport.Model;
    using UniversalFunctions.LRF;
    using UniversalFunctions.Model;
    using UniversalFunctions.View;

    using BoDataType = SAPbouiCOM.BoDataType;
    using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;
    using BoObjectTypes = SAPbobsCOM.BoObjectTypes;

    #endregion

    /// <summary>
    /// Contains the functionality for the sql report variable definitions.
    /// </summary>
    public class SqlReportVarsForm : ModuleFormAdapter
    {
        #region Constants and Fields

        /// <summary>
        /// The form type.
        /// </summary>
        public const string FormType = "BOY_41_SQLREPORTVAR";
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="addonData">
        /// Data specific for the current add-on.
        /// </param>
        public SqlReportVarsForm(AddonData addonData)
            : base(addonData)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Handles the item events
        /// </summary>
        /// <param name="pVal">
        /// The event details.
        /// </param>
        /// <param name="eventForm">
        /// The form that received the event.
        /// </param>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handling runs for every item event, including the ones this method ignores
            // after the checks below.
            base.EventItem(pVal, eventForm);

            // A null set means no form types were registered for this function, and the Contains
            // call below would otherwise be made on null.
            if (Module.PossibleSqlReportVarFormTypes == null)
            {
                // Function is not active - need no handling.
                return;
            }

            // The dialog's type is FormType plus a suffix chosen by the caller, so several
            // variants can exist; only events from a type in this set are handled here.
            if (!Module.PossibleSqlReportVarFormTypes.Contains(pVal.FormTypeEx))
            {
                // We are in the wrong form.
                return;
            }

            // The OK check comes first and returns at once, because LaunchSqlReportWithVars closes
            // this dialog and no later branch should run on a closed form.
            if (pVal.IsItemPressed(View.SqlReportVarsForm.Buttons.Ok))
            {
                // OK button has to do with opening the sql report with vars.
                LaunchSqlReportWithVars(eventForm);
                return;
            }

            // Each edit is checked only with its own list uid. These twenty pairs must match the
            // pairs CreateSqlVar uses when it attaches a list to an edit, or a pick would never
            // reach SetChooseFromList.
            if (pVal.IsChooseFromList(EditText.Var0, ChooseFromList.Var0) ||
                pVal.IsChooseFromList(EditText.Var1, ChooseFromList.Var1) ||
                pVal.IsChooseFromList(EditText.Var2, ChooseFromList.Var2) || 
                pVal.IsChooseFromList(EditText.Var3, ChooseFromList.Var3) ||
                pVal.IsChooseFromList(EditText.Var4, ChooseFromList.Var4) || 
                pVal.IsChooseFromList(EditText.Var5, ChooseFromList.Var5) || 
                pVal.IsChooseFromList(EditText.Var6, ChooseFromList.Var6) || 
                pVal.IsChooseFromList(EditText.Var7, ChooseFromList.Var7) || 
                pVal.IsChooseFromList(EditText.Var8, ChooseFromList.Var8) || 
                pVal.IsChooseFromList(EditText.Var9, ChooseFromList.Var9) || 
                pVal.IsChooseFromList(EditText.Var10, ChooseFromList.Var10) || 
                pVal.IsChooseFromList(EditText.Var11, ChooseFromList.Var11) || 
                pVal.IsChooseFromList(EditText.Var12, ChooseFromList.Var12) || 
                pVal.IsChooseFromList(EditText.Var13, ChooseFromList.Var13) || 
                pVal.IsChooseFromList(EditText.Var14, ChooseFromList.Var14) || 
                pVal.IsChooseFromList(EditText.Var15, ChooseFromList.Var15) || 
                pVal.IsChooseFromList(EditText.Var16, ChooseFromList.Var16) ||  
                pVal.IsChooseFromList(EditText.Var17, ChooseFromList.Var17) || 
                pVal.IsChooseFromList(EditText.Var18, ChooseFromList.Var18) || 
                pVal.IsChooseFromList(EditText.Var19, ChooseFromList.Var19))
            {
                // This is a chose from list after user has made a selection.
                SetChooseFromList(pVal, eventForm);
                return;
            }

            // Linked buttons are handled in the Before phase so that ActivateLinkedButton can
            // clear BubbleEvent and replace the default action. Each button is passed the edit of
            // the same index, the same pairing DesignForm sets up.
            if (pVal.IsItemPressed(LinkedButton.Var0, EventState.Before))
            {
                // This is linkbutton of edit0.
                ActivateLinkedButton(pVal, eventForm, EditText.Var0);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var1, EventState.Before))
            {
                // This is linkbutton of edit1.
                ActivateLinkedButton(pVal, eventForm, EditText.Var1);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var2, EventState.Before))
            {
                // This is linkbutton of edit2.
                ActivateLinkedButton(pVal, eventForm, EditText.Var2);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var3, EventState.Before))
            {
                // This is linkbutton of edit3.
                ActivateLinkedButton(pVal, eventForm, EditText.Var3);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var4, EventState.Before))
            {
                // This is linkbutton of edit4.
                ActivateLinkedButton(pVal, eventForm, EditText.Var4);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var5, EventState.Before))
            {
                // This is linkbutton of edit5.
                ActivateLinkedButton(pVal, eventForm, EditText.Var5);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var6, EventState.Before))
            {
                // This is linkbutton of edit6.
                ActivateLinkedButton(pVal, eventForm, EditText.Var6);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var7, EventState.Before))
            {
                // This is linkbutton of edit7.
                ActivateLinkedButton(pVal, eventForm, EditText.Var7);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var8, EventState.Before))
            {
                // This is linkbutton of edit8.
                ActivateLinkedButton(pVal, eventForm, EditText.Var8);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var9, EventState.Before))
            {
                // This is linkbutton of edit9.
                ActivateLinkedButton(pVal, eventForm, EditText.Var9);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var10, EventState.Before))
            {
                // This is linkbutton of edit10.
                ActivateLinkedButton(pVal, eventForm, EditText.Var10);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var11, EventState.Before))
            {
                // This is linkbutton of edit11.
                ActivateLinkedButton(pVal, eventForm, EditText.Var11);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var12, EventState.Before))
            {
                // This is linkbutton of edit12.
                ActivateLinkedButton(pVal, eventForm, EditText.Var12);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var13, EventState.Before))
            {
                // This is linkbutton of edit13.
                ActivateLinkedButton(pVal, eventForm, EditText.Var13);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var14, EventState.Before))
            {
                // This is linkbutton of edit14.
                ActivateLinkedButton(pVal, eventForm, EditText.Var14);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var15, EventState.Before))
            {
                // This is linkbutton of edit15.
                ActivateLinkedButton(pVal, eventForm, EditText.Var15);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var16, EventState.Before))
            {
                // This is linkbutton of edit16.
                ActivateLinkedButton(pVal, eventForm, EditText.Var16);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var17, EventState.Before))
            {
                // This is linkbutton of edit17.
                ActivateLinkedButton(pVal, eventForm, EditText.Var17);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var18, EventState.Before))
            {
                // This is linkbutton of edit18.
                ActivateLinkedButton(pVal, eventForm, EditText.Var18);
                return;
            }

            if (pVal.IsItemPressed(LinkedButton.Var19, EventState.Before))
            {
                // This is linkbutton of edit19.
                ActivateLinkedButton(pVal, eventForm, EditText.Var19);
                return;
            }
        }

        /// <summary>
        /// Sets the selected value from chose from list to the correct edit.
        /// </summary>
        /// <param name="pVal">
        /// The event.
        /// </param>
        /// <param name="eventForm">
        /// The event form.
        /// </param>
        private static void SetChooseFromList(B1ItemEvent pVal, B1Form eventForm)
        {
            // ItemUID is the edit the list was opened from, so the picked value goes back into the
            // field of the same variable, whichever of the twenty it is.
            B1EditText edit = eventForm.EditTexts[pVal.ItemUID];
            // The list's object type was set by CreateSqlVar from the variable definition, and
            // here it decides which column of the selected row is copied.
            string chooseFromList = eventForm.ChooseFromLists[pVal.ChooseFromListUID].ObjectType;
            switch (chooseFromList)
            {
                // This list of types, together with the "30" case, matches the cases of
                // ActivateLinkedButton one for one. For these types the stored value is a document
                // number, which the link later turns back into an entry key. Keep both lists in
                // step when adding a type.
                case "14":
                case "15":
                case "203":
                case "13":
                case "17":
                case "23":
                case "16":
                case "19":
                case "204":
                case "20":
                case "18":
                case "22":
                case "540000006":
                case "21":
                case "24":
                case "46":
                case "59":
                case "60":
                case "202":
                    // SetDatasourceValue writes to the bound datasource, which is what GetVarData
                    // reads at launch, so the edit's text and the report value stay the same.
                    edit.SetDatasourceValue(pVal.SelectedObjects.GetValueAsString("DocNum"));
                    break;
                // This type stores the Number column, which is the field name
                // GetTypeAndDescriptionForVar gives to OJDT.
                case "30":
                    edit.SetDatasourceValue(pVal.SelectedObjects.GetValueAsString("Number"));
                    break;
                // Any other type, such as the one set for OCRD, stores the first column of the
                // selection.
                default:
                    edit.SetDatasourceValue(pVal.SelectedObjects.GetValueAsString(0));
                    break;
            }
        }
        /// <summary>
        /// Extends disable right click option    
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="eventForm"></param>
        public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
            // The base right-click handling always runs, and the super-user branch below only adds
            // to it.
            base.EventRightClick(pVal, eventForm);
            // Only users who pass this check get the extra menu entry. For everyone else, nothing
            // beyond the base handling happens.
            if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser())
            {
                var eventFormTypeEx = eventForm.TypeEx;
                // On dialog types that are not registered, or when no types are registered at all,
                // no entry is added or removed.
                if (Module.PossibleSqlReportVarFormTypes == null || !Module.PossibleSqlReportVarFormTypes.Contains(eventFormTypeEx))
                {
                    return;
                }

                // In the before-action event the entry is added under the parent item returned by
                // RightClickController, and the method returns so the removal below does not run
                // in the same event.
                if (pVal.BeforeAction)
                {
                    string menuSeperator = AddonData.GetAddonResourceFolder();
                    // The icon path is the add-on's resource folder followed by
                    // edit_sql_report.bmp.
                    string iconString = string.Format("{0}\\edit_sql_report.bmp", menuSeperator);
                    // The uid BOY_41_EQSLVR added here is the one EventMenu listens for and the
                    // one removed in the after-action event.
                    RightClickController.GetRightClickMenuItemParent().AddMenuItem("BOY_41_EQSLVR", Translation.EditThisSqlReportConfiguration, iconString);
                    return;
                }

                // The after-action event removes the entry again, so the entry added in the before
                // phase does not stay behind.
                B1MenuItem.RemoveMenuItem("BOY_41_EQSLVR");
            }
        }

        /// <summary>
        /// Extends Edit sql report configuration selection.
        /// </summary>
        /// <param name="pVal">
        /// The event.
        /// </param>
        /// <param name="eventForm">
        /// The event form.
        /// </param>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            // The base menu handling runs first, and the check below only reacts to the entry
            // added by EventRightClick.
            base.EventMenu(pVal, eventForm);
            string menuSelection = pVal.MenuUID;
            // Only the after-action event opens the configuration, so the selection is acted on
            // once. The form type is not checked here, only the menu uid.
            if (menuSelection == "BOY_41_EQSLVR" && !pVal.BeforeAction)
            {
                OpenUniversalFunction(eventForm);
            }
        }

        

        /// <summary>
        /// Opens the Universal Function from the current form 
        /// </summary>
        /// <param name="eventForm">The form</param>
        private static void OpenUniversalFunction(B1Form eventForm)
        {
            // The literal BOY_141 is the same uid as Userdatasource.UniversalFunctionCode, which
            // OpenForm fills with the function code. The two must stay equal, or the wrong or an
            // empty code is passed.
            ConfigurationForm.OpenForm(eventForm.UserDatasources["BOY_141"].ValueAsString);
        }

        #region ActivateLinkedButton

        /// <summary>
        /// Activates the linked button.
        /// </summary>
        /// <param name="pVal">
        /// The event that occurred.
        /// </param>
        /// <param name="eventForm">
        /// The form on which the event occurred.
        /// </param>
        /// <param name="editUid">
        /// The uid of the edit text box that the linked button should activate.
        /// </param>
        private static void ActivateLinkedButton(B1ItemEvent pVal, B1Form eventForm, string editUid)
        {
            // CreateSqlVar attaches a list to the edit only when the variable's definition names a
            // table with an object type.
            string chooseFromListUid = eventForm.EditTexts[editUid].ChooseFromListUID;
            // With no list there is nothing to resolve. BubbleEvent is left as it is, so the press
            // goes on to its default handling.
            if (string.IsNullOrEmpty(chooseFromListUid))
            {
                return;
            }

            // The list's object type chooses the lookup below, and it is the same type
            // SetChooseFromList used to decide which column to store.
            string objectType = eventForm.ChooseFromLists[chooseFromListUid].ObjectType;
            // The edit holds the number the user typed or picked, not the internal key, so every
            // case below first looks up the matching DocEntry and then opens the object with it.
            string valueAsString = eventForm.EditTexts[editUid].ValueAsString;
            // Object types not listed here get no special handling, and the event keeps bubbling
            // to the default linked-button action.
            switch (objectType)
            {
                case "14":
                case "15":
                case "203":
                case "13":
                case "17":
                case "23":
                case "16":
                case "19":
                case "204":
                case "20":
                case "18":
                case "22":
                case "540000006":
                case "21":
                    {
                        // The cast relies on the type string being the numeric value of a
                        // BoObjectTypes member, which tells the document lookup which kind of
                        // document to search.
                        var boObject = (BoObjectTypes)Convert.ToInt32(objectType);
                        eventForm.ActivateUniversalLinkButton(objectType, SBO.DI.B1BusinessObjects.Documents.GetDocEntryFromDocNumber(boObject, valueAsString));
                        // Clearing BubbleEvent in the Before phase stops the default action, so
                        // the object is opened only through ActivateUniversalLinkButton with the
                        // looked-up key.
                        pVal.BubbleEvent = false;
                        break;
                    }

                case "30":
                    // Journal entries have their own helper that takes an integer, so the edit's
                    // text must parse as an integer here, just as in the 202 case below.
                    eventForm.ActivateUniversalLinkButton(objectType, SBO.DI.B1BusinessObjects.JournalEntries.GetDocEntryFromDocNum(Convert.ToInt32(valueAsString)));
                    pVal.BubbleEvent = false;
                    break;
                // For incoming payments the enum is passed explicitly instead of being cast from
                // the type string, and the lookup goes through the payment helper.
                case "24":
                    eventForm.ActivateUniversalLinkButton(objectType, SBO.DI.B1BusinessObjects.Payments.GetDocEntryFromDocNumber(BoObjectTypes.oIncomingPayments, valueAsString));
                    pVal.BubbleEvent = false;
                    break;
                // Vendor payments use the same payment helper with their own enum value.
                case "46":
                    eventForm.ActivateUniversalLinkButton(objectType, SBO.DI.B1BusinessObjects.Payments.GetDocEntryFromDocNumber(BoObjectTypes.oVendorPayments, valueAsString));
                    pVal.BubbleEvent = false;
                    break;
                // Inventory entries go through the general document lookup, with the enum given
                // explicitly.
                case "59":
                    eventForm.ActivateUniversalLinkButton(objectType, SBO.DI.B1BusinessObjects.Documents.GetDocEntryFromDocNumber(BoObjectTypes.oInventoryGenEntry, valueAsString));
                    pVal.BubbleEvent = false;
                    break;
                case "60":
                    eventForm.ActivateUniversalLinkButton(objectType, SBO.DI.B1BusinessObjects.Documents.GetDocEntryFromDocNumber(BoObjectTypes.oInventoryGenExit, valueAsString));
                    pVal.BubbleEvent = false;
                    break;
                // Production orders use their own helper, which takes an integer, so the edit's
                // value must parse as an integer.
                case "202":
                    eventForm.ActivateUniversalLinkButton(objectType, SBO.DI.B1BusinessObjects.ProductionOrders.GetDocEntryFromDocNum(Convert.ToInt32(valueAsString)));
                    pVal.BubbleEvent = false;
                    break;
            }
        }

        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Designs the form (checks whether it already exists in memory).
        /// </summary>
        /// <param name="formTypeSuffix">
        /// The form type suffix.
        /// </param>
        /// <returns>
        /// The designed from.
        /// </returns>
        private static B1Form DesignForm(string formTypeSuffix)
        {
            // GetFromXml finds a layout only if SaveToXML below stored one for this exact type
            // name. Each suffix therefore gets its own saved layout, and null means it has to be
            // built.
            B1Form form = B1Form.GetFromXml(FormType + formTypeSuffix);
            if (form != null)
            {
                // Form already exists.
                return form;
            }

            // Form doesn't exist, so build it from start.
            form = new B1Form(Translation.DefineSurveyVariables, FormType + formTypeSuffix, BoFormBorderStyle.fbs_FixedNoTitle, 350, 170);
            form.AddUniversalLinkButton();
            // These five datasources carry the state from OpenForm to LaunchSqlReportWithVars. The
            // per-variable datasources are created later in CreateSqlVar, and only for the
            // variables the SQL uses.
            form.UserDatasources.Add(Userdatasource.SelectDataParentFormUid, BoDataType.dt_SHORT_TEXT, 254);
            form.UserDatasources.Add(Userdatasource.UniversalFunctionCode, BoDataType.dt_SHORT_TEXT, 30);
            form.UserDatasources.Add(Userdatasource.FormTypeSuffix, BoDataType.dt_SHORT_TEXT, 254);
            // Title and SQL are long text with no length argument, unlike the short-text fields
            // above, which are limited to 254 and 30 characters.
            form.UserDatasources.Add(Userdatasource.Title, BoDataType.dt_LONG_TEXT);
            form.UserDatasources.Add(Userdatasource.SqlToExecute, BoDataType.dt_LONG_TEXT);

            // Create 20 vars controls.
            // 20 static texts identifying the vars.
            B1StaticText staticText0 = form.StaticTexts.Add(StaticText.Var0, Translation.Variable + " 0", 150);
            // Rows for all twenty variables are created up front. OpenForm later shows only the
            // rows whose placeholder occurs in the SQL, so one saved layout works for any query.
            B1StaticText staticText1 = form.StaticTexts.Add(StaticText.Var1, Translation.Variable + " 1", 150);
            B1StaticText staticText2 = form.StaticTexts.Add(StaticText.Var2, Translation.Variable + " 2", 150);
            B1StaticText staticText3 = form.StaticTexts.Add(StaticText.Var3, Translation.Variable + " 3", 150);
            B1StaticText staticText4 = form.StaticTexts.Add(StaticText.Var4, Translation.Variable + " 4", 150);
            B1StaticText staticText5 = form.StaticTexts.Add(StaticText.Var5, Translation.Variable + " 5", 150);
            B1StaticText staticText6 = form.StaticTexts.Add(StaticText.Var6, Translation.Variable + " 6", 150);
            B1StaticText staticText7 = form.StaticTexts.Add(StaticText.Var7, Translation.Variable + " 7", 150);
            B1StaticText staticText8 = form.StaticTexts.Add(StaticText.Var8, Translation.Variable + " 8", 150);
            B1StaticText staticText9 = form.StaticTexts.Add(StaticText.Var9, Translation.Variable + " 9", 150);
            B1StaticText staticText10 = form.StaticTexts.Add(StaticText.Var10, Translation.Variable + " 10", 150);
            B1StaticText staticText11 = form.StaticTexts.Add(StaticText.Var11, Translation.Variable + " 11", 150);
            B1StaticText staticText12 = form.StaticTexts.Add(StaticText.Var12, Translation.Variable + " 12", 150);
            B1StaticText staticText13 = form.StaticTexts.Add(StaticText.Var13, Translation.Variable + " 13", 150);
            B1StaticText staticText14 = form.StaticTexts.Add(StaticText.Var14, Translation.Variable + " 14", 150);
            B1StaticText staticText15 = form.StaticTexts.Add(StaticText.Var15, Translation.Variable + " 15", 150);
            B1StaticText staticText16 = form.StaticTexts.Add(StaticText.Var16, Translation.Variable + " 16", 150);
            B1StaticText staticText17 = form.StaticTexts.Add(StaticText.Var17, Translation.Variable + " 17", 150);
            B1StaticText staticText18 = form.StaticTexts.Add(StaticText.Var18, Translation.Variable + " 18", 150);
            B1StaticText staticText19 = form.StaticTexts.Add(StaticText.Var19, Translation.Variable + " 19", 150);
            // The labels are hidden before the layout is saved, so the stored layout holds them
            // hidden, and CreateSqlVar makes visible only the rows that are needed.
            staticText0.Visible = false;
            staticText1.Visible = false;
            staticText2.Visible = false;
            staticText3.Visible = false;
            staticText4.Visible = false;
            staticText5.Visible = false;
            staticText6.Visible = false;
            staticText7.Visible = false;
            staticText8.Visible = false;
            staticText9.Visible = false;
            staticText10.Visible = false;
            staticText11.Visible = false;
            staticText12.Visible = false;
            staticText13.Visible = false;
            staticText14.Visible = false;
            staticText15.Visible = false;
            staticText16.Visible = false;
            staticText17.Visible = false;
            staticText18.Visible = false;
            staticText19.Visible = false;

            // 20 edit texts to specify the var values.
            B1EditText edit0 = form.EditTexts.Add(EditText.Var0, Translation.Variable + " 0", 150);
            // Both an edit and a combo box exist for every variable. CreateSqlVar shows the edit
            // for free input or a choose-from-list, and the combo box when the definition gives a
            // fixed list of values.
            B1EditText edit1 = form.EditTexts.Add(EditText.Var1, Translation.Variable + " 1", 150);
            B1EditText edit2 = form.EditTexts.Add(EditText.Var2, Translation.Variable + " 2", 150);
            B1EditText edit3 = form.EditTexts.Add(EditText.Var3, Translation.Variable + " 3", 150);
            B1EditText edit4 = form.EditTexts.Add(EditText.Var4, Translation.Variable + " 4", 150);
            B1EditText edit5 = form.EditTexts.Add(EditText.Var5, Translation.Variable + " 5", 150);
            B1EditText edit6 = form.EditTexts.Add(EditText.Var6, Translation.Variable + " 6", 150);
            B1EditText edit7 = form.EditTexts.Add(EditText.Var7, Translation.Variable + " 7", 150);
            B1EditText edit8 = form.EditTexts.Add(EditText.Var8, Translation.Variable + " 8", 150);
            B1EditText edit9 = form.EditTexts.Add(EditText.Var9, Translation.Variable + " 9", 150);
            B1EditText edit10 = form.EditTexts.Add(EditText.Var10, Translation.Variable + " 10", 150);
            B1EditText edit11 = form.EditTexts.Add(EditText.Var11, Translation.Variable + " 11", 150);
            B1EditText edit12 = form.EditTexts.Add(EditText.Var12, Translation.Variable + " 12", 150);
            B1EditText edit13 = form.EditTexts.Add(EditText.Var13, Translation.Variable + " 13", 150);
            B1EditText edit14 = form.EditTexts.Add(EditText.Var14, Translation.Variable + " 14", 150);
            B1EditText edit15 = form.EditTexts.Add(EditText.Var15, Translation.Variable + " 15", 150);
            B1EditText edit16 = form.EditTexts.Add(EditText.Var16, Translation.Variable + " 16", 150);
            B1EditText edit17 = form.EditTexts.Add(EditText.Var17, Translation.Variable + " 17", 150);
            B1EditText edit18 = form.EditTexts.Add(EditText.Var18, Translation.Variable + " 18", 150);
            B1EditText edit19 = form.EditTexts.Add(EditText.Var19, Translation.Variable + " 19", 150);
            // Edits start hidden for the same reason as the labels: visibility is decided per open
            // by CreateSqlVar.
            edit0.Visible = false;
            edit1.Visible = false;
            edit2.Visible = false;
            edit3.Visible = false;
            edit4.Visible = false;
            edit5.Visible = false;
            edit6.Visible = false;
            edit7.Visible = false;
            edit8.Visible = false;
            edit9.Visible = false;
            edit10.Visible = false;
            edit11.Visible = false;
            edit12.Visible = false;
            edit13.Visible = false;
            edit14.Visible = false;
            edit15.Visible = false;
            edit16.Visible = false;
            edit17.Visible = false;
            edit18.Visible = false;
            edit19.Visible = false;

            // 20 combo boxes to specify the var values.
            B1ComboBox combobox0 = form.ComboBoxes.Add(ComboBox.Var0, true, 150);
            // The combo boxes use the same ComboBox index constants that OpenForm later passes to
            // CreateSqlVar for each variable.
            B1ComboBox combobox1 = form.ComboBoxes.Add(ComboBox.Var1, true, 150);
            B1ComboBox combobox2 = form.ComboBoxes.Add(ComboBox.Var2, true, 150);
            B1ComboBox combobox3 = form.ComboBoxes.Add(ComboBox.Var3, true, 150);
            B1ComboBox combobox4 = form.ComboBoxes.Add(ComboBox.Var4, true, 150);
            B1ComboBox combobox5 = form.ComboBoxes.Add(ComboBox.Var5, true, 150);
            B1ComboBox combobox6 = form.ComboBoxes.Add(ComboBox.Var6, true, 150);
            B1ComboBox combobox7 = form.ComboBoxes.Add(ComboBox.Var7, true, 150);
            B1ComboBox combobox8 = form.ComboBoxes.Add(ComboBox.Var8, true, 150);
            B1ComboBox combobox9 = form.ComboBoxes.Add(ComboBox.Var9, true, 150);
            B1ComboBox combobox10 = form.ComboBoxes.Add(ComboBox.Var10, true, 150);
            B1ComboBox combobox11 = form.ComboBoxes.Add(ComboBox.Var11, true, 150);
            B1ComboBox combobox12 = form.ComboBoxes.Add(ComboBox.Var12, true, 150);
            B1ComboBox combobox13 = form.ComboBoxes.Add(ComboBox.Var13, true, 150);
            B1ComboBox combobox14 = form.ComboBoxes.Add(ComboBox.Var14, true, 150);
            B1ComboBox combobox15 = form.ComboBoxes.Add(ComboBox.Var15, true, 150);
            B1ComboBox combobox16 = form.ComboBoxes.Add(ComboBox.Var16, true, 150);
            B1ComboBox combobox17 = form.ComboBoxes.Add(ComboBox.Var17, true, 150);
            B1ComboBox combobox18 = form.ComboBoxes.Add(ComboBox.Var18, true, 150);
            B1ComboBox combobox19 = form.ComboBoxes.Add(ComboBox.Var19, true, 150);
            // The combo boxes are hidden as well, since at most one control of each edit and combo
            // pair is shown for a variable.
            combobox0.Visible = false;
            combobox1.Visible = false;
            combobox2.Visible = false;
            combobox3.Visible = false;
            combobox4.Visible = false;
            combobox5.Visible = false;
            combobox6.Visible = false;
            combobox7.Visible = false;
            combobox8.Visible = false;
            combobox9.Visible = false;
            combobox10.Visible = false;
            combobox11.Visible = false;
            combobox12.Visible = false;
            combobox13.Visible = false;
            combobox14.Visible = false;
            combobox15.Visible = false;
            combobox16.Visible = false;
            combobox17.Visible = false;
            combobox18.Visible = false;
            combobox19.Visible = false;

            // 20 linked buttons to use chose from list.
            B1LinkedButton linkbutton0 = form.LinkedButtons.Add(LinkedButton.Var0, EditText.Var0);
            // Each linked button is tied to the edit of the same index, the same pairing EventItem
            // uses when it passes a pressed button to ActivateLinkedButton.
            B1LinkedButton linkbutton1 = form.LinkedButtons.Add(LinkedButton.Var1, EditText.Var1);
            B1LinkedButton linkbutton2 = form.LinkedButtons.Add(LinkedButton.Var2, EditText.Var2);
            B1LinkedButton linkbutton3 = form.LinkedButtons.Add(LinkedButton.Var3, EditText.Var3);
            B1LinkedButton linkbutton4 = form.LinkedButtons.Add(LinkedButton.Var4, EditText.Var4);
            B1LinkedButton linkbutton5 = form.LinkedButtons.Add(LinkedButton.Var5, EditText.Var5);
            B1LinkedButton linkbutton6 = form.LinkedButtons.Add(LinkedButton.Var6, EditText.Var6);
            B1LinkedButton linkbutton7 = form.LinkedButtons.Add(LinkedButton.Var7, EditText.Var7);
            B1LinkedButton linkbutton8 = form.LinkedButtons.Add(LinkedButton.Var8, EditText.Var8);
            B1LinkedButton linkbutton9 = form.LinkedButtons.Add(LinkedButton.Var9, EditText.Var9);
            B1LinkedButton linkbutton10 = form.LinkedButtons.Add(LinkedButton.Var10, EditText.Var10);
            B1LinkedButton linkbutton11 = form.LinkedButtons.Add(LinkedButton.Var11, EditText.Var11);
            B1LinkedButton linkbutton12 = form.LinkedButtons.Add(LinkedButton.Var12, EditText.Var12);
            B1LinkedButton linkbutton13 = form.LinkedButtons.Add(LinkedButton.Var13, EditText.Var13);
            B1LinkedButton linkbutton14 = form.LinkedButtons.Add(LinkedButton.Var14, EditText.Var14);
            B1LinkedButton linkbutton15 = form.LinkedButtons.Add(LinkedButton.Var15, EditText.Var15);
            B1LinkedButton linkbutton16 = form.LinkedButtons.Add(LinkedButton.Var16, EditText.Var16);
            B1LinkedButton linkbutton17 = form.LinkedButtons.Add(LinkedButton.Var17, EditText.Var17);
            B1LinkedButton linkbutton18 = form.LinkedButtons.Add(LinkedButton.Var18, EditText.Var18);
            B1LinkedButton linkbutton19 = form.LinkedButtons.Add(LinkedButton.Var19, EditText.Var19);
            // Linked buttons stay hidden until CreateSqlVar finds an object type for their
            // variable.
            linkbutton0.Visible = false;
            linkbutton1.Visible = false;
            linkbutton2.Visible = false;
            linkbutton3.Visible = false;
            linkbutton4.Visible = false;
            linkbutton5.Visible = false;
            linkbutton6.Visible = false;
            linkbutton7.Visible = false;
            linkbutton8.Visible = false;
            linkbutton9.Visible = false;
            linkbutton10.Visible = false;
            linkbutton11.Visible = false;
            linkbutton12.Visible = false;
            linkbutton13.Visible = false;
            linkbutton14.Visible = false;
            linkbutton15.Visible = false;
            linkbutton16.Visible = false;
            linkbutton17.Visible = false;
            linkbutton18.Visible = false;
            linkbutton19.Visible = false;

            // Design text controls
            staticText0.Move(5, 5);
            // Only labels and edits go to PlaceItems. Combo boxes and linked buttons take their
            // position from these controls afterwards, so this call has to run before the lines
            // below copy coordinates.
            form.PlaceItems(2, true, 15, 5, staticText0, edit0, staticText1, edit1, staticText2, edit2, staticText3, edit3, staticText4, edit4, staticText5, edit5, staticText6, edit6, staticText7, edit7, staticText8, edit8, staticText9, edit9, staticText10, edit10, staticText11, edit11, staticText12, edit12, staticText13, edit13, staticText14, edit14, staticText15, edit15, staticText16, edit16, staticText17, edit17, staticText18, edit18, staticText19, edit19);

            // Design combo controls
            combobox0.Left = edit0.Left;
            // Each combo box is placed exactly over its edit. Since only one of the two is shown
            // for a variable, both share a single row.
            combobox1.Left = edit1.Left;
            combobox2.Left = edit2.Left;
            combobox3.Left = edit3.Left;
            combobox4.Left = edit4.Left;
            combobox5.Left = edit5.Left;
            combobox6.Left = edit6.Left;
            combobox7.Left = edit7.Left;
            combobox8.Left = edit8.Left;
            combobox9.Left = edit9.Left;
            combobox10.Left = edit10.Left;
            combobox11.Left = edit11.Left;
            combobox12.Left = edit12.Left;
            combobox13.Left = edit13.Left;
            combobox14.Left = edit14.Left;
            combobox15.Left = edit15.Left;
            combobox16.Left = edit16.Left;
            combobox17.Left = edit17.Left;
            combobox18.Left = edit18.Left;
            combobox19.Left = edit19.Left;

            // Top is copied too, unlike the later re-layout in OpenForm, which copies only Left.
            combobox0.Top = edit0.Top;
            combobox1.Top = edit1.Top;
            combobox2.Top = edit2.Top;
            combobox3.Top = edit3.Top;
            combobox4.Top = edit4.Top;
            combobox5.Top = edit5.Top;
            combobox6.Top = edit6.Top;
            combobox7.Top = edit7.Top;
            combobox8.Top = edit8.Top;
            combobox9.Top = edit9.Top;
            combobox10.Top = edit10.Top;
            combobox11.Top = edit11.Top;
            combobox12.Top = edit12.Top;
            combobox13.Top = edit13.Top;
            combobox14.Top = edit14.Top;
            combobox15.Top = edit15.Top;
            combobox16.Top = edit16.Top;
            combobox17.Top = edit17.Top;
            combobox18.Top = edit18.Top;
            combobox19.Top = edit19.Top;

            // Design link controls
            edit0.LinkToLinkButton(linkbutton0);
            // Both the edit and the combo box of a pair are linked to the same button, because
            // only one of them is shown for a variable.
            edit1.LinkToLinkButton(linkbutton1);
            edit2.LinkToLinkButton(linkbutton2);
            edit3.LinkToLinkButton(linkbutton3);
            edit4.LinkToLinkButton(linkbutton4);
            edit5.LinkToLinkButton(linkbutton5);
            edit6.LinkToLinkButton(linkbutton6);
            edit7.LinkToLinkButton(linkbutton7);
            edit8.LinkToLinkButton(linkbutton8);
            edit9.LinkToLinkButton(linkbutton9);
            edit10.LinkToLinkButton(linkbutton10);
            edit11.LinkToLinkButton(linkbutton11);
            edit12.LinkToLinkButton(linkbutton12);
            edit13.LinkToLinkButton(linkbutton13);
            edit14.LinkToLinkButton(linkbutton14);
            edit15.LinkToLinkButton(linkbutton15);
            edit16.LinkToLinkButton(linkbutton16);
            edit17.LinkToLinkButton(linkbutton17);
            edit18.LinkToLinkButton(linkbutton18);
            edit19.LinkToLinkButton(linkbutton19);

            combobox0.LinkToLinkButton(linkbutton0);
            combobox1.LinkToLinkButton(linkbutton1);
            combobox2.LinkToLinkButton(linkbutton2);
            combobox3.LinkToLinkButton(linkbutton3);
            combobox4.LinkToLinkButton(linkbutton4);
            combobox5.LinkToLinkButton(linkbutton5);
            combobox6.LinkToLinkButton(linkbutton6);
            combobox7.LinkToLinkButton(linkbutton7);
            combobox8.LinkToLinkButton(linkbutton8);
            combobox9.LinkToLinkButton(linkbutton9);
            combobox10.LinkToLinkButton(linkbutton10);
            combobox11.LinkToLinkButton(linkbutton11);
            combobox12.LinkToLinkButton(linkbutton12);
            combobox13.LinkToLinkButton(linkbutton13);
            combobox14.LinkToLinkButton(linkbutton14);
            combobox15.LinkToLinkButton(linkbutton15);
            combobox16.LinkToLinkButton(linkbutton16);
            combobox17.LinkToLinkButton(linkbutton17);
            combobox18.LinkToLinkButton(linkbutton18);
            combobox19.LinkToLinkButton(linkbutton19);

            // This runs before SaveToXML, so whatever it changes is part of the layout that the
            // next GetFromXml call reads back.
            form.AddSupportForHebrewLanguage();
            // After this save, later calls with the same suffix take the early return at the top
            // instead of creating all eighty variable controls again.
            form.SaveToXML();
            return form;
        }

        /// <summary>
        /// The launch.
        /// </summary>
        /// <param name="activationsArguments">
        /// The activations arguments.
        /// </param>
        /// <param name="sql">
        /// The sql.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="sqlVars">
        /// The sql vars.
        /// </param>
        /// <param name="formTypeSuffix">
        /// The form type suffix.
        /// </param>
        public static void OpenForm(IFunctionActivationArguments activationsArguments, string sql, string title, string sqlVars, string formTypeSuffix)
        {
            // Open Form
            B1Form form = DesignForm(formTypeSuffix);
            // Freezing stops redrawing during the many visibility, size and position changes
            // below. The finally block unfreezes the form even if a step throws.
            try
            {
                form.Freeze();

                // numberOfVars counts the rows shown and sets the height; descriptions collects
                // their captions for the width check. Both are passed by ref to each CreateSqlVar
                // call.
                int numberOfVars = 0;

                List<string> descriptions = new List<string>();
                // Placeholders are tested from 19 down to 0. A text-box variable calls Focus in
                // CreateSqlVar, so with this order the focus ends on the lowest-numbered text
                // variable. Contains looks for the whole token, so [%1] does not match inside
                // [%19].
                if (sql.Contains("[%19]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var19, EditText.Var19, ComboBox.Var19, Userdatasource.Var19, LinkedButton.Var19, ChooseFromList.Var19, 19, ref descriptions);
                }

                if (sql.Contains("[%18]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var18, EditText.Var18, ComboBox.Var18, Userdatasource.Var18, LinkedButton.Var18, ChooseFromList.Var18, 18, ref descriptions);
                }

                if (sql.Contains("[%17]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var17, EditText.Var17, ComboBox.Var17, Userdatasource.Var17, LinkedButton.Var17, ChooseFromList.Var17, 17, ref descriptions);
                }

                if (sql.Contains("[%16]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var16, EditText.Var16, ComboBox.Var16, Userdatasource.Var16, LinkedButton.Var16, ChooseFromList.Var16, 16, ref descriptions);
                }

                if (sql.Contains("[%15]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var15, EditText.Var15, ComboBox.Var15, Userdatasource.Var15, LinkedButton.Var15, ChooseFromList.Var15, 15, ref descriptions);
                }

                if (sql.Contains("[%14]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var14, EditText.Var14, ComboBox.Var14, Userdatasource.Var14, LinkedButton.Var14, ChooseFromList.Var14, 14, ref descriptions);
                }

                if (sql.Contains("[%13]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var13, EditText.Var13, ComboBox.Var13, Userdatasource.Var13, LinkedButton.Var13, ChooseFromList.Var13, 13, ref descriptions);
                }

                if (sql.Contains("[%12]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var12, EditText.Var12, ComboBox.Var12, Userdatasource.Var12, LinkedButton.Var12, ChooseFromList.Var12, 12, ref descriptions);
                }

                if (sql.Contains("[%11]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var11, EditText.Var11, ComboBox.Var11, Userdatasource.Var11, LinkedButton.Var11, ChooseFromList.Var11, 11, ref descriptions);
                }

                if (sql.Contains("[%10]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var10, EditText.Var10, ComboBox.Var10, Userdatasource.Var10, LinkedButton.Var10, ChooseFromList.Var10, 10, ref descriptions);
                }

                if (sql.Contains("[%9]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var9, EditText.Var9, ComboBox.Var9, Userdatasource.Var9, LinkedButton.Var9, ChooseFromList.Var9, 9, ref descriptions);
                }

                if (sql.Contains("[%8]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var8, EditText.Var8, ComboBox.Var8, Userdatasource.Var8, LinkedButton.Var8, ChooseFromList.Var8, 8, ref descriptions);
                }

                if (sql.Contains("[%7]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var7, EditText.Var7, ComboBox.Var7, Userdatasource.Var7, LinkedButton.Var7, ChooseFromList.Var7, 7, ref descriptions);
                }

                if (sql.Contains("[%6]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var6, EditText.Var6, ComboBox.Var6, Userdatasource.Var6, LinkedButton.Var6, ChooseFromList.Var6, 6, ref descriptions);
                }

                if (sql.Contains("[%5]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var5, EditText.Var5, ComboBox.Var5, Userdatasource.Var5, LinkedButton.Var5, ChooseFromList.Var5, 5, ref descriptions);
                }

                if (sql.Contains("[%4]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var4, EditText.Var4, ComboBox.Var4, Userdatasource.Var4, LinkedButton.Var4, ChooseFromList.Var4, 4, ref descriptions);
                }

                if (sql.Contains("[%3]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var3, EditText.Var3, ComboBox.Var3, Userdatasource.Var3, LinkedButton.Var3, ChooseFromList.Var3, 3, ref descriptions);
                }

                if (sql.Contains("[%2]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var2, EditText.Var2, ComboBox.Var2, Userdatasource.Var2, LinkedButton.Var2, ChooseFromList.Var2, 2, ref descriptions);
                }

                if (sql.Contains("[%1]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var1, EditText.Var1, ComboBox.Var1, Userdatasource.Var1, LinkedButton.Var1, ChooseFromList.Var1, 1, ref descriptions);
                }

                // A placeholder in the SQL with no entry in sqlVars still gets a row, using the
                // defaults of GetTypeAndDescriptionForVar: short text, a plain edit and the
                // caption Variable n.
                if (sql.Contains("[%0]"))
                {
                    CreateSqlVar(form, sqlVars, ref numberOfVars, StaticText.Var0, EditText.Var0, ComboBox.Var0, Userdatasource.Var0, LinkedButton.Var0, ChooseFromList.Var0, 0, ref descriptions);
                }

                int height = 65;
                // The height is 65 plus 20 for each variable shown, then scaled. For example,
                // three variables give 65 + 60 = 125, and with a scaling factor of 1.25 the int
                // cast turns 156.25 into 156.
                height += numberOfVars * 20;
                form.Height = (int)(height * ClientConfiguration.CurrentConfiguration.FormScalingFactor);

                // Add buttons
                form.Buttons.AddOk(Buttons.Ok, "OK");
                // The OK button uses the Buttons.Ok uid that EventItem checks, and AddCancel adds
                // a cancel button next to it.
                form.Buttons.AddCancel();

                // Add userDataSources.
                form.UserDatasources[Userdatasource.SelectDataParentFormUid].ValueAsString = activationsArguments.CurrentForm.UniqueID;
                // LaunchSqlReportWithVars reads these values back when OK is pressed. The SQL and
                // title are stored with their placeholders still in place, because the values are
                // filled in only at launch.
                form.UserDatasources[Userdatasource.UniversalFunctionCode].ValueAsString = activationsArguments.Code;
                form.UserDatasources[Userdatasource.Title].ValueAsString = title;
                form.UserDatasources[Userdatasource.FormTypeSuffix].ValueAsString = formTypeSuffix;
                form.UserDatasources[Userdatasource.SqlToExecute].ValueAsString = sql;

                // Check width of control
                if (descriptions.Any(description => description.Length > 30))
                {
                    // Labels grow with the longest description: more than 30 characters adds 50,
                    // more than 40 adds 100, more than 50 adds 150 and more than 60 adds 200. The
                    // checks run in rising order, so the last true one wins; a 45-character
                    // description passes the first two and gives 100.
                    int width = 50;
                    if (descriptions.Any(description => description.Length > 40))
                    {
                        width = 100;
                    }

                    if (descriptions.Any(description => description.Length > 50))
                    {
                        width = 150;
                    }

                    if (descriptions.Any(description => description.Length > 60))
                    {
                        width = 200;
                    }

                    // The controls are fetched from the form by uid again, because DesignForm may
                    // have returned a layout read from XML instead of the objects it created.
                    B1StaticText staticText0 = form.StaticTexts[StaticText.Var0];
                    B1StaticText staticText1 = form.StaticTexts[StaticText.Var1];
                    B1StaticText staticText2 = form.StaticTexts[StaticText.Var2];
                    B1StaticText staticText3 = form.StaticTexts[StaticText.Var3];
                    B1StaticText staticText4 = form.StaticTexts[StaticText.Var4];
                    B1StaticText staticText5 = form.StaticTexts[StaticText.Var5];
                    B1StaticText staticText6 = form.StaticTexts[StaticText.Var6];
                    B1StaticText staticText7 = form.StaticTexts[StaticText.Var7];
                    B1StaticText staticText8 = form.StaticTexts[StaticText.Var8];
                    B1StaticText staticText9 = form.StaticTexts[StaticText.Var9];
                    B1StaticText staticText10 = form.StaticTexts[StaticText.Var10];
                    B1StaticText staticText11 = form.StaticTexts[StaticText.Var11];
                    B1StaticText staticText12 = form.StaticTexts[StaticText.Var12];
                    B1StaticText staticText13 = form.StaticTexts[StaticText.Var13];
                    B1StaticText staticText14 = form.StaticTexts[StaticText.Var14];
                    B1StaticText staticText15 = form.StaticTexts[StaticText.Var15];
                    B1StaticText staticText16 = form.StaticTexts[StaticText.Var16];
                    B1StaticText staticText17 = form.StaticTexts[StaticText.Var17];
                    B1StaticText staticText18 = form.StaticTexts[StaticText.Var18];
                    B1StaticText staticText19 = form.StaticTexts[StaticText.Var19];

                    // Every label gains the same width, hidden ones too, so all rows keep one
                    // column width, and the form itself is widened by the same amount at the end.
                    staticText0.Width += width;
                    staticText1.Width += width;
                    staticText2.Width += width;
                    staticText3.Width += width;
                    staticText4.Width += width;
                    staticText5.Width += width;
                    staticText6.Width += width;
                    staticText7.Width += width;
                    staticText8.Width += width;
                    staticText9.Width += width;
                    staticText10.Width += width;
                    staticText11.Width += width;
                    staticText12.Width += width;
                    staticText13.Width += width;
                    staticText14.Width += width;
                    staticText15.Width += width;
                    staticText16.Width += width;
                    staticText17.Width += width;
                    staticText18.Width += width;
                    staticText19.Width += width;
                    form.Width += width;
                    B1EditText edit0 = form.EditTexts[EditText.Var0];
                    B1EditText edit1 = form.EditTexts[EditText.Var1];
                    B1EditText edit2 = form.EditTexts[EditText.Var2];
                    B1EditText edit3 = form.EditTexts[EditText.Var3];
                    B1EditText edit4 = form.EditTexts[EditText.Var4];
                    B1EditText edit5 = form.EditTexts[EditText.Var5];
                    B1EditText edit6 = form.EditTexts[EditText.Var6];
                    B1EditText edit7 = form.EditTexts[EditText.Var7];
                    B1EditText edit8 = form.EditTexts[EditText.Var8];
                    B1EditText edit9 = form.EditTexts[EditText.Var9];
                    B1EditText edit10 = form.EditTexts[EditText.Var10];
                    B1EditText edit11 = form.EditTexts[EditText.Var11];
                    B1EditText edit12 = form.EditTexts[EditText.Var12];
                    B1EditText edit13 = form.EditTexts[EditText.Var13];
                    B1EditText edit14 = form.EditTexts[EditText.Var14];
                    B1EditText edit15 = form.EditTexts[EditText.Var15];
                    B1EditText edit16 = form.EditTexts[EditText.Var16];
                    B1EditText edit17 = form.EditTexts[EditText.Var17];
                    B1EditText edit18 = form.EditTexts[EditText.Var18];
                    B1EditText edit19 = form.EditTexts[EditText.Var19];
                    B1ComboBox combo0 = form.ComboBoxes[ComboBox.Var0];
                    B1ComboBox combo1 = form.ComboBoxes[ComboBox.Var1];
                    B1ComboBox combo2 = form.ComboBoxes[ComboBox.Var2];
                    B1ComboBox combo3 = form.ComboBoxes[ComboBox.Var3];
                    B1ComboBox combo4 = form.ComboBoxes[ComboBox.Var4];
                    B1ComboBox combo5 = form.ComboBoxes[ComboBox.Var5];
                    B1ComboBox combo6 = form.ComboBoxes[ComboBox.Var6];
                    B1ComboBox combo7 = form.ComboBoxes[ComboBox.Var7];
                    B1ComboBox combo8 = form.ComboBoxes[ComboBox.Var8];
                    B1ComboBox combo9 = form.ComboBoxes[ComboBox.Var9];
                    B1ComboBox combo10 = form.ComboBoxes[ComboBox.Var10];
                    B1ComboBox combo11 = form.ComboBoxes[ComboBox.Var11];
                    B1ComboBox combo12 = form.ComboBoxes[ComboBox.Var12];
                    B1ComboBox combo13 = form.ComboBoxes[ComboBox.Var13];
                    B1ComboBox combo14 = form.ComboBoxes[ComboBox.Var14];
                    B1ComboBox combo15 = form.ComboBoxes[ComboBox.Var15];
                    B1ComboBox combo16 = form.ComboBoxes[ComboBox.Var16];
                    B1ComboBox combo17 = form.ComboBoxes[ComboBox.Var17];
                    B1ComboBox combo18 = form.ComboBoxes[ComboBox.Var18];
                    B1ComboBox combo19 = form.ComboBoxes[ComboBox.Var19];

                    // PlaceItems runs again with the same arguments so the edits are laid out
                    // after the wider labels.
                    form.PlaceItems(2, true, 15, 5, staticText0, edit0, staticText1, edit1, staticText2, edit2, staticText3, edit3, staticText4, edit4, staticText5, edit5, staticText6, edit6, staticText7, edit7, staticText8, edit8, staticText9, edit9, staticText10, edit10, staticText11, edit11, staticText12, edit12, staticText13, edit13, staticText14, edit14, staticText15, edit15, staticText16, edit16, staticText17, edit17, staticText18, edit18, staticText19, edit19);

                    // The combo boxes are not part of PlaceItems, so their Left is copied from the
                    // edits again to keep each pair on top of each other. Top is left as
                    // DesignForm set it.
                    combo0.Left = edit0.Left;
                    combo1.Left = edit1.Left;
                    combo2.Left = edit2.Left;
                    combo3.Left = edit3.Left;
                    combo4.Left = edit4.Left;
                    combo5.Left = edit5.Left;
                    combo6.Left = edit6.Left;
                    combo7.Left = edit7.Left;
                    combo8.Left = edit8.Left;
                    combo9.Left = edit9.Left;
                    combo10.Left = edit10.Left;
                    combo11.Left = edit11.Left;
                    combo12.Left = edit12.Left;
                    combo13.Left = edit13.Left;
                    combo14.Left = edit14.Left;
                    combo15.Left = edit15.Left;
                    combo16.Left = edit16.Left;
                    combo17.Left = edit17.Left;
                    combo18.Left = edit18.Left;
                    combo19.Left = edit19.Left;
                }
            }
            finally
            {
                // Remove freeze
                form.UnFreeze();
            }
        }

        /// <summary>
        /// Create a single sql var construct.
        /// </summary>
        /// <param name="f">
        /// The form.
        /// </param>
        /// <param name="sqlVars">
        /// The possible sql vars.
        /// </param>
        /// <param name="numberOfVars">
        /// The number of vars.
        /// </param>
        /// <param name="staticTextUid">
        /// The static text uid.
        /// </param>
        /// <param name="editTextUid">
        /// The edit text uid.
        /// </param>
        /// <param name="comboUid">
        /// The combo uid.
        /// </param>
        /// <param name="userdatasourceUid">
        /// The userdatasource uid.
        /// </param>
        /// <param name="linkedButtonUid">
        /// The linked button uid.
        /// </param>
        /// <param name="chooseFromListUid">
        /// The choose from list uid.
        /// </param>
        /// <param name="varId">
        /// The var id.
        /// </param>
        /// <param name="descriptions">List of descriptions</param>
        private static void CreateSqlVar(B1Form f, string sqlVars, ref int numberOfVars, string staticTextUid, string editTextUid, string comboUid, string userdatasourceUid, string linkedButtonUid, string chooseFromListUid, int varId, ref List<string> descriptions)
        {
            // The definition string is parsed again for this one id on each call, so a dialog with
            // five variables parses sqlVars five times.
            SqlVariableDataObject varInfo = GetTypeAndDescriptionForVar(sqlVars, varId);

            B1StaticText staticText = f.StaticTexts[staticTextUid];
            staticText.Visible = true;
            // The caption is the description from the definition, or "Variable n" when the
            // definition gives none or there is no entry for this id.
            staticText.Caption = varInfo.Description;

            // Each variable gets a datasource typed from its definition. GetVarData later formats
            // the value by this datatype, so the type chosen here decides how the value is written
            // into the SQL.
            B1UserDatasource uds = f.UserDatasources.Add(userdatasourceUid, varInfo.DataType, varInfo.DataTypeLenght);
            // The description is collected only for the width check in OpenForm.
            descriptions.Add(varInfo.Description);

            // An empty ValidValues means free input, possibly with a choose-from-list. Any entries
            // mean a fixed list, which is shown in the combo box.
            if (varInfo.ValidValues.Count == 0)
            {
                // It is a text box
                B1EditText edit = f.EditTexts[editTextUid];
                edit.Visible = true;
                // Binding the edit to the datasource is what lets the typed value reach
                // GetVarData, which reads the datasource and not the edit.
                edit.DataBind.SetBound(true, string.Empty, userdatasourceUid);

                // Only table types with an object type get a linked button and a choose-from-list.
                // INT, NUMBER, DATE and unrecognised types stay plain edits.
                if (!string.IsNullOrEmpty(varInfo.ObjectType))
                {
                    B1LinkedButton link = f.LinkedButtons[linkedButtonUid];
                    // The linked button gets the same object type as the list, and that is the
                    // type ActivateLinkedButton later switches on.
                    link.LinkedObjectType = varInfo.ObjectType;
                    link.Visible = true;
                    // The list uid is fixed per variable index and matches the pairs EventItem
                    // tests with IsChooseFromList.
                    f.ChooseFromLists.Add(chooseFromListUid, varInfo.ObjectType);

                    // The field name from the definition, for example DocNum for the document
                    // tables or CardCode for OCRD, is given together with the list.
                    edit.SetChooseFromList(chooseFromListUid, varInfo.ObjectTypeFieldName);
                }

                // Focus is set only for text boxes. Because OpenForm calls this from the highest
                // index down, the last call, on the lowest index, decides where the focus ends.
                edit.Focus();
            }
            else
            {
                // It is a combo box.
                B1ComboBox combo = f.ComboBoxes[comboUid];
                combo.Visible = true;
                // The combo box is bound to the same datasource the edit would use, so GetVarData
                // does not need to know which of the two controls was shown.
                combo.DataBind.SetBound(true, string.Empty, userdatasourceUid);
                combo.SetValidValues(varInfo.ValidValues);
                // ValidValues is never empty in this branch, so the first entry the dictionary
                // yields always exists. Its key is written, which gives a fixed-list variable a
                // value even if the user never touches it.
                uds.ValueAsString = varInfo.ValidValues.First().Key; // Select the first by default
            }

            // The row is counted only after it is set up, and the count sets the dialog height in
            // OpenForm.
            numberOfVars++;
        }

        /// <summary>
        /// Launches the sql report source form.
        /// </summary>
        /// <param name="sqlReportVarsForm">
        /// The form with the variables.
        /// </param>
        private static void LaunchSqlReportWithVars(B1Form sqlReportVarsForm)
        {
            // Read the sql code
            string ufCode = sqlReportVarsForm.UserDatasources[Userdatasource.UniversalFunctionCode].ValueAsString;
            // The configuration is loaded again at launch rather than passed from OpenForm.
            // GetSqlReportConfiguration throws if the stored code no longer points to an SQL
            // report function.
            ConfigurationSqlReport config = GetSqlReportConfiguration(ufCode);

            // The stored SQL and title still contain their placeholders, and both are rewritten
            // below with the values the user entered.
            string sql = sqlReportVarsForm.UserDatasources[Userdatasource.SqlToExecute].ValueAsString;
            string title = sqlReportVarsForm.UserDatasources[Userdatasource.Title].ValueAsString;
            string parentFormKey = sqlReportVarsForm.UserDatasources[Userdatasource.SelectDataParentFormUid].ValueAsString;
            string formTypeSuffix = sqlReportVarsForm.UserDatasources[Userdatasource.FormTypeSuffix].ValueAsString;

            // Format sql query...
            sql = GetVarData(sqlReportVarsForm, sql, 0, Userdatasource.Var0, FormatType.SqlBased);
            // Every index is passed whether used or not. GetVarData returns the text unchanged
            // when the placeholder is absent, so unused variables change nothing.
            sql = GetVarData(sqlReportVarsForm, sql, 1, Userdatasource.Var1, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 2, Userdatasource.Var2, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 3, Userdatasource.Var3, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 4, Userdatasource.Var4, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 5, Userdatasource.Var5, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 6, Userdatasource.Var6, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 7, Userdatasource.Var7, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 8, Userdatasource.Var8, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 9, Userdatasource.Var9, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 10, Userdatasource.Var10, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 11, Userdatasource.Var11, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 12, Userdatasource.Var12, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 13, Userdatasource.Var13, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 14, Userdatasource.Var14, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 15, Userdatasource.Var15, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 16, Userdatasource.Var16, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 17, Userdatasource.Var17, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 18, Userdatasource.Var18, FormatType.SqlBased);
            sql = GetVarData(sqlReportVarsForm, sql, 19, Userdatasource.Var19, FormatType.SqlBased);

            // Format title...
            title = GetVarData(sqlReportVarsForm, title, 0, Userdatasource.Var0, FormatType.TitleBased);
            // The title goes through the same substitution with TitleBased formatting: dates and
            // numbers in the user's culture, and text without doubled quotes. Placeholders in the
            // title are still wrapped in quotes, so Sales for [%0] with abc becomes Sales for
            // 'abc'.
            title = GetVarData(sqlReportVarsForm, title, 1, Userdatasource.Var1, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 2, Userdatasource.Var2, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 3, Userdatasource.Var3, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 4, Userdatasource.Var4, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 5, Userdatasource.Var5, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 6, Userdatasource.Var6, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 7, Userdatasource.Var7, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 8, Userdatasource.Var8, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 9, Userdatasource.Var9, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 10, Userdatasource.Var10, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 11, Userdatasource.Var11, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 12, Userdatasource.Var12, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 13, Userdatasource.Var13, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 14, Userdatasource.Var14, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 15, Userdatasource.Var15, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 16, Userdatasource.Var16, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 17, Userdatasource.Var17, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 18, Userdatasource.Var18, FormatType.TitleBased);
            title = GetVarData(sqlReportVarsForm, title, 19, Userdatasource.Var19, FormatType.TitleBased);

            // Close variables form!
            sqlReportVarsForm.Close();

            // Open report source form
            switch (config.SqlReportViewTypeSelction)
            {
                // The dialog is closed before this switch, so if the view type is neither Grid nor
                // Chart, no report opens and the dialog is already gone.
                case SqlReportViewType.Grid:
                    SqlReportForm.OpenForm(sql, title, parentFormKey, ufCode, formTypeSuffix, false, config);
                    break;
                case SqlReportViewType.Chart:
                    DataTable sqlToOpen = null;
                    // For a chart the SQL is run here and not in the report form, so an error can
                    // be shown before any chart form opens.
                    SqlToDataLayerController sdlcontroller = new SqlToDataLayerController();
                    try
                    {
                        sqlToOpen = sdlcontroller.CreateDataTable(sql, config);
                    }
                    catch (Exception ex)
                    {
                        // A failure is shown in SqlErrorForm together with the SQL that failed,
                        // and sqlToOpen stays null.
                        SqlErrorForm.OpenForm(new SqlErrorException(SBO.AddonLogic.LRF.SboTranslation.ErrorExecutingSql, sql, ex));
                    }

                    // The chart opens only when the query returned a table, so after an error only
                    // the error form is shown.
                    if (sqlToOpen != null)
                    {
                        SqlReportChartForm.OpenForm(sqlToOpen, config.SqlReportChartLayout, ufCode, title, config);
                    }

                    break;
            }
        }

        /// <summary>
        /// The get sql report configuration.
        /// </summary>
        /// <param name="ufCode">
        /// The uf code.
        /// </param>
        /// <returns>
        /// The <see cref="ConfigurationSqlReport"/>.
        /// </returns>
        private static ConfigurationSqlReport GetSqlReportConfiguration(string ufCode)
        {
            // The configuration is looked up by the universal function code stored on the dialog.
            Configuration config = ConfigurationController.GetConfiguration(ufCode);
            // Function is converted to an integer and compared with 3. Any other value ends the
            // launch with the exception below before anything is opened.
            if (Convert.ToInt32(config.Function) != 3)
            {
                // Something went wrong and this function was activated on something else than a universal sql select statement function.
                throw new Exception(Translation.TheConfigurationBehindIsNoLongerAUfSqlReportCantContinue);
            }

            // The caller gets a clone rather than the SqlReport instance of the loaded
            // configuration.
            return (ConfigurationSqlReport)config.SqlReport.Clone();
        }

        /// <summary>
        /// Insert var value into the sql and return the new sql.
        /// </summary>
        /// <param name="sqlReportVarsForm">
        /// The form that holds all parameters info.
        /// </param>
        /// <param name="sql">
        /// The sql to update.
        /// </param>
        /// <param name="varId">
        /// The id of the var to update
        /// </param>
        /// <param name="udsUid">
        /// Maps the uid of the userdatasource.
        /// </param>
        /// <param name="formatType">The format type of the var.</param>
        /// <returns>
        /// The new sql.
        /// </returns>
        private static string GetVarData(B1Form sqlReportVarsForm, string sql, int varId, string udsUid, FormatType formatType)
        {
            // If the placeholder is absent, the text comes back unchanged and the datasource is
            // never read. If it is present, the value is formatted by the datasource's datatype
            // and written into every occurrence.
            if (sql.Contains("[%" + varId + "]"))
            {
                // This stays empty for datatypes not listed below, which are then written in as
                // ''.
                string dataAsString = string.Empty;
                B1UserDatasource uds = sqlReportVarsForm.UserDatasources[udsUid];
                // The datatype is the one CreateSqlVar gave the datasource from the definition, so
                // INT, NUMBER and DATE definitions each take their own branch below.
                switch (uds.DataType)
                {
                    case BoDataType.dt_DATE:
                        {
                            DateTime value = uds.ValueAsDateTime;
                            // An empty date reads as DateTime.MinValue. It is replaced by the
                            // fixed date built below, so an empty date field still produces a
                            // value instead of year one.
                            if (value == DateTime.MinValue)
                            {
                                value = new DateTime(1753, 1, 1);
                            }

                            switch (formatType)
                            {
                                case FormatType.SqlBased:
                                    // yyyyMMdd with the invariant culture gives eight digits with
                                    // no separators, whatever the user's locale.
                                    dataAsString = value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                                    break;
                                case FormatType.TitleBased:
                                    // The title version uses the short date pattern of the current
                                    // culture, for display only.
                                    dataAsString = value.ToShortDateString();
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException("formatType");
                            }
                        }

                        break;
                    // All amount-like types are read as a double, so NUMBER definitions, which are
                    // stored as dt_SUM, take this branch.
                    case BoDataType.dt_MEASURE:
                    case BoDataType.dt_PERCENT:
                    case BoDataType.dt_PRICE:
                    case BoDataType.dt_QUANTITY:
                    case BoDataType.dt_RATE:
                    case BoDataType.dt_SUM:
                        switch (formatType)
                        {
                            case FormatType.SqlBased:
                                // The invariant culture keeps a dot as the decimal separator in
                                // the SQL. The title version below uses the current culture, so
                                // 1234.5 may show there as 1234,5 while the SQL gets 1234.5.
                                dataAsString = uds.ValueAsDouble.ToString(CultureInfo.InvariantCulture);
                                break;
                            case FormatType.TitleBased:
                                dataAsString = uds.ValueAsDouble.ToString();
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("formatType");
                        }

                        break;
                    // INT and INTEGER definitions are stored as dt_SHORT_NUMBER and are read as
                    // integers here.
                    case BoDataType.dt_SHORT_NUMBER:
                    case BoDataType.dt_LONG_NUMBER:
                        switch (formatType)
                        {
                            case FormatType.SqlBased:
                                // Integers are written with the invariant culture for the SQL and
                                // with the current culture for the title below.
                                dataAsString = uds.ValueAsInteger.ToString(CultureInfo.InvariantCulture);
                                break;
                            case FormatType.TitleBased:
                                dataAsString = uds.ValueAsInteger.ToString();
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("formatType");
                        }

                        break;
                    // Text is copied as entered. The quote doubling only happens for SQL, so it's
                    // becomes it''s in the SQL but stays it's in the title.
                    case BoDataType.dt_LONG_TEXT:
                    case BoDataType.dt_SHORT_TEXT:
                        dataAsString = uds.ValueAsString;
                        if (formatType == FormatType.SqlBased && dataAsString != null)
                        {
                            // Escape quotes so the value stays inside its sql literal.
                            dataAsString = dataAsString.Replace("'", "''");
                        }

                        break;
                }

                // A placeholder the SQL already wraps in quotes, '[%0]', is unwrapped first. The
                // final replace adds the quotes back once, instead of producing ''abc''.
                sql = sql.Replace("'[%" + varId + "]'", "[%" + varId + "]");

                // Here we try to replace like statements properly converted to literal 
                Regex regexLiteral = new Regex("LIKE[^']*'[^']*(?<vari>\\[%" + varId + "\\])[^']*'", RegexOptions.IgnoreCase);
                // The pattern finds LIKE, then any text without quotes, then one quoted literal
                // that contains the placeholder; case is ignored, so like also matches. Inside
                // such a literal the value is inserted without quotes of its own: Name LIKE
                // '%[%0]%' with abc becomes Name LIKE '%abc%'.
                MatchCollection matches = regexLiteral.Matches(sql);
                // Each match is handled separately, and the matches were all found in the SQL
                // before any replacement in this loop.
                for (int i = 0; i < matches.Count; i++)
                {
                    // convert <'Part[%0]Rest'> into <'Part123Rest'>
                    Match match = matches[i];
                    // The vari group always holds the placeholder text itself, [%n], so only that
                    // token is swapped inside the matched span.
                    string varValue = match.Groups["vari"].Value;
                    string replacement = match.Value.Replace(varValue, dataAsString);
                    // sql.Replace changes every occurrence of the matched text, so an identical
                    // LIKE clause elsewhere is converted in the same step.
                    sql = sql.Replace(match.Value, replacement);
                }

                // Any placeholder still left stands on its own and is replaced by the quoted
                // value, so Total > [%2] with 10 becomes Total > '10'.
                sql = sql.Replace("[%" + varId + "]", "'" + dataAsString + "'");
            }

            // The result is fed into the next GetVarData call, which is how
            // LaunchSqlReportWithVars works through all twenty indexes in turn.
            return sql;
        }

        /// <summary>
        /// Gets the type and description for var.
        /// </summary>
        /// <param name="sqlVars">
        /// The sql vars.
        /// </param>
        /// <param name="varId">
        /// The var id.
        /// </param>
        /// <returns>
        /// The <see cref="SqlVariableDataObject"/>.
        /// </returns>
        private static SqlVariableDataObject GetTypeAndDescriptionForVar(string sqlVars, int varId)
        {
            // These defaults apply when no entry exists for the id or its type is not recognised:
            // short text of length 254, caption Variable n, no object type and no valid values,
            // which CreateSqlVar shows as a plain edit.
            BoDataType type = BoDataType.dt_SHORT_TEXT;
            // The default caption uses the fixed English word, not the translated one DesignForm
            // uses for the hidden labels.
            string description = "Variable " + varId;
            int datatypeLenght = 254;
            string objectType = null;
            string objectTypeFieldName = null;
            // The dictionary stays empty unless a SQL: query or a Common list fills it, and its
            // emptiness is what decides between edit and combo box in CreateSqlVar.
            Dictionary<string, string> validValues = new Dictionary<string, string>();

            // Find required sql info.
            string[] varsSplitted = sqlVars.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string varString in varsSplitted)
            {
                // The opening bracket after the id keeps %1[ from matching an entry for %12[, and
                // Trim allows spaces around entries. Every matching entry is applied in turn, so a
                // later duplicate changes whatever fields its own type sets.
                if (varString.Trim().StartsWith("%" + varId + "["))
                {
                    // Found it....
                    // Format: %<id>[<type>] or %<id>[<type>|<description>], where type is INT, NUMBER, DATE, a table name or SQL:<query>.
                    string trimmedVar = varString.Trim();
                    // The number of digits in the id sets where the content starts: one for 0 to
                    // 9, two for 10 to 19.
                    int varIdLength = varId.ToString(CultureInfo.InvariantCulture).Length;
                    // This drops the %, the id and [ at the front and one character at the end.
                    // For example, %12[INT|Amount] has length 15, so it starts at 4 with length 15
                    // - 3 - 2 = 10, giving INT|Amount. The last character is dropped whatever it
                    // is, so the entry must end with ].
                    string varContent = trimmedVar.Substring(2 + varIdLength, trimmedVar.Length - 3 - varIdLength);
                    string typeRaw;
                    // Text after | is the caption. Since the split below uses |, neither the type
                    // part nor a SQL: query inside it can contain that character.
                    if (varContent.Contains("|"))
                    {
                        // It has a description.
                        string[] varExtraInfoSplitted = varContent.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        // Only the first two parts are used; a third part after another | is
                        // ignored.
                        typeRaw = varExtraInfoSplitted[0];
                        description = varExtraInfoSplitted[1];
                    }
                    else
                    {
                        // Without a |, the whole content is the type and the caption keeps its
                        // default.
                        typeRaw = varContent;
                    }

                    // SQL: is matched in any case, and its four characters are removed before the
                    // rest runs on the read-only data layer. The query's first column becomes the
                    // dictionary key, which is what the datasource receives, and its second column
                    // the value paired with it.
                    if (typeRaw.ToUpperInvariant().StartsWith("SQL:"))
                    {
                        // Retrieve thru query
                        IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(typeRaw.Remove(0, 4), SBO.QueryParsingOptions.FullOptimization);
                        // The try block ensures the reader is closed in finally, even if reading a
                        // row throws.
                        try
                        {
                            List<string> addedDescriptions = new List<string>();
                            foreach (IDataLayerReaderRow row in reader.Rows)
                            {
                                string rowDescription = row.GetValueAsString(0);
                                // Keys are compared in upper case, so a row whose first column
                                // differs only in case from an earlier one is skipped. This also
                                // keeps Dictionary.Add from throwing on exact duplicates, and the
                                // first such row wins.
                                if (!addedDescriptions.Contains(rowDescription.ToUpperInvariant()))
                                {
                                    validValues.Add(rowDescription, row.GetValueAsString(1));
                                    addedDescriptions.Add(rowDescription.ToUpperInvariant());
                                }
                            }
                        }
                        finally
                        {
                            // Closing in finally releases the reader whether the loop finished or
                            // threw.
                            reader.Close();
                        }
                    }
                    else
                    {
                        // Upper-casing makes the type names case-insensitive. A name that matches
                        // no case leaves every default in place.
                        switch (typeRaw.ToUpperInvariant())
                        {
                            // Both spellings map to dt_SHORT_NUMBER, which GetVarData reads with
                            // ValueAsInteger.
                            case "INTEGER":
                            case "INT":
                                type = BoDataType.dt_SHORT_NUMBER;
                                break;
                            // NUMBER maps to dt_SUM, which GetVarData reads as a double and writes
                            // with a dot as the decimal separator.
                            case "NUMBER":
                                type = BoDataType.dt_SUM;
                                break;
                            // DATE maps to dt_DATE, written as yyyyMMdd in the SQL, with an empty
                            // date replaced by a fixed value.
                            case "DATE":
                                type = BoDataType.dt_DATE;
                                break;
                            // From here the table types keep short text, set a shorter length, an
                            // object type and the field name for the choose-from-list. The object
                            // type string is what SetChooseFromList and ActivateLinkedButton
                            // switch on later.
                            case "OCRD":
                                datatypeLenght = 15;
                                objectType = "2";
                                objectTypeFieldName = "CardCode";
                                break;
                            case "OCPN":
                                datatypeLenght = 20;
                                objectType = "1320000012";
                                objectTypeFieldName = "CpnNo";
                                break;
                            case "OITM":
                                datatypeLenght = 20;
                                objectType = "4";
                                objectTypeFieldName = "ItemCode";
                                break;
                            case "OWHS":
                                datatypeLenght = 8;
                                objectType = "64";
                                objectTypeFieldName = "WhsCode";
                                break;
                            case "OOPR":
                                datatypeLenght = 8;
                                objectType = "97";
                                objectTypeFieldName = "OpprId";
                                break;
                            case "OACT":
                                datatypeLenght = 15;
                                objectType = "1";
                                objectTypeFieldName = "AcctCode";
                                break;
                            case "OCLG":
                                datatypeLenght = 8;
                                objectType = "33";
                                objectTypeFieldName = "ClgCode";
                                break;
                            case "OHEM":
                                datatypeLenght = 8;
                                objectType = "171";
                                objectTypeFieldName = "EmpId";
                                break;
                            case "OPKL":
                                datatypeLenght = 8;
                                objectType = "156";
                                objectTypeFieldName = "AbsEntry";
                                break;
                            case "OINS":
                                datatypeLenght = 8;
                                objectType = "176";
                                objectTypeFieldName = "insID";
                                break;
                            case "OSCL":
                                datatypeLenght = 8;
                                objectType = "191";
                                objectTypeFieldName = "callID";
                                break;
                            case "OCTR":
                                datatypeLenght = 8;
                                objectType = "190";
                                objectTypeFieldName = "ContractID";
                                break;
                            case "OSLT":
                                datatypeLenght = 8;
                                objectType = "189";
                                objectTypeFieldName = "SltCode";
                                break;
                            // OJDT is the only table here using the field Number. Its object type
                            // gets the Number column in SetChooseFromList and a journal-entry
                            // lookup in ActivateLinkedButton.
                            case "OJDT":
                                datatypeLenght = 20;
                                objectType = "30";
                                objectTypeFieldName = "Number";
                                break;
                            case "OQUT":
                            case "ORDR":
                            case "ODLN":
                            case "ORDN":
                            case "OINV":
                            case "ORIN":
                            case "ODPI":
                            case "OPOR":
                            case "OPDN":
                            case "ORPD":
                            case "OPCH":
                            case "ORPC":
                            case "ODPO":
                                datatypeLenght = 20;
                                // For these document tables the object type comes from
                                // ObjectType.GetFromTable, called with the table name as written
                                // in the definition, and all of them use DocNum.
                                objectType = ObjectType.GetFromTable(typeRaw);
                                objectTypeFieldName = "DocNum";
                                break;
                            // Payments, inventory documents and production orders set their object
                            // type strings directly. Each of these strings has its own case in
                            // ActivateLinkedButton.
                            case "ORCT":
                                datatypeLenght = 20;
                                objectType = "24";
                                objectTypeFieldName = "DocNum";
                                break;
                            case "OVPM":
                                datatypeLenght = 20;
                                objectType = "46";
                                objectTypeFieldName = "DocNum";
                                break;
                            case "OIGN":
                                datatypeLenght = 20;
                                objectType = "59";
                                objectTypeFieldName = "DocNum";
                                break;
                            case "OIGE":
                                datatypeLenght = 20;
                                objectType = "60";
                                objectTypeFieldName = "DocNum";
                                break;
                            case "OWOR":
                                datatypeLenght = 20;
                                objectType = "202";
                                objectTypeFieldName = "DocNum";
                                break;
                            case "OPRJ":
                                datatypeLenght = 20;
                                objectType = "63";
                                objectTypeFieldName = "PrjCode";
                                break;
                            // From here the types give no object type but a fixed list from
                            // Common, so CreateSqlVar shows a combo box and the stored value is a
                            // key of that list.
                            case "OITB":
                                datatypeLenght = 20;
                                validValues = Common.ItemGroups;
                                break;
                            case "OSLP":
                                datatypeLenght = 20;
                                validValues = Common.SalesEmployees;
                                break;
                            case "OSHP":
                                datatypeLenght = 20;
                                validValues = Common.ShippingTypes;
                                break;
                            case "OCLT":
                                datatypeLenght = 20;
                                validValues = Common.ActivityTypes;
                                break;
                            case "OCRG":
                                datatypeLenght = 20;
                                validValues = Common.BpGroups;
                                break;
                            case "OCRG_C":
                                datatypeLenght = 20;
                                validValues = Common.BpCustomerGroups;
                                break;
                            case "OCRG_S":
                                datatypeLenght = 20;
                                validValues = Common.BpSupplierGroups;
                                break;
                            case "OBPP":
                                datatypeLenght = 20;
                                validValues = Common.BpPriorities;
                                break;
                            case "OBGD":
                                datatypeLenght = 20;
                                validValues = Common.BudgetDistributionMethods;
                                break;
                            case "OCRY":
                                datatypeLenght = 20;
                                validValues = Common.Countries;
                                break;
                            case "OCRN":
                                datatypeLenght = 20;
                                validValues = Common.Currencies;
                                break;
                            case "OARG":
                                datatypeLenght = 20;
                                validValues = Common.CustomsGroups;
                                break;
                            case "OOCR":
                                datatypeLenght = 20;
                                validValues = Common.DistributionRules;
                                break;
                            case "ODUT":
                                datatypeLenght = 20;
                                validValues = Common.DunningTerms;
                                break;
                            case "OEXD":
                                datatypeLenght = 20;
                                validValues = Common.Freight;
                                break;
                            case "OHLD":
                                datatypeLenght = 20;
                                validValues = Common.Holidays;
                                break;
                            case "OIDC":
                                datatypeLenght = 20;
                                validValues = Common.Indicators;
                                break;
                            case "OCYC":
                                datatypeLenght = 20;
                                validValues = Common.InventoryCycles;
                                break;
                            case "OLNG":
                                datatypeLenght = 20;
                                validValues = Common.Languages;
                                break;
                            case "OLGT":
                                datatypeLenght = 20;
                                validValues = Common.LengthAndWidthUoM;
                                break;
                            case "OMRC":
                                datatypeLenght = 20;
                                validValues = Common.Manufacturers;
                                break;
                            case "OPYM":
                                datatypeLenght = 20;
                                validValues = Common.PaymentMethods;
                                break;
                            case "OPYM_IN":
                                datatypeLenght = 20;
                                validValues = Common.PaymentMethodsIn;
                                break;
                            case "OPYM_OUT":
                                datatypeLenght = 20;
                                validValues = Common.PaymentMethodsOut;
                                break;
                            case "OCTG":
                                datatypeLenght = 20;
                                validValues = Common.PaymentTerms;
                                break;
                            case "OPLN":
                                datatypeLenght = 20;
                                validValues = Common.Pricelists;
                                break;
                            case "OTER":
                                datatypeLenght = 20;
                                validValues = Common.Territories;
                                break;
                            case "OUSR":
                                datatypeLenght = 20;
                                validValues = Common.Users;
                                break;
                            case "OWGT":
                                datatypeLenght = 20;
                                validValues = Common.WeightUoM;
                                break;
                            // YES_NO and NO_YES are not table names. They only choose which of the
                            // two fixed Common lists fills the combo box.
                            case "YES_NO":
                                datatypeLenght = 20;
                                validValues = Common.YesNo;
                                break;
                            case "NO_YES":
                                datatypeLenght = 20;
                                validValues = Common.NoYes;
                                break;
                        }
                    }
                }
            }

            // ValidValues here is either the empty default, the rows of a SQL: query, or one of
            // the Common lists.
            return new SqlVariableDataObject(type, datatypeLenght, description, objectType, objectTypeFieldName, validValues);
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Holds a reference to all button controls.
        /// </summary>
        private struct Buttons
        {
            #region Constants and Fields

            /// <summary>
            /// The ok button.
            /// </summary>
            public const string Ok = "BOY_1";
            #endregion
        }

        /// <summary>
        /// Holds a reference to all chose from list controls.
        /// </summary>
        private struct ChooseFromList
        {
            #region Constants and Fields

            /// <summary>
            /// The var 0.
            /// </summary>
            public const string Var0 = "BOY_31";

            /// <summary>
            /// The var 1.
            /// </summary>
            public const string Var1 = "BOY_32";

            /// <summary>
            /// The var 2.
            /// </summary>
            public const string Var2 = "BOY_33";

            /// <summary>
            /// The var 3.
            /// </summary>
            public const string Var3 = "BOY_34";

            /// <summary>
            /// The var 4.
            /// </summary>
            public const string Var4 = "BOY_35";

            /// <summary>
            /// The var 5.
            /// </summary>
            public const string Var5 = "BOY_95";

            /// <summary>
            /// The var 6.
            /// </summary>
            public const string Var6 = "BOY_96";

            /// <summary>
            /// The var 7.
            /// </summary>
            public const string Var7 = "BOY_97";

            /// <summary>
            /// The var 8.
            /// </summary>
            public const string Var8 = "BOY_98";

            /// <summary>
            /// The var 9.
            /// </summary>
            public const string Var9 = "BOY_99";

            /// <summary>
            /// The var 10.
            /// </summary>
            public const string Var10 = "BOY_100";

            /// <summary>
            /// The var 11.
            /// </summary>
            public const string Var11 = "BOY_101";

            /// <summary>
            /// The var 12.
            /// </summary>
            public const string Var12 = "BOY_102";

            /// <summary>
            /// The var 13.
            /// </summary>
            public const string Var13 = "BOY_103";

            /// <summary>
            /// The var 14.
            /// </summary>
            public const string Var14 = "BOY_104";

            /// <summary>
            /// The var 15.
            /// </summary>
            public const string Var15 = "BOY_105";

            /// <summary>
            /// The var 16.
            /// </summary>
            public const string Var16 = "BOY_106";

            /// <summary>
            /// The var 17.
            /// </summary>
            public const string Var17 = "BOY_107";

            /// <summary>
            /// The var 18.
            /// </summary>
            public const string Var18 = "BOY_108";

            /// <summary>
            /// The var 19.
            /// </summary>
            public const string Var19 = "BOY_109";
            #endregion
        }

        /// <summary>
        /// Holds a reference to all combobox controls.
        /// </summary>
        private struct ComboBox
        {
            #region Constants and Fields

            /// <summary>
            /// The var 0.
            /// </summary>
            public const string Var0 = "BOY_42";

            /// <summary>
            /// The var 1.
            /// </summary>
            public const string Var1 = "BOY_43";

            /// <summary>
            /// The var 2.
            /// </summary>
            public const string Var2 = "BOY_44";

            /// <summary>
            /// The var 3.
            /// </summary>
            public const string Var3 = "BOY_45";

            /// <summary>
            /// The var 4.
            /// </summary>
            public const string Var4 = "BOY_46";

            /// <summary>
            /// The var 5.
            /// </summary>
            public const string Var5 = "BOY_79";

            /// <summary>
            /// The var 6.
            /// </summary>
            public const string Var6 = "BOY_80";

            /// <summary>
            /// The var 7.
            /// </summary>
            public const string Var7 = "BOY_81";

            /// <summary>
            /// The var 8.
            /// </summary>
            public const string Var8 = "BOY_82";

            /// <summary>
            /// The var 9.
            /// </summary>
            public const string Var9 = "BOY_83";

            /// <summary>
            /// The var 10.
            /// </summary>
            public const string Var10 = "BOY_84";

            /// <summary>
            /// The var 11.
            /// </summary>
            public const string Var11 = "BOY_85";

            /// <summary>
            /// The var 12.
            /// </summary>
            public const string Var12 = "BOY_86";

            /// <summary>
            /// The var 13.
            /// </summary>
            public const string Var13 = "BOY_87";

            /// <summary>
            /// The var 14.
            /// </summary>
            public const string Var14 = "BOY_88";

            /// <summary>
            /// The var 15.
            /// </summary>
            public const string Var15 = "BOY_89";

            /// <summary>
            /// The var 16.
            /// </summary>
            public const string Var16 = "BOY_90";

            /// <summary>
            /// The var 17.
            /// </summary>
            public const string Var17 = "BOY_91";

            /// <summary>
            /// The var 18.
            /// </summary>
            public const string Var18 = "BOY_92";

            /// <summary>
            /// The var 19.
            /// </summary>
            public const string Var19 = "BOY_93";
            #endregion
        }

        /// <summary>
        /// Holds a reference to all edit text controls.
        /// </summary>
        private struct EditText
        {
            #region Constants and Fields

            /// <summary>
            /// The var 0.
            /// </summary>
            public const string Var0 = "BOY_18";

            /// <summary>
            /// The var 1.
            /// </summary>
            public const string Var1 = "BOY_19";

            /// <summary>
            /// The var 2.
            /// </summary>
            public const string Var2 = "BOY_20";

            /// <summary>
            /// The var 3.
            /// </summary>
            public const string Var3 = "BOY_21";

            /// <summary>
            /// The var 4.
            /// </summary>
            public const string Var4 = "BOY_22";

            /// <summary>
            /// The var 5.
            /// </summary>
            public const string Var5 = "BOY_63";

            /// <summary>
            /// The var 6.
            /// </summary>
            public const string Var6 = "BOY_64";

            /// <summary>
            /// The var 7.
            /// </summary>
            public const string Var7 = "BOY_65";

            /// <summary>
            /// The var 8.
            /// </summary>
            public const string Var8 = "BOY_66";

            /// <summary>
            /// The var 9.
            /// </summary>
            public const string Var9 = "BOY_67";

            /// <summary>
            /// The var 10.
            /// </summary>
            public const string Var10 = "BOY_68";

            /// <summary>
            /// The var 11.
            /// </summary>
            public const string Var11 = "BOY_69";

            /// <summary>
            /// The var 12.
            /// </summary>
            public const string Var12 = "BOY_70";

            /// <summary>
            /// The var 13.
            /// </summary>
            public const string Var13 = "BOY_71";

            /// <summary>
            /// The var 14.
            /// </summary>
            public const string Var14 = "BOY_72";

            /// <summary>
            /// The var 15.
            /// </summary>
            public const string Var15 = "BOY_73";

            /// <summary>
            /// The var 16.
            /// </summary>
            public const string Var16 = "BOY_74";

            /// <summary>
            /// The var 17.
            /// </summary>
            public const string Var17 = "BOY_75";

            /// <summary>
            ///  The var 18.
            /// </summary>
            public const string Var18 = "BOY_76";

            /// <summary>
            /// The var 19.
            /// </summary>
            public const string Var19 = "BOY_77";
            #endregion
        }

        /// <summary>
        /// Holds a reference to all linked button controls.
        /// </summary>
        private struct LinkedButton
        {
            #region Constants and Fields

            /// <summary>
            /// The var 0.
            /// </summary>
            public const string Var0 = "BOY_36";

            /// <summary>
            /// The var 1.
            /// </summary>
            public const string Var1 = "BOY_37";

            /// <summary>
            /// The var 2.
            /// </summary>
            public const string Var2 = "BOY_38";

            /// <summary>
            /// The var 3.
            /// </summary>
            public const string Var3 = "BOY_39";

            /// <summary>
            /// The var 4.
            /// </summary>
            public const string Var4 = "BOY_40";

            /// <summary>
            /// The var 5.
            /// </summary>
            public const string Var5 = "BOY_110";

            /// <summary>
            /// The var 6.
            /// </summary>
            public const string Var6 = "BOY_111";

            /// <summary>
            /// The var 7.
            /// </summary>
            public const string Var7 = "BOY_112";

            /// <summary>
            /// The var 8.
            /// </summary>
            public const string Var8 = "BOY_113";

            /// <summary>
            /// The var 9.
            /// </summary>
            public const string Var9 = "BOY_114";

            /// <summary>
            /// The var 10.
            /// </summary>
            public const string Var10 = "BOY_115";

            /// <summary>
            /// The var 11.
            /// </summary>
            public const string Var11 = "BOY_116";

            /// <summary>
            /// The var 12.
            /// </summary>
            public const string Var12 = "BOY_117";

            /// <summary>
            /// The var 13.
            /// </summary>
            public const string Var13 = "BOY_118";

            /// <summary>
            /// The var 14.
            /// </summary>
            public const string Var14 = "BOY_119";

            /// <summary>
            /// The var 15.
            /// </summary>
            public const string Var15 = "BOY_120";

            /// <summary>
            /// The var 16.
            /// </summary>
            public const string Var16 = "BOY_121";

            /// <summary>
            /// The var 17.
            /// </summary>
            public const string Var17 = "BOY_122";

            /// <summary>
            /// The var 18.
            /// </summary>
            public const string Var18 = "BOY_123";

            /// <summary>
            /// The var 19.
            /// </summary>
            public const string Var19 = "BOY_124";
            #endregion
        }

        /// <summary>
        /// Holds a reference to all static text controls.
        /// </summary>
        private struct StaticText 
        {
            #region Constants and Fields

            /// <summary>
            /// The var 0.
            /// </summary>
            public const string Var0 = "BOY_23";

            /// <summary>
            /// The var 1.
            /// </summary>
            public const string Var1 = "BOY_24";

            /// <summary>
            /// The var 2.
            /// </summary>
            public const string Var2 = "BOY_25";

            /// <summary>
            /// The var 3.
            /// </summary>
            public const string Var3 = "BOY_26";

            /// <summary>
            /// The var 4.
            /// </summary>
            public const string Var4 = "BOY_27";

            /// <summary>
            /// The var 5.
            /// </summary>
            public const string Var5 = "BOY_126";

            /// <summary>
            /// The var 6.
            /// </summary>
            public const string Var6 = "BOY_127";

            /// <summary>
            /// The var 7.
            /// </summary>
            public const string Var7 = "BOY_128";

            /// <summary>
            /// The var 8.
            /// </summary>
            public const string Var8 = "BOY_129";

            /// <summary>
            /// The var 9.
            /// </summary>
            public const string Var9 = "BOY_130";

            /// <summary>
            /// The var 10.
            /// </summary>
            public const string Var10 = "BOY_131";

            /// <summary>
            /// The var 11.
            /// </summary>
            public const string Var11 = "BOY_132";

            /// <summary>
            ///The var 12.
            /// </summary>
            public const string Var12 = "BOY_133";

            /// <summary>
            /// The var 13.
            /// </summary>
            public const string Var13 = "BOY_134";

            /// <summary>
            /// The var 14.
            /// </summary>
            public const string Var14 = "BOY_135";

            /// <summary>
            /// The var 15.
            /// </summary>
            public const string Var15 = "BOY_136";

            /// <summary>
            /// The var 16.
            /// </summary>
            public const string Var16 = "BOY_137";

            /// <summary>
            /// The var 17.
            /// </summary>
            public const string Var17 = "BOY_138";

            /// <summary>
            /// The var 18.
            /// </summary>
            public const string Var18 = "BOY_139";

            /// <summary>
            /// The var 19.
            /// </summary>
            public const string Var19 = "BOY_140";
            #endregion
        }

        /// <summary>
        /// Holds a reference to all user data sources.
        /// </summary>
        private struct Userdatasource
        {
            #region Constants and Fields

            /// <summary>
            /// The var 0.
            /// </summary>
            public const string Var0 = "BOY_13";

            /// <summary>
            /// The var 1.
            /// </summary>
            public const string Var1 = "BOY_14";

            /// <summary>
            /// The var 2.
            /// </summary>
            public const string Var2 = "BOY_15";

            /// <summary>
            /// The var 3.
            /// </summary>
            public const string Var3 = "BOY_16";

            /// <summary>
            /// The var 4.
            /// </summary>
            public const string Var4 = "BOY_17";

            /// <summary>
            /// The var 5.
            /// </summary>
            public const string Var5 = "BOY_47";

            /// <summary>
            /// The var 6.
            /// </summary>
            public const string Var6 = "BOY_48";

            /// <summary>
            /// The var 7.
            /// </summary>
            public const string Var7 = "BOY_49";

            /// <summary>
            /// The var 8.
            /// </summary>
            public const string Var8 = "BOY_50";

            /// <summary>
            /// The var 9.
            /// </summary>
            public const string Var9 = "BOY_51";

            /// <summary>
            /// The var 10.
            /// </summary>
            public const string Var10 = "BOY_52";

            /// <summary>
            /// The var 11.
            /// </summary>
            public const string Var11 = "BOY_53";

            /// <summary>
            /// The var 12.
            /// </summary>
            public const string Var12 = "BOY_54";

            /// <summary>
            /// The var 13.
            /// </summary>
            public const string Var13 = "BOY_55";

            /// <summary>
            /// The var 14.
            /// </summary>
            public const string Var14 = "BOY_56";

            /// <summary>
            /// The var 15.
            /// </summary>
            public const string Var15 = "BOY_57";

            /// <summary>
            /// The var 16.
            /// </summary>
            public const string Var16 = "BOY_58";

            /// <summary>
            /// The var 17.
            /// </summary>
            public const string Var17 = "BOY_59";

            /// <summary>
            /// The var 18.
            /// </summary>
            public const string Var18 = "BOY_60";

            /// <summary>
            /// The var 19.
            /// </summary>
            public const string Var19 = "BOY_61";

            /// <summary>
            /// The select data parent form uid.
            /// </summary>
            public const string SelectDataParentFormUid = "BOY_30";

            /// <summary>
            /// The universal function code.
            /// </summary>
            public const string UniversalFunctionCode = "BOY_141";

            /// <summary>
            /// The title.
            /// </summary>
            public const string Title = "BOY_U1";

            /// <summary>
            /// The form type suffix.
            /// </summary>
            public const string FormTypeSuffix = "BOY_U2";

            /// <summary>
            /// The sql to execute.
            /// </summary>
            public const string SqlToExecute = "BOY_U3";
            #endregion
        }
        #endregion
    }
}
