using SBO.DataAccess;

namespace ItemPlacementTool.Control
{
    /// <summary>
    /// Brings configurations of earlier versions up to date.
    /// </summary>
    public static class MigrationController
    {
        /// <summary>
        /// Configurations from before the user settings are for their listed users (include) and
        /// active.
        /// </summary>
        public static void ConvertOldSettingsToUserSpecific()
        {
            var command = new DataLayerCommand("UPDATE \"@BOY_IPT\" SET \"U_BOY_USRS\" = @Include WHERE \"U_BOY_USRS\" IS NULL OR \"U_BOY_USRS\" = ''");
            command.AddParameter("@Include", "0");
            DataLayer.ExecuteCommand(command);
            command = new DataLayerCommand("UPDATE \"@BOY_IPT\" SET \"U_BOY_ISAC\" = @Active WHERE \"U_BOY_ISAC\" IS NULL OR \"U_BOY_ISAC\" = ''");
            command.AddParameter("@Active", "Y");
            DataLayer.ExecuteCommand(command);
        }

        /// <summary>
        /// System items that earlier versions hid by moving them to a pane level of 1000 or more
        /// are hidden through the Hide flag instead, on their own panes.
        /// </summary>
        public static void MigrateOver1000Panelevels()
        {
            var command = new DataLayerCommand("UPDATE \"@BOY_IPT_SYS\" SET \"U_BOY_HID\" = @Hide, \"U_BOY_PANE\" = @NoPane, \"U_BOY_PAN2\" = @NoPane WHERE \"U_BOY_PANE\" >= @Limit OR \"U_BOY_PAN2\" >= @Limit");
            command.AddParameter("@Hide", "Y");
            command.AddParameter("@NoPane", -1);
            command.AddParameter("@Limit", 1000);
            DataLayer.ExecuteCommand(command);
        }
    }
}
