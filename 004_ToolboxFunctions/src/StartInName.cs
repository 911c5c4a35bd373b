/*
 * Moves keyboard focus to a chosen field on document, banking, item and business partner forms.
 * This happens at form load, after item 1 is pressed in add mode on some forms, and after menu
 * commands 1281, 1282 and 1287. Four config flags gate the groups independently, and because no
 * form type appears in two groups, each event focuses at most one field. All paths go through
 * InitiateStartInName. The form-type lists in HandleItemEvent, HandleMenuEvent and
 * SetupEventFilter have to stay in step; otherwise a form either gets events it ignores or never
 * gets the events it handles.
 */
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Toolbox.Model;

namespace Toolbox.Functions
{
    /// <summary>
    /// This little function puts focus in the correct field at form start. (or document when clicking OK)
    /// </summary>
    public class StartInName : IFunction, IFunctionItemEvent, IFunctionMenuEvent
    {
        /// <summary>
        /// Focuses the item with the given UID; Items is indexed directly, so the UID must exist on
        /// the form.
        /// </summary>
        private static void InitiateStartInName(B1Form eventForm, string nameItemUid)
        {
            eventForm.Items[nameItemUid].Focus();
        }
        /// <summary>
        /// Handle an item event
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="eventForm"></param>
        /// <param name="addonData"></param>
        /// <param name="config"></param>
        public void HandleItemEvent(B1ItemEvent pVal, B1Form eventForm, AddonData addonData, Config config)
        {      
            // Each flag block below runs on its own, with no early exit between them.
            if(config.Documents.UseStartInName)
            {
                switch (pVal.FormTypeEx)
                {
                    #region DocumentForms

                    case "320":
                        // Pressing item 1 in add mode refocuses field 11, so the next new document
                        // starts there too.
                        if (pVal.IsFormLoading() || pVal.IsItemPressed("1", BoFormMode.fm_ADD_MODE))
                        {
                            InitiateStartInName(eventForm, "11");
                        }
                        break;

                    case "60110":
                        // Form 60110 is only refocused on load, even though its item-pressed
                        // events are registered.
                        if (pVal.IsFormLoading())
                        {
                            InitiateStartInName(eventForm, "79");
                        }
                        break;

                    // These document types all share field 54 and the same load-or-add rule; the
                    // list matches those in HandleMenuEvent and SetupEventFilter.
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
                        if (pVal.IsFormLoading() || pVal.IsItemPressed("1", BoFormMode.fm_ADD_MODE))
                        {
                            InitiateStartInName(eventForm, "54");
                        }
                        break;

                    #endregion
                }
            }

            if (config.Banking.UseStartInName)
            {
                switch (pVal.FormTypeEx)
                {
                    case "170":
                    case "426":
                        // Both branches focus field 32, one on load and the other after item 1 in
                        // add mode.
                        if (pVal.IsFormLoading())
                        {
                            InitiateStartInName(eventForm, "32");
                        }
                        else if (pVal.IsItemPressed("1", BoFormMode.fm_ADD_MODE))
                        {
                            InitiateStartInName(eventForm, "32");
                        }
                        break;
                }
            }

            if (config.Items.UseStartInDescription)
            {
                // Items only get focus on load; the item-pressed events registered for form 150
                // are not used here.
                if (pVal.IsFormLoading() && pVal.FormTypeEx == "150")
                {
                    InitiateStartInName(eventForm, "7");
                }
            }

            if (config.BusinessPartner.UseStartInName)
            {
                // Business partners likewise only on load, although item-pressed is registered for
                // form 134.
                if (pVal.IsFormLoading() && pVal.FormTypeEx == "134")
                {
                    InitiateStartInName(eventForm, "7");
                }
            }
        }

        /// <summary>
        /// Handle an event. 
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="eventForm"></param>
        /// <param name="addonData"></param>
        /// <param name="config"></param>
        public void HandleMenuEvent(B1MenuEvent pVal, B1Form eventForm, AddonData addonData, Config config)
        {
            // Every branch requires BeforeAction to be false, so focus moves only after the menu
            // command has run.
            switch (pVal.MenuUID)
            {
                case "1281":

                    // The return skips the item check, which could not match a form 134 anyway.
                    if (config.BusinessPartner.UseStartInName && !pVal.BeforeAction && eventForm.TypeEx == "134")
                    {
                        InitiateStartInName(eventForm, "7");
                        return;
                    }

                    if (config.Items.UseStartInDescription && !pVal.BeforeAction && eventForm.TypeEx == "150")
                    {
                        InitiateStartInName(eventForm, "7");
                    }

                    break;

                #region Create

                // Both menu commands use the same form-to-field mapping as form load.
                case "1282":
                case "1287":

                    if (config.Banking.UseStartInName)
                    {
                        if (!pVal.BeforeAction && eventForm.TypeEx == "170")
                        {
                            InitiateStartInName(eventForm, "32");
                        }
                        else if (!pVal.BeforeAction && eventForm.TypeEx == "426")
                        {
                            InitiateStartInName(eventForm, "32");
                        }
                    }


                    // Documents are handled after banking; 320 and 60110 have their own fields and
                    // all other types go to the shared list.
                    if (config.Documents.UseStartInName)
                    {
                        if (!pVal.BeforeAction && eventForm.TypeEx == "320")
                        {
                            InitiateStartInName(eventForm, "11");
                        }
                        else if (!pVal.BeforeAction && eventForm.TypeEx == "60110")
                        {
                            InitiateStartInName(eventForm, "79");
                        }
                        else if (!pVal.BeforeAction)
                        {
                            #region Other forms with bp card code
                            // Form types not listed here get no focus change.
                            switch (eventForm.TypeEx)
                            {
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
                                    InitiateStartInName(eventForm, "54");
                                    break;
                            }
                            #endregion
                        }
                    }

                    break;
                #endregion
            }
        }

        /// <summary>
        /// Setup the event filter
        /// </summary>
        /// <param name="eventFilter"></param>
        /// <param name="config"></param>
        public void SetupEventFilter(SBO.AddonLogic.AddonEventFilter eventFilter, Config config)
        {
            if (config.Documents.UseStartInName)
            {
                // Registers load and item-pressed for all 21 document form types, including 60110,
                // whose item-pressed events the handler ignores.
                eventFilter.Add(BoEventTypes.et_FORM_LOAD, "320", "60110", "149", "60091", "65300", "65308", "140",
                    "139", "180", "179", "133", "60090", "60092", "65309", "65301", "141", "540000988",
                    "142", "181", "182", "143");

                eventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "320", "60110", "149", "60091", "65300", "65308", "140",
                    "139", "180", "179", "133", "60090", "60092", "65309", "65301", "141", "540000988",
                    "142", "181", "182", "143");
            }

            if (config.BusinessPartner.UseStartInName)
            {
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_LOAD, "134");
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "134");
            }

            if (config.Items.UseStartInDescription)
            {
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_LOAD, "150");
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "150");
            }

            if (config.Banking.UseStartInName)
            {
                // Both banking form types need load and item-pressed, matching the two branches in
                // HandleItemEvent.
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_LOAD, "170", "426");
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "170", "426");
            }
        }
    }
}
