/*
 * Carries two read-only flags chosen for a configuration package import: whether user settings are
 * cleared and whether new UfUids are assigned.
 */
namespace Config.Model
{
    public class ConfigurationPackageImportOptions
    {
        public ConfigurationPackageImportOptions(bool clearUserSettings, bool assignNewUfUids)
        {
            ClearUserSettings = clearUserSettings;
            AssignNewUfUids = assignNewUfUids;
        }

        public bool ClearUserSettings { get; private set; }
        public bool AssignNewUfUids { get; private set; }
    }
}
