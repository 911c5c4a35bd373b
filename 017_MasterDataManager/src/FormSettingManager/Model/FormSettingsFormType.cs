/*
 * Holds one selectable form type with its code, display name and category, which are set once in
 * the constructor and read-only afterwards through private setters.
 */
namespace MasterDataManager.FormSettingManager.Model
{
    public class FormSettingsFormType
    {
        public FormSettingsFormType(string formtype, string name, FormTypeCategory category)
        {
            FormType = formtype;
            Name = name;
            Category = category;
        }

        public string Name { get; private set; }
        public string FormType { get; private set; }
        public FormTypeCategory Category { get; private set; }
    }
}
