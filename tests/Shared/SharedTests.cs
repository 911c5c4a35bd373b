/*
 * Drives the shared module through scripted add-on sessions and checks the tables, user-defined
 * objects, menus, form contents and stored values they leave. Run starts the shared module
 * together with two test modules, appends quit to the script and returns what the client printed.
 * One test module adds an entry to the right-click menu before each click and removes it
 * afterwards. The other opens the T-SQL to HANA converter for item 16 of the active form. Count
 * reads a single integer with query conversion switched off. Several tests delete or reset the
 * rows they touch, some before the run and some in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SBO;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.Shared
{
    /// <summary>
    /// A module that puts an entry into the add-on's right-click menu, as the feature modules do.
    /// </summary>
    public class RightClickModule : ModuleAdapter
    {
        public RightClickModule(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Adds no event types of its own to the inherited filter.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            return EventFilter;
        }

        public override void EventRightClick(SBO.UI.Events.B1RightClickEvent pVal, SBO.UI.B1Form eventForm)
        {
            base.EventRightClick(pVal, eventForm);
            // Before the click the entry is added under the shared right-click parent; after the
            // click it is removed, so each click adds it anew.
            if (pVal.BeforeAction)
                global::Shared.Control.RightClickController.GetRightClickMenuItemParent().AddMenuItem("BOY_TEST_RC", "Test entry");
            else
                SBO.UI.B1MenuItem.RemoveMenuItem("BOY_TEST_RC");
        }
    }

    /// <summary>
    /// A module that opens the T-SQL to HANA converter for the remarks field (16) of the active
    /// form from a menu entry, as the validation rules' SQL field does.
    /// </summary>
    public class ConverterCallerModule : ModuleAdapter
    {
        public ConverterCallerModule(AddonData addonData) : base(addonData)
        {
        }

        public override AddonEventFilter SetupEventFilter()
        {
            // Menu clicks are added to the filter; EventMenu below handles them.
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_MENU_CLICK);
            return EventFilter;
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            // The entry is placed under the add-on's own menu header, where the script's "menu
            // BOY_TEST_HCONV" clicks it.
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_HCONV", "Convert remarks");
        }

        public override void EventMenu(SBO.UI.Events.B1MenuEvent pVal, SBO.UI.B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Acts only once the click has happened and only for its own entry; every other menu
            // event is left to the base class.
            if (!pVal.BeforeAction && pVal.MenuUID == "BOY_TEST_HCONV")
            {
                var form = SBO.UI.B1Form.ActiveForm;
                // The field's text is passed along with the form's unique id and the item id "16",
                // the field the converter test expects to receive the converted SQL.
                global::Shared.View.HanaHelpConverterForm.OpenForm(form.EditTexts["16"].ValueAsString, form.UniqueID, "16");
            }
        }
    }

    /// <summary>
    /// The shared module (part 006) from the add-on's start on the stand-ins.
    /// </summary>
    public class SharedTests
    {
        private static string Run(params string[] actions)
        {
            // Every run builds a fresh module list from its own AddonData: the shared module and
            // both test modules.
            var o = Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::Shared.Module(addonData));
                modules.Add(new RightClickModule(addonData));
                modules.Add(new ConverterCallerModule(addonData));
                return modules;
            }, actions.Concat(new[] { "quit" }).ToArray());
            return o;
        }

        private static int Count(string sql)
        {
            // The checks use it for row counts and for the right-click style flag of a user.
            return DataLayer.GetValueAsInteger(sql, QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void Start_up_creates_the_shared_tables_udos_and_the_right_click_style_field()
        {
            // The "menus" action only lists the menus; the tables, objects and field checked below
            // must already exist after start-up.
            var output = Run("menus");
            foreach (var table in new[] { "BOY_SOLVABEX_USERGROUP", "BOY_SOLVABEX_USERGROUPL", "BOY_SOLVABEX_DOTNETCODE", "BOY_SOLVABEX_CATE", "BOY_SOLVABEX_CATE_L10", "BOY_SBO_EXTDATA", "BOY_SBO_SCHEDULE" })
                Assert.Equal(1, Count("SELECT COUNT(*) FROM OUTB WHERE TableName = '" + table + "'"));
            foreach (var udo in new[] { "BOY_SOLVABEX_USERGROUP", "BOY_SOLVABEX_DOTNETCODE", "BOY_SOLVABEX_CONFIGCATE" })
                Assert.Equal(1, Count("SELECT COUNT(*) FROM OUDO WHERE Code = '" + udo + "'"));
            // COUNT of a column skips NULLs, so the difference is 0 only if every user row has the
            // style field filled.
            Assert.Equal(0, Count("SELECT COUNT(U_BOY_SOLVABEX_RCS) - COUNT(*) FROM OUSR"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM CUFD WHERE TableID = '@BOY_SBO_SCHEDULE' AND AliasID = 'BOY_LAST_UPDATE'"));
            // The printed menu list must name the shared, category and converter entries.
            Assert.Contains("BOY_SOLVABEX_SHARED", output);
            Assert.Contains("BOY_SOLVABEX_CONFIGCATE", output);
            Assert.Contains("BOY_SOLVABEX_HCONVERT", output);
        }
    
        [Fact]
        public void User_groups_are_added_found_again_and_updated_through_their_form()
        {
            // Deletes the lines before the header of group TST, so the script starts with no such
            // group.
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_SOLVABEX_USERGROUPL\" WHERE \"Code\" = 'TST'", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_SOLVABEX_USERGROUP\" WHERE \"Code\" = 'TST'", QueryParsingOptions.NoConversion);
            // TST is saved first with manager,nobody, which must report nobody as unknown, then
            // with manager alone, then under a new name; after x is typed into two fields and
            // BOY_B1 is pressed, the dump must still show manager in BOY_E3.
            var output = Run("menu BOY_SOLVABEX_SHARED", "set BOY_SOLVABEX_USERGROUP BOY_E1 TST", "set BOY_SOLVABEX_USERGROUP BOY_E2 Testers",
                "set BOY_SOLVABEX_USERGROUP BOY_E3 manager,nobody", "press BOY_SOLVABEX_USERGROUP 1",
                "set BOY_SOLVABEX_USERGROUP BOY_E3 manager", "press BOY_SOLVABEX_USERGROUP 1",
                "set BOY_SOLVABEX_USERGROUP BOY_E2 Renamed", "press BOY_SOLVABEX_USERGROUP 1",
                "set BOY_SOLVABEX_USERGROUP BOY_E2 x", "set BOY_SOLVABEX_USERGROUP BOY_E3 x", "press BOY_SOLVABEX_USERGROUP BOY_B1", "dump BOY_SOLVABEX_USERGROUP");
            Assert.Contains("Unknown users: nobody", output);
            Assert.Contains("Added", output);
            Assert.Contains("Updated", output);
            Assert.Equal("Renamed", DataLayer.GetValueAsString("SELECT \"Name\" FROM \"@BOY_SOLVABEX_USERGROUP\" WHERE \"Code\" = 'TST'", QueryParsingOptions.NoConversion));
            Assert.Equal("manager", DataLayer.GetValueAsString("SELECT \"U_BOY_USER\" FROM \"@BOY_SOLVABEX_USERGROUPL\" WHERE \"Code\" = 'TST'", QueryParsingOptions.NoConversion));
            Assert.Matches("BOY_E3.*manager", output);
        }

        [Fact]
        public void The_copy_menu_offers_only_non_blank_entries_copies_the_pick_and_is_torn_down()
        {
            // BOY_E1 holds ABC; the first right-click lists the menus, the second picks the
            // item-syntax copy, the third picks the value copy, and the final "menus" lists the
            // menus once the clicks are over.
            var output = Run("menu BOY_SOLVABEX_SHARED", "set BOY_SOLVABEX_USERGROUP BOY_E1 ABC",
                "rightclick BOY_SOLVABEX_USERGROUP BOY_E1 then menus",
                "rightclick BOY_SOLVABEX_USERGROUP BOY_E1 then menu BOY_SOLVABEX_RCITEMSYN",
                "rightclick BOY_SOLVABEX_USERGROUP BOY_E1 then menu BOY_SOLVABEX_RCVALUE", "menus");
            // Only entries with a value are offered: item syntax and form type appear for BOY_E1,
            // while table syntax and column id do not.
            Assert.Contains("BOY_SOLVABEX_RCITEMSYN Copy item syntax: $[$BOY_E1.0.0]", output);
            Assert.Contains("BOY_SOLVABEX_RCFORMTYPE", output);
            Assert.DoesNotContain("BOY_SOLVABEX_RCTABLESYN", output);
            Assert.DoesNotContain("BOY_SOLVABEX_RCCOLUID", output);
            Assert.Contains("$[$BOY_E1.0.0] copied to clipboard", output);
            Assert.Contains("ABC copied to clipboard", output);
            // Only the output from the last listing of the shared menu on is searched, so the copy
            // submenu must be gone after the clicks.
            var menusAfter = output.Substring(output.LastIndexOf("BOY_SOLVABEX_SHARED", StringComparison.Ordinal));
            Assert.DoesNotContain("BOY_SOLVABEX_RCCOPY", menusAfter);
        }

        [Fact]
        public void The_right_click_style_switch_writes_the_users_style()
        {
            var output = Run("menu BOY_SOLVABEX_SHARED", "rightclick BOY_SOLVABEX_USERGROUP BOY_E1 then menu BOY_SOLVABEX_RCSTSM",
                "rightclick BOY_SOLVABEX_USERGROUP BOY_E1 then menus");
            // After the submenu line there must follow either a style switch entry or the test
            // module's own right-click entry.
            Assert.Matches("BOY_SOLVABEX_RCSUB .*>\\s*\\S*\\s*(\\[menu\\]\\s+BOY_SOLVABEX_RCST|\\[menu\\]\\s+BOY_TEST_RC)", output);
            // Choosing RCSTSM stores 1 for manager; the separate run below chooses RCSTCM and must
            // store 0, so the value is kept in OUSR across runs.
            Assert.Equal(1, Count("SELECT U_BOY_SOLVABEX_RCS FROM OUSR WHERE USER_CODE = 'manager'"));
            Run("menu BOY_SOLVABEX_SHARED", "rightclick BOY_SOLVABEX_USERGROUP BOY_E1 then menu BOY_SOLVABEX_RCSTCM");
            Assert.Equal(0, Count("SELECT U_BOY_SOLVABEX_RCS FROM OUSR WHERE USER_CODE = 'manager'"));
        }

        [Fact]
        public void The_converter_sends_the_converted_sql_back_into_the_field_it_came_from()
        {
            // Opens form 139, types T-SQL with a bracketed column into item 16, opens the
            // converter from the test menu entry, presses BOY_B2 and dumps form 139.
            var output = Run("open 139", "set 139 16 SELECT TOP 1 [CardCode] FROM OCRD", "menu BOY_TEST_HCONV", "press BOY_SOLVABEX_HANACONVERT BOY_B2", "dump 139");
            // Item 16 must now hold the quoted column and no brackets; the whole output serves as
            // the failure message.
            Assert.True(output.Contains("[item] 16 it_EDIT") && output.Contains("\"CardCode\" FROM") && !output.Contains("[CardCode]"), output);
        }

        [Fact]
        public void The_module_reports_its_usage_with_the_user_group_counts_once_the_groups_were_read()
        {
            // The module is kept in a local, so ReportFeedback can be called after the run has
            // ended.
            global::Shared.Module shared = null;
            var output = Start.Run(addonData =>
            {
                var modules = new AddonModules();
                shared = new global::Shared.Module(addonData);
                modules.Add(shared);
                return modules;
            }, "menu BOY_SOLVABEX_SHARED", "set BOY_SOLVABEX_USERGROUP BOY_E1 X", "press BOY_SOLVABEX_USERGROUP BOY_B1", "quit");
            var feedback = shared.ReportFeedback();
            // A "User groups" entry must be present once the group form was used; otherwise the
            // output is shown.
            Assert.True(feedback.Entries.Any(e => e.Name == "User groups"), output);
            Assert.Contains(feedback.Entries, e => e.Name == "Html Editor Open Count");
        }

        [Fact]
        public void The_converter_form_converts_to_hana_and_keeps_the_dynamic_syntax()
        {
            // The input mixes ISNULL, a bracketed table and two dynamic-syntax patterns, one
            // inside a CAST to DATETIME.
            var output = Run("menu BOY_SOLVABEX_HCONVERT",
                "set BOY_SOLVABEX_HANACONVERT BOY_E1 \"SELECT ISNULL(CardName, '') FROM [OCRD] WHERE CardCode = $[$4.0.0] AND CreateDate > CAST($[$10.0.0] AS DATETIME)\"",
                "press BOY_SOLVABEX_HANACONVERT BOY_B1", "dump BOY_SOLVABEX_HANACONVERT");
            Assert.Contains("Conversion complete", output);
            // Only the text from BOY_E2 on is checked, the field that holds the converted SQL in
            // the dump.
            var hana = output.Substring(output.IndexOf("BOY_E2", StringComparison.Ordinal));
            Assert.Contains("IFNULL(CardName, '') FROM \"OCRD\" WHERE CardCode = $[$4.0.0]", hana);
            // The pattern inside the former CAST must still follow an opening parenthesis.
            Assert.Contains("($[$10.0.0]", hana);
        }

        [Fact]
        public void Dynamic_syntax_patterns_are_found_once_with_their_sql_context()
        {
            // Item matches come out in order and once each: $[$38.1.0] in CAST is SqlCast,
            // $[$10.0.0] in CONVERT is SqlConvert, and $[$4.0.NUMBER], written twice, is one
            // Double match; $[ORDR.DocDate.DATE] is the only datasource match, and $[USER] appears
            // in neither list.
            var sql = "SELECT CAST($[$38.1.0] AS INT), CONVERT(datetime, $[$10.0.0]), $[ORDR.DocDate.DATE], $[$4.0.NUMBER], $[$4.0.NUMBER], $[USER]";
            var items = B1DynamicSyntax.GetItemPatternMatches(sql);
            Assert.Equal(new[] { "$[$38.1.0]", "$[$10.0.0]", "$[$4.0.NUMBER]" }, items.Select(m => m.OriginalPattern).ToArray());
            Assert.Equal(new[] { ReplaceType.SqlCast, ReplaceType.SqlConvert, ReplaceType.Double }, items.Select(m => m.ReplaceType).ToArray());
            // ItemUid is the part after "$[$" up to the first dot, here 38.
            Assert.Equal("38", items[0].ItemUid);
            var datasource = Assert.Single(B1DynamicSyntax.GetDatasourceMatches(sql));
            Assert.Equal("ORDR", datasource.TableUid);
            Assert.Equal(ReplaceType.SqlCreateDate, datasource.ReplaceType);
        }

        [Fact]
        public void User_groups_export_to_a_folder_through_their_form_and_import_with_new_codes_warning_of_unknown_users()
        {
            // Connects directly because the groups are saved through the controller before any
            // add-on run.
            Host.Connect();
            var folder = Path.Combine(Path.GetTempPath(), "ugie-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // EXP1 holds manager and the unknown user nobody; EXP2 holds B1i.
                var group = new global::Shared.Model.UserGroup("EXP1", "Exported");
                group.Lines.Add(new global::Shared.Model.UserGroupLine("manager"));
                group.Lines.Add(new global::Shared.Model.UserGroupLine("nobody"));
                global::Shared.Control.UserGroupController.Save(group);
                // A user whose code has capitals is found.
                group = new global::Shared.Model.UserGroup("EXP2", "Exported");
                group.Lines.Add(new global::Shared.Model.UserGroupLine("B1i"));
                global::Shared.Control.UserGroupController.Save(group);
                // The folder dialog is answered before the run, so the export writes into the
                // temporary folder.
                Dialogs.AnswerFolderDialog(folder);
                var output = Run("menu BOY_SOLVABEX_SHARED", "press BOY_SOLVABEX_USERGROUP BOY_B2", "press BOY_SOLVABEX_UGIE BOY_12");
                // Some exported XML file must contain the groups' name "Exported".
                Assert.True(Directory.GetFiles(folder, "*.xml").Any(f => File.ReadAllText(f).Contains("Exported")), output);

                Dialogs.AnswerFolderDialog(folder);
                // The dialog is answered again for the import run, which dumps the import/export
                // form and presses two of its buttons.
                output = Run("menu BOY_SOLVABEX_SHARED", "press BOY_SOLVABEX_USERGROUP BOY_B3", "dump BOY_SOLVABEX_UGIE", "press BOY_SOLVABEX_UGIE BOY_15", "press BOY_SOLVABEX_UGIE BOY_11");
                // The missing-user warning must appear exactly once for the whole import.
                Assert.Single(Regex.Matches(output, "One or more users are missing"));
                // Two groups saved above plus two imported under new codes make four rows named
                // Exported.
                Assert.Equal(4, Count("SELECT COUNT(*) FROM \"@BOY_SOLVABEX_USERGROUP\" WHERE \"Name\" = 'Exported'"));
                // manager belongs to EXP1, so MeOnly holds and Exclude does not; with no group
                // given, Include holds for the user other.
                Assert.True(global::Shared.Control.UserController.IsRelevantForUser("manager", "EXP1", global::Shared.Model.UserSetting.MeOnly));
                Assert.False(global::Shared.Control.UserController.IsRelevantForUser("manager", "EXP1", global::Shared.Model.UserSetting.Exclude));
                Assert.True(global::Shared.Control.UserController.IsRelevantForUser("other", "", global::Shared.Model.UserSetting.Include));
            }
            finally
            {
                // Lines are deleted first, picked by the codes of the Exported headers, then the
                // headers; the controller cache is reset after the rows are gone.
                DataLayer.ExecuteCommand("DELETE FROM \"@BOY_SOLVABEX_USERGROUPL\" WHERE \"Code\" IN (SELECT \"Code\" FROM \"@BOY_SOLVABEX_USERGROUP\" WHERE \"Name\" = 'Exported')", QueryParsingOptions.NoConversion);
                DataLayer.ExecuteCommand("DELETE FROM \"@BOY_SOLVABEX_USERGROUP\" WHERE \"Name\" = 'Exported'", QueryParsingOptions.NoConversion);
                global::Shared.Control.UserGroupController.ResetCache();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Configuration_categories_are_added_updated_and_their_overview_event_is_raised()
        {
            // Removes any earlier category TCAT, so the script's first save must add it.
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_SOLVABEX_CATE\" WHERE \"Code\" = 'TCAT'", QueryParsingOptions.NoConversion);
            string opened = null;
            // The listener records the category code passed to the overview event.
            global::Shared.View.OverviewFormOpenHandler listener = e => opened = e.OverviewCategoryCode;
            global::Shared.View.ConfigCategoriesForm.OverviewFormOpenEvent += listener;
            try
            {
                // Adds TCAT as Sales, saves, renames it to Selling, saves again, then presses
                // BOY_B2, which must raise the overview event for TCAT.
                var output = Run("menu BOY_SOLVABEX_CONFIGCATE", "set BOY_SOLVABEX_CONFIGCATE BOY_E1 TCAT", "set BOY_SOLVABEX_CONFIGCATE BOY_E2 Sales",
                    "set BOY_SOLVABEX_CONFIGCATE BOY_E3 \"Sales setups\"", "press BOY_SOLVABEX_CONFIGCATE 1",
                    "set BOY_SOLVABEX_CONFIGCATE BOY_E2 Selling", "press BOY_SOLVABEX_CONFIGCATE 1", "press BOY_SOLVABEX_CONFIGCATE BOY_B2");
                Assert.Contains("Added", output);
                Assert.Contains("Updated", output);
            }
            finally
            {
                // The listener leaves the static event even when the run throws.
                global::Shared.View.ConfigCategoriesForm.OverviewFormOpenEvent -= listener;
            }

            Assert.Equal("TCAT", opened);
            // Name and description joined with || must show the rename kept the description.
            Assert.Equal("Selling|Sales setups", DataLayer.GetValueAsString("SELECT \"Name\" || '|' || \"U_BOY_DESCRIPTION\" FROM \"@BOY_SOLVABEX_CATE\" WHERE \"Code\" = 'TCAT'", QueryParsingOptions.NoConversion));
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_SOLVABEX_CATE\" WHERE \"Code\" = 'TCAT'", QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void The_select_users_dialog_writes_the_ticked_users_into_the_field_it_came_from()
        {
            // BOY_B0 opens the user selection with manager already in BOY_E3; ticking Include on
            // row 1 and pressing 1 must write the chosen users back.
            var output = Run("menu BOY_SOLVABEX_SHARED", "set BOY_SOLVABEX_USERGROUP BOY_E3 manager", "press BOY_SOLVABEX_USERGROUP BOY_B0",
                "dump BOY_SBO_SELECTUSERS", "set BOY_SBO_SELECTUSERS BOY_1 Include 1 Y", "press BOY_SBO_SELECTUSERS 1", "dump BOY_SOLVABEX_USERGROUP");
            Assert.Contains("clerk", output);
            // Only the last dumped form is searched; the pattern accepts clerk before manager or
            // manager followed by clerk.
            Assert.Matches("BOY_E3 it_EDIT \"[^\"]*clerk[^\"]*manager|BOY_E3 it_EDIT \"manager,clerk", output.Substring(output.LastIndexOf("[form]", StringComparison.Ordinal)));
        }
    }
}
