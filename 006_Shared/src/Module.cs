/*
 * Plugs the shared features of an SAP Business One add-on into the add-on framework by overriding
 * the ModuleAdapter hooks. Setup hooks declare user tables, their fields and UDOs, menu entries, a
 * help button and the event filter; ReportFeedback returns usage and cache counts. At run time, a
 * right-click builds a copy-system-information menu and stores what was clicked in two static
 * controllers. EventMenu later reads those controllers to copy the chosen value to the clipboard.
 * The after-action right-click clears that state again, so the menu handlers only ever see data
 * from the latest right-click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SBO.DI.Metadata;
using SBO.UI;
using SAPbobsCOM;
using SBO.Logging;
using SBO.Feedback.Control;
using SBO.Feedback.Model;
using SBO.AddonLogic;
using SBO.AddonLogic.Control.CopySystemInformation;
using SBO.AddonLogic.Model;
using SBO.UI.Events;
using SBO.AddonLogic.LRF;
using SBO.ID;
using Shared.Control;
using Shared.Model;
using SAPbouiCOM;
using Shared.LRF;

namespace Shared
{
    public class Module : ModuleAdapter
    {
        public const string WidgetCategoryName = "B1 Usability Package Widgets";

        /// <summary>
        /// Only read here, when ReportFeedback reports the select-users count; nothing in this
        /// class changes it.
        /// </summary>
        internal static int FeedbackSelectUsersCount;
        /// <summary>
        /// Public so that other code can count editor opens; ReportFeedback always reports it,
        /// cached or not.
        /// </summary>
        public static int HtmlEditorOpenCount;
        /// <summary>
        /// Static so the information stored by AddCopySystem survives until the menu event that
        /// copies it. The menu handlers read LastPressed from it and show a warning when it is
        /// null.
        /// </summary>
        private static readonly DynamicSyntaxInformationController DynamicSyntaxInformationController = new DynamicSyntaxInformationController();
        /// <summary>
        /// Also static and shared between AddCopySystem, which stores LastPressedDocEntry, and the
        /// BOY_SOLVABEX_RCDOCENTRY menu case, which copies it.
        /// </summary>
        private static readonly DocEntryController DocEntryController = new DocEntryController();

        public Module(SBO.AddonLogic.AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Builds the feedback entry for the BOY_SHARED module. When the user-group cache is not
        /// loaded, the result holds only one entry, the HTML editor open count. When it is loaded,
        /// it holds five entries: three cached counts, the select-users count and the open count.
        /// </summary>
        public override FeedbackModule ReportFeedback()
        {
            var module = new FeedbackModule("BOY_SHARED", "Shared");

            // The three cached counts are only read when IsCached is true, so a report never reads
            // the user groups, categories or snippets from an unloaded cache.
            if (UserGroupController.IsCached)
            {
                module.AddEntry(new ModuleEntry("User groups", UserGroupController.GetUserGroups().Count, Operation.Cached));
                module.AddEntry(new ModuleEntry("Configuration Categories", ConfigurationCategoriesController.GetCategories().Count, Operation.Cached));
                module.AddEntry(new ModuleEntry("DotNet Snippets", DotNetCodeController.GetDotNotCode().Count, Operation.Cached));

                module.AddEntry(new ModuleEntry("Select users count", FeedbackSelectUsersCount, Operation.Use)); 
            }
             module.AddEntry(new ModuleEntry("Html Editor Open Count", HtmlEditorOpenCount, Operation.Use)); 
            return module;
        }

        /// <summary>
        /// Besides the base menu items, this removes BOY_SOLVABEX_HCONVERT, which SetupData adds under
        /// Tools.
        /// </summary>
        public override void RemoveMenuItems()
        {
            // The base menu items are removed first, then the Tools entry that SetupData adds.
            base.RemoveMenuItems();
            B1MenuItem.RemoveMenuItem("BOY_SOLVABEX_HCONVERT");            
        }

        /// <summary>
        /// The header and line tables created here are named again in SetupFields and SetupUDO. A
        /// renamed table must be changed in all three places, or fields and UDOs would point at a
        /// missing table. Each Add gets the same metadataChanges flag by ref.
        /// </summary>
        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_USERGROUP", "SOLVABEX: UserGroup", SAPbobsCOM.BoUTBTableType.bott_MasterData, ref metadataChanges);
            // A lines table for the user-group header. SetupUDO attaches it to the
            // BOY_SOLVABEX_USERGROUP object.
            UserDefinedTables.Add("BOY_SOLVABEX_USERGROUPL", "SOLVABEX: UserGroup Line", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            
            UserDefinedTables.Add("BOY_SOLVABEX_DOTNETCODE", "SOLVABEX: DotNet code", SAPbobsCOM.BoUTBTableType.bott_MasterData, ref metadataChanges);
            
            UserDefinedTables.Add("BOY_SOLVABEX_CATE", "Config categories", SAPbobsCOM.BoUTBTableType.bott_MasterData, ref metadataChanges);
            // Ten line tables, L01 to L10. SetupUDO attaches them to the config categories object
            // in this same order.
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L01", "Config categories - Line 01", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L02", "Config categories - Line 02", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L03", "Config categories - Line 03", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L04", "Config categories - Line 04", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L05", "Config categories - Line 05", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L06", "Config categories - Line 06", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L07", "Config categories - Line 07", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L08", "Config categories - Line 08", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L09", "Config categories - Line 09", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_SOLVABEX_CATE_L10", "Config categories - Line 10", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);

            // These two no-object tables get their fields in SetupFields, but SetupUDO registers
            // no UDO for them.
            UserDefinedTables.Add("BOY_SBO_EXTDATA", "Elderix: Extended Data", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add("BOY_SBO_SCHEDULE", "Elderix: Recurring Schedules", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
            base.EventRightClick(pVal, eventForm);

            // Before the menu opens, the copy submenu is built only for SOLVABEX super users. After
            // the menu closes, the submenu and the cached right-click state are torn down. Each
            // right-click therefore starts from an empty menu, with no items left over from the
            // last field.
            if (pVal.BeforeAction)
            {
                // Users who fail this check still get the base handling, but no copy submenu is
                // added.
                if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser())
                {
                    AddCopySystem(pVal, eventForm);
                }
            }
            else
            {
                B1MenuItem.RemoveMenuItem("BOY_SOLVABEX_RCSUB");
                B1MenuItem.RemoveMenuItem("BOY_SOLVABEX_RCCOPY");

                // Clearing LastPressed means a copy item chosen after the reset finds nothing and
                // shows the NothingToCopy warning instead of copying stale data.
                DynamicSyntaxInformationController.ResetLastPressed();
                DocEntryController.ResetLastPressed();

                RightClickController.ResetCache();
            }

        }

        /// <summary>
        /// Builds the copy submenu under Edit for the form and cell that were right-clicked. Each
        /// item is added only when its value is not blank. For example, a click on a matrix cell
        /// with a table name, a field and a value gives table, field and value items. A click with
        /// no item uid gives only the form type item and, when it is known, the DocEntry item.
        /// Errors while reading the information are reported but do not stop the right-click.
        /// </summary>
        private static void AddCopySystem(B1RightClickEvent pVal, B1Form eventForm)
        {            
            B1MenuItem copySystem;
            try
            {
                // The BOY_41_SQLCHART form gets no copy submenu at all. If reading TypeEx throws,
                // the empty catch swallows it and the menu is built anyway.
                if (eventForm.TypeEx == "BOY_41_SQLCHART")
                {
                    return;
                }
            }
            catch
            {
            }

            // The header is added before the try block, so it stays in the menu even when reading
            // the information fails. In that case it keeps whatever items were added before the
            // exception.
            copySystem = B1MenuItem.TopmenuSections.Edit.AddMenuHeader("BOY_SOLVABEX_RCCOPY", SboTranslation.CopySystemInformation, 5, SBO.ID.Icon.Information);

            try
            {
                string tableName = null;
                
                // Without an item uid (for example a click on the form background), no item or
                // column information is read and LastPressed keeps its earlier value.
                if (!string.IsNullOrWhiteSpace(pVal.ItemUid))
                {
                    var information = DynamicSyntaxInformationController.GetInformation(eventForm, pVal.ItemUid, pVal.ColUid);
                    // Stored before any menu item is added, because the EventMenu copy cases read
                    // their values from LastPressed, not from the menu captions.
                    DynamicSyntaxInformationController.LastPressed = information;

                    if (!string.IsNullOrWhiteSpace(information.ItemSyntax))
                    {
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCITEMSYN", string.Format(SboTranslation.CopyItemSyntax, information.ItemSyntax));
                    }

                    if (!string.IsNullOrWhiteSpace(information.TableSyntax))
                    {
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCTABLESYN", string.Format(SboTranslation.CopyTableSyntax, information.TableSyntax));
                    }

                    if (!string.IsNullOrWhiteSpace(information.ItemUid))
                    {
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCITEMUID", string.Format(SboTranslation.CopyItemUid, information.ItemUid));
                    }

                    if (!string.IsNullOrWhiteSpace(information.ColUid))
                    {
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCCOLUID", string.Format(SboTranslation.CopyColumnUid, information.ColUid));
                    }

                    if (!string.IsNullOrWhiteSpace(information.TableName))
                    {
                        // The table name is kept so that the object-type lookup after the DocEntry
                        // step can use it.
                        tableName = information.TableName;
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCTABLE", string.Format(SboTranslation.CopyTableName, information.TableName));
                    }

                    if (!string.IsNullOrWhiteSpace(information.TableField))
                    {
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCFIELD", string.Format(SboTranslation.CopyTableFieldname, information.TableField));
                    }

                    if (!string.IsNullOrWhiteSpace(information.Value))
                    {
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCVALUE", string.Format(SboTranslation.CopyValue, information.Value));
                    }
                }

                // The form type item is added even when no item uid was clicked. Its handler reads
                // TypeEx again from the event form.
                copySystem.AddMenuItem("BOY_SOLVABEX_RCFORMTYPE", string.Format(SboTranslation.CopyFormtype, eventForm.TypeEx));

                // This is stored for the BOY_SOLVABEX_RCDOCENTRY handler, which reads
                // LastPressedDocEntry directly.
                DocEntryController.LastPressedDocEntry = DocEntryController.GetDocEntryFromForm(eventForm);

                // Null and zero both mean no DocEntry item. A DocEntry of 0 is treated as no
                // record, and a value such as 15 gives an item that shows 15.
                if (DocEntryController.LastPressedDocEntry != null)
                {
                    if (DocEntryController.LastPressedDocEntry.Value != 0)
                    {
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCDOCENTRY", string.Format(SboTranslation.CopyDocEntry, DocEntryController.LastPressedDocEntry));                        
                    }
                }

                // Only done when a table name was found. If ObjectType.GetFromTable returns null
                // for it, no object-type item is added.
                if (!string.IsNullOrEmpty(tableName))
                {
                    string objt = ObjectType.GetFromTable(tableName);
                    if (objt != null)
                    {
                        copySystem.AddMenuItem("BOY_SOLVABEX_RCOBJT", string.Format(SboTranslation.CopyObjectType, objt));  
                    }
                    
                }
            }
            catch(Exception ex)
            {
                // The status bar gets only the exception message, while the log gets the full
                // exception text from ex.ToString, including the stack trace.
                string message = SboTranslation.CouldNotShowSystemInformationProperly;
                Notification.StatusbarWarning(message + ": " + ex.Message);
                Log.WriteDefaultLogEntry(message + ": " + ex, LogEntryType.Error);
            }
        }

        /// <summary>
        /// Adds the fields for the tables from SetupTables; base fields are set up first. Sizes
        /// matter: BOY_USER holds user codes of up to 8 characters, and the references and usings
        /// fields stop at 254 characters.
        /// </summary>
        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_USERGROUPL", "BOY_USER", "UserCode", 8, ref metadataChanges);
            UserDefinedFields.AddText("BOY_SOLVABEX_DOTNETCODE", "BOY_DOTDYCO", "Code", ref metadataChanges);
            // The default is the CSharp enum value written as an integer string. The field is one
            // character wide, so it can only hold enum values from 0 to 9.
            UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_DOTNETCODE", "BOY_DOTDYCOL", "Language", 1, ((int)DotNetProgrammingLanauge.CSharp).ToString(), true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_DOTNETCODE", "BOY_DOTDYCOR", "References", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_DOTNETCODE", "BOY_DOTDYCOU", "Using/Imports", 254, ref metadataChanges);

            // The default is ConfigurationMode; the BOY_SOLVABEX_RCSTCM and BOY_SOLVABEX_RCSTSM menu
            // handlers overwrite it for the current user.
            UserDefinedFields.AddNumeric("OUSR", "BOY_SOLVABEX_RCS", "Right Click Style", 11, ((int)UserRightClickStyle.ConfigurationMode).ToString(), true, ref metadataChanges);
            
            UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CATE", "BOY_DESCRIPTION", "Description", 254, ref metadataChanges);

            // BOY_KEY is a 100-character key. The ten text fields added after it carry the data
            // for that key.
            UserDefinedFields.AddAlphaRegular("BOY_SBO_EXTDATA", "BOY_KEY", "Key", 100, ref metadataChanges);
            // Creates BOY_PART_0 to BOY_PART_9; for example, i = 3 gives the field code BOY_PART_3
            // with the description Part3.
            for (int i = 0; i < 10; i++)
            {
                string fieldCode = "BOY_PART_" + i;
                string description = "Part" + i;
                UserDefinedFields.AddText("BOY_SBO_EXTDATA", fieldCode, description, ref metadataChanges);
            }

            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_CONF_ID", "Configuration Id", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_COMPONENT", "Component", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_COMP_PATH", "Component Relative Path", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_NAME", "Name", 254, ref metadataChanges);
            // These four numeric fields are added without a size, unlike the right-click style
            // field on OUSR, which is given 11.
            UserDefinedFields.AddNumeric("BOY_SBO_SCHEDULE", "BOY_DAYINMONTH", "Day in Month", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_SBO_SCHEDULE", "BOY_END_TYPE", "EndType", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_SBO_SCHEDULE", "BOY_INTERVAL", "Interval", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_SBO_SCHEDULE", "BOY_REC_TYPE", "RecuringType", ref metadataChanges);

            // A one-character flag with the default N. The weekday fields further down follow the
            // same pattern.
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_KILL_HANG", "Kill If Not Finished", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_SBO_SCHEDULE", "BOY_RETRY_KILL", "Retry Count Before Kill", ref metadataChanges);

            // The start and end dates are stored as 254-character text, not as date fields, so any
            // code that reads them must parse the text.
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_START", "Start Date", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_END", "End Date", 254, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_S_EMAIL", "Success Email", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_E_EMAIL", "Error Email", 254, ref metadataChanges);

            // One Y/N style flag per weekday, all with the default N, so a new schedule row has no
            // days selected.
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_MONDAY", "Monday", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_TUESDAY", "Tuesday", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_WEDNESDAY", "Wednesday", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_THURSDAY", "Thursday", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_FRIDAY", "Friday", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_SATURDAY", "Saturday", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_SUNDAY", "Sunday", 1, "N", true, ref metadataChanges);

            // Last update is also kept as text, not as a date field.
            UserDefinedFields.AddAlphaRegular("BOY_SBO_SCHEDULE", "BOY_LAST_UPDATE", "Last Updated", 254, ref metadataChanges);
        }

        /// <summary>
        /// Registers three master-data UDOs, each searchable by Code and Name. The config
        /// categories UDO has the ID BOY_SOLVABEX_CONFIGCATE but is stored in the table BOY_SOLVABEX_CATE,
        /// and its ten line tables are attached in order.
        /// </summary>
        public override void SetupUDO(ref bool metadataChanges)
        {
            base.SetupUDO(ref metadataChanges);
            // Code and Name are the search fields of the user-group UDO. Each UDO further down
            // gets its own search field set, even though the pairs are the same.
            UserDefinedObjectsSearchFields udoUsers = new UserDefinedObjectsSearchFields();
            udoUsers.Add("Code", "Code");
            udoUsers.Add("Name", "Name");

            UserDefinedObjectsLines udoUserGroup = new UserDefinedObjectsLines();
            udoUserGroup.Add("BOY_SOLVABEX_USERGROUPL");

            UserDefinedObjects.AddMasterDataUdo("BOY_SOLVABEX_USERGROUP", "Usergroup", "BOY_SOLVABEX_USERGROUP", false, true, false, udoUsers, udoUserGroup, ref metadataChanges);

            UserDefinedObjectsSearchFields udoFields = new UserDefinedObjectsSearchFields();
            udoFields.Add("Code", "Code");
            udoFields.Add("Name", "Name");
            // The DotNet code UDO gets no lines collection, so it is registered without child
            // tables.
            UserDefinedObjects.AddMasterDataUdo("BOY_SOLVABEX_DOTNETCODE", "DotNet code", "BOY_SOLVABEX_DOTNETCODE", false, true, false, udoFields, ref metadataChanges);


            UserDefinedObjectsSearchFields categoriesFields = new UserDefinedObjectsSearchFields();
            categoriesFields.Add("Code", "Code");
            categoriesFields.Add("Name", "Name");

            // The order here matches the L01 to L10 tables created in SetupTables.
            UserDefinedObjectsLines categoryLines = new UserDefinedObjectsLines();
            categoryLines.Add("BOY_SOLVABEX_CATE_L01");
            categoryLines.Add("BOY_SOLVABEX_CATE_L02");
            categoryLines.Add("BOY_SOLVABEX_CATE_L03");
            categoryLines.Add("BOY_SOLVABEX_CATE_L04");
            categoryLines.Add("BOY_SOLVABEX_CATE_L05");
            categoryLines.Add("BOY_SOLVABEX_CATE_L06");
            categoryLines.Add("BOY_SOLVABEX_CATE_L07");
            categoryLines.Add("BOY_SOLVABEX_CATE_L08");
            categoryLines.Add("BOY_SOLVABEX_CATE_L09");
            categoryLines.Add("BOY_SOLVABEX_CATE_L10");

            UserDefinedObjects.AddMasterDataUdo("BOY_SOLVABEX_CONFIGCATE", "Config categories", "BOY_SOLVABEX_CATE", false, true, false, categoriesFields, categoryLines, ref metadataChanges);
        }

        public override List<HelpButtonEntry> SetupHelpButtons()
        {
            var helpButton = new HelpButtonEntry("BOY_SOLVABEX_DOTNET");

            StringBuilder dotNetSnippetConventions = new StringBuilder();
            dotNetSnippetConventions.AppendLine("The code is what you will use to refer to this keyword.");
            dotNetSnippetConventions.AppendLine();
            dotNetSnippetConventions.AppendLine("If your code is MyCoolSnippet then you access it using @MyCoolSnippet in B1 Validation System and Universal Functions - Macro.");

            helpButton.HelpButtonItems.Add(new HelpButtonItem("BOY_E1", "Code", dotNetSnippetConventions.ToString(), "http://www.youtube.com/watch?v=YSZ8wMTOLHg&feature=share&list=UUR6C3jAB181zO8hKr3H7EiA", ""));

            return new List<HelpButtonEntry> { helpButton };
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // Base handling runs first, then every item event that the filter lets through is
            // passed on to SelectUsers.
            base.EventItem(pVal, eventForm);
            SelectUsers.HandleItemEvent(pVal, eventForm);
        }

        /// <summary>
        /// Each case acts only after the action (BeforeAction false), so the before-action event
        /// passes through untouched. The copy cases read the values stored by AddCopySystem on the
        /// last right-click. When LastPressed is null they warn rather than copy. Menu ids not
        /// listed here are left to the base class.
        /// </summary>
        public override void EventMenu(SBO.UI.Events.B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            
            switch (pVal.MenuUID)
            {
                case "BOY_SOLVABEX_SHARED":

                    if (pVal.BeforeAction == false)
                    {
                        Shared.View.UserGroupForm.OpenForm();
                    }

                    break;

                case "BOY_SOLVABEX_CONFIGCATE":

                    if (pVal.BeforeAction == false)
                    {
                        Shared.View.ConfigCategoriesForm.OpenForm();
                    }

                    break;                

                // Switches the current user to configuration mode. It then removes the clicked
                // item and puts the opposite switch option into the BOY_SOLVABEX_RCSUB submenu, so
                // the submenu always offers the other mode. The BOY_SOLVABEX_RCSTSM case does the
                // reverse.
                case "BOY_SOLVABEX_RCSTCM":

                    if (pVal.BeforeAction == false)
                    {
                        UserRightClickStyleController.UpdateRightClickStyleForCurrentUser(UserRightClickStyle.ConfigurationMode);
                        B1MenuItem.RemoveMenuItem("BOY_SOLVABEX_RCSTCM");
                        RightClickController.AddSwitchToSubmenuOption(B1MenuItem.GetMenuItem("BOY_SOLVABEX_RCSUB"));
                    }

                    break;

                // Saves submenu mode for the current user, into the OUSR right-click style field
                // whose default SetupFields sets.
                case "BOY_SOLVABEX_RCSTSM":

                    if (pVal.BeforeAction == false)
                    {
                        UserRightClickStyleController.UpdateRightClickStyleForCurrentUser(UserRightClickStyle.SubmenuMode);
                        B1MenuItem.RemoveMenuItem("BOY_SOLVABEX_RCSTSM");
                        RightClickController.AddSwitchToConfigurationMode(B1MenuItem.GetMenuItem("BOY_SOLVABEX_RCSUB"));
                    }

                    break;

                case "BOY_SOLVABEX_RCITEMSYN":

                    if (pVal.BeforeAction == false)
                    {
                        if (DynamicSyntaxInformationController.LastPressed != null)
                        {
                            CopytoClipboard(DynamicSyntaxInformationController.LastPressed.ItemSyntax);
                        }
                        else
                        {
                            Notification.StatusbarWarning(SboTranslation.NothingToCopyPleaseTryAgain);
                        }
                    }

                    break;

                case "BOY_SOLVABEX_RCTABLESYN":

                    if (pVal.BeforeAction == false)
                    {
                        if (DynamicSyntaxInformationController.LastPressed != null)
                        {
                            CopytoClipboard(DynamicSyntaxInformationController.LastPressed.TableSyntax);
                        }
                        else
                        {
                            Notification.StatusbarWarning(SboTranslation.NothingToCopyPleaseTryAgain);
                        }
                    }

                    break;

                case "BOY_SOLVABEX_RCTABLE":

                    if (pVal.BeforeAction == false)
                    {
                        if (DynamicSyntaxInformationController.LastPressed != null)
                        {
                            CopytoClipboard(DynamicSyntaxInformationController.LastPressed.TableName);
                        }
                        else
                        {
                            Notification.StatusbarWarning(SboTranslation.NothingToCopyPleaseTryAgain);
                        }
                    }

                    break;

                case "BOY_SOLVABEX_RCFIELD":

                    if (pVal.BeforeAction == false)
                    {
                        if (DynamicSyntaxInformationController.LastPressed != null)
                        {
                            CopytoClipboard(DynamicSyntaxInformationController.LastPressed.TableField);
                        }
                        else
                        {
                            Notification.StatusbarWarning(SboTranslation.NothingToCopyPleaseTryAgain);
                        }
                    }

                    break;

                case "BOY_SOLVABEX_RCITEMUID":

                    if (pVal.BeforeAction == false)
                    {
                        if (DynamicSyntaxInformationController.LastPressed != null)
                        {
                            CopytoClipboard(DynamicSyntaxInformationController.LastPressed.ItemUid);
                        }
                        else
                        {
                            Notification.StatusbarWarning(SboTranslation.NothingToCopyPleaseTryAgain);
                        }
                    }

                    break;

                case "BOY_SOLVABEX_RCCOLUID":

                    if (pVal.BeforeAction == false)
                    {
                        if (DynamicSyntaxInformationController.LastPressed != null)
                        {
                            CopytoClipboard(DynamicSyntaxInformationController.LastPressed.ColUid);
                        }
                        else
                        {
                            Notification.StatusbarWarning(SboTranslation.NothingToCopyPleaseTryAgain);
                        }
                    }

                    break;

                // AddCopySystem only offers this item when LastPressedDocEntry held a nonzero
                // value, and this case reads that field directly without a null check.
                case "BOY_SOLVABEX_RCDOCENTRY":

                    if (pVal.BeforeAction == false)
                    {
                        CopytoClipboard(DocEntryController.LastPressedDocEntry.ToString());
                    }

                    break;

                case "BOY_SOLVABEX_RCVALUE":

                    if (pVal.BeforeAction == false)
                    {
                        if (DynamicSyntaxInformationController.LastPressed != null)
                        {
                            CopytoClipboard(DynamicSyntaxInformationController.LastPressed.Value);
                        }
                        else
                        {
                            Notification.StatusbarWarning(SboTranslation.NothingToCopyPleaseTryAgain);
                        }
                    }

                    break;

                case "BOY_SOLVABEX_RCFORMTYPE":

                    if (pVal.BeforeAction == false)
                    {
                        // The form type is read again from the event form at menu time, not from
                        // LastPressed.
                        CopytoClipboard(eventForm.TypeEx);
                    }

                    break;

                case "BOY_SOLVABEX_RCOBJT":

                    if (pVal.BeforeAction == false)
                    {
                        if (DynamicSyntaxInformationController.LastPressed != null)
                        {
                            // The object type is looked up again from the stored table name. A
                            // null or empty result copies nothing and shows no message.
                            string objt = ObjectType.GetFromTable(DynamicSyntaxInformationController.LastPressed.TableName);
                            if (!string.IsNullOrEmpty(objt))
                            {
                                CopytoClipboard(objt);
                            }                        
                        }
                        else
                        {
                            Notification.StatusbarWarning(SboTranslation.NothingToCopyPleaseTryAgain);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// A new ClipboardTextController is created for each copy. The confirmation goes to the
        /// status bar as a warning; copying "abc" shows "abc copied to clipboard. Press CTRL + V to
        /// paste it".
        /// </summary>
        private static void CopytoClipboard(string @string)
        {
            var clipBoardTextController = new ClipboardTextController();
            clipBoardTextController.SetClipboardText(@string);
            Notification.StatusbarWarning(string.Format("{0} copied to clipboard. Press CTRL + V to paste it", @string));
        }

        public override void SetupData()
        {
            // A new start has a new menu tree: the parent cached by a right-click of an earlier
            // session is not in it.
            RightClickController.ResetCache();
            // Adds the user-group and category entries under the add-on's own menu header.
            AddUsergroupsAndCategoriesMenuitems();

            // The icon path is the add-on resource folder followed by \sqlToHana.bmp.
            // RemoveMenuItems removes this entry again by the same id.
            B1MenuItem.TopmenuSections.Tools.AddMenuItem("BOY_SOLVABEX_HCONVERT", LRF.Translation.HanaSqlConversionTool, 3, base.AddonData.GetAddonResourceFolder() + @"\sqlToHana.bmp");
        }

        /// <summary>
        /// Public and static, so it can be called without a Module instance. Positions 99 and 98
        /// place the two entries in the add-on header. Their ids are handled by the first two
        /// EventMenu cases.
        /// </summary>
        public static void AddUsergroupsAndCategoriesMenuitems()
        {
            SBO.AddonLogic.Addon.AddonData.AddonMenuItemHeader.AddMenuItem("BOY_SOLVABEX_SHARED", LRF.Translation.Usergroups, 99);
            SBO.AddonLogic.Addon.AddonData.AddonMenuItemHeader.AddMenuItem("BOY_SOLVABEX_CONFIGCATE", LRF.Translation.ConfigurationCategories, 98);
        }

        /// <summary>
        /// Adds form types to the inherited EventFilter for each event type and returns it. Click
        /// events come only from the user-group form, and item-pressed events from the eight forms
        /// listed. Data add, delete and update events come only from the config categories and
        /// DotNet forms, while data load also includes the user-group form.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Add(BoEventTypes.et_CLICK, new string[] { "BOY_SOLVABEX_USERGROUP" });
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, new string[] { "BOY_SBO_SELECTUSERS", "BOY_SOLVABEX_USERGROUP", "BOY_SOLVABEX_DOTNET", "BOY_SOLVABEX_DOTNETEI", "BOY_SOLVABEX_CONFEI", "BOY_SOLVABEX_CONFIGCATE", "BOY_SOLVABEX_UGIE", "BOY_SOLVABEX_HANACONVERT" });
            EventFilter.Add(BoEventTypes.et_FORM_DATA_LOAD, new string[] { "BOY_SOLVABEX_CONFIGCATE", "BOY_SOLVABEX_DOTNET", "BOY_SOLVABEX_USERGROUP" });
            EventFilter.Add(BoEventTypes.et_FORM_DATA_ADD, new string[] { "BOY_SOLVABEX_CONFIGCATE", "BOY_SOLVABEX_DOTNET" });
            EventFilter.Add(BoEventTypes.et_FORM_DATA_DELETE, new string[] { "BOY_SOLVABEX_CONFIGCATE", "BOY_SOLVABEX_DOTNET" });
            EventFilter.Add(BoEventTypes.et_FORM_DATA_UPDATE, new string[] { "BOY_SOLVABEX_CONFIGCATE", "BOY_SOLVABEX_DOTNET" });
            return EventFilter;
        }
    }
}
