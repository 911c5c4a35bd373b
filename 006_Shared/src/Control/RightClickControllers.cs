using System;
using SBO.AddonLogic;
using SBO.DI;
using SBO.UI;
using Shared.Model;

namespace Shared.Control
{
    /// <summary>
    /// Who counts as a super user of the add-on: the client's super users and the users listed in
    /// the configuration's additional super users (U_BOY_SUPERUSER of @BOY_SOLVABEX_CONFIG).
    /// </summary>
    public static class AdditionalSuperUserController
    {
        private static bool? _isSuperUser;

        public static void ResetCache()
        {
            _isSuperUser = null;
        }

        public static bool IsCurrentUserSOLVABEXSuperUser()
        {
            if (_isSuperUser == null)
            {
                var command = new B1RecordsetCommand("SELECT \"SUPERUSER\" FROM \"OUSR\" WHERE \"USER_CODE\" = @User", SBO.QueryParsingOptions.NoConversion);
                command.AddParameter("@User", Addon.CurrentUsername);
                bool superUser = command.ExecuteAndGetStringValue() == "Y";
                if (!superUser)
                {
                    try
                    {
                        string users = new B1RecordsetCommand("SELECT MAX(\"U_BOY_SUPERUSER\") FROM \"@BOY_SOLVABEX_CONFIG\"", SBO.QueryParsingOptions.NoConversion).ExecuteAndGetStringValue();
                        superUser = UserController.IsRelevantForUser(Addon.CurrentUsername, users, UserSetting.MeOnly);
                    }
                    catch (Exception)
                    {
                        // Without the configuration table there are no additional super users.
                    }
                }

                _isSuperUser = superUser;
            }

            return _isSuperUser.Value;
        }
    }

    /// <summary>
    /// Writes the current user's right-click style.
    /// </summary>
    public static class UserRightClickStyleController
    {
        public static UserRightClickStyle GetRightClickStyleForCurrentUser()
        {
            var command = new B1RecordsetCommand("SELECT \"U_BOY_SOLVABEX_RCS\" FROM \"OUSR\" WHERE \"USER_CODE\" = @User", SBO.QueryParsingOptions.NoConversion);
            command.AddParameter("@User", Addon.CurrentUsername);
            return command.ExecuteAndGetIntegerValue() == (int)UserRightClickStyle.SubmenuMode ? UserRightClickStyle.SubmenuMode : UserRightClickStyle.ConfigurationMode;
        }

        public static void UpdateRightClickStyleForCurrentUser(UserRightClickStyle style)
        {
            var command = new B1RecordsetCommand("UPDATE \"OUSR\" SET \"U_BOY_SOLVABEX_RCS\" = @Style WHERE \"USER_CODE\" = @User", SBO.QueryParsingOptions.NoConversion);
            command.AddParameter("@Style", (int)style);
            command.AddParameter("@User", Addon.CurrentUsername);
            command.Execute();
            RightClickController.ResetCache();
        }
    }

    /// <summary>
    /// Where the add-on's right-click entries go. In configuration mode they go straight into
    /// the context menu (the Data menu); in submenu mode into the submenu BOY_SOLVABEX_RCSUB. The
    /// submenu is made on the first request of a right-click and holds the option to switch style.
    /// </summary>
    public static class RightClickController
    {
        public const string Submenu = "BOY_SOLVABEX_RCSUB";

        private static UserRightClickStyle? _style;
        private static B1MenuItem _parent;

        /// <summary>
        /// Forgets the style and the parent of the last right-click.
        /// </summary>
        public static void ResetCache()
        {
            _style = null;
            _parent = null;
        }

        public static B1MenuItem GetRightClickMenuItemParent()
        {
            if (_parent != null)
            {
                return _parent;
            }

            if (_style == null)
            {
                _style = UserRightClickStyleController.GetRightClickStyleForCurrentUser();
            }

            // The submenu is always there: in submenu mode it holds the entries and the switch
            // back; in configuration mode the entries go straight into the context menu and the
            // submenu holds only the switch to submenu mode.
            B1MenuItem submenu = B1MenuItem.TopmenuSections.Data.AddMenuHeader(Submenu, Addon.AddonData.AddonHumanName);
            if (_style == UserRightClickStyle.SubmenuMode)
            {
                _parent = submenu;
                AddSwitchToConfigurationMode(submenu);
            }
            else
            {
                _parent = B1MenuItem.TopmenuSections.Data;
                AddSwitchToSubmenuOption(submenu);
            }

            return _parent;
        }

        public static void AddSwitchToSubmenuOption(B1MenuItem menu)
        {
            (menu ?? B1MenuItem.TopmenuSections.Data).AddMenuItem("BOY_SOLVABEX_RCSTSM", "Show in a submenu");
        }

        public static void AddSwitchToConfigurationMode(B1MenuItem menu)
        {
            (menu ?? B1MenuItem.TopmenuSections.Data).AddMenuItem("BOY_SOLVABEX_RCSTCM", "Show in the context menu");
        }
    }
}
