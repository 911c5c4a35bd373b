/*
 * Registers the four letter-merge user tables and their columns in the company database through
 * the DI metadata helpers. SetupTables creates the tables and SetupFields adds their fields; the
 * Y/N flags are built by AddFlag. Both methods call the base first. Each passes the same
 * metadataChanges flag by reference to every helper, so any single call can report a change back
 * to the caller.
 */
using SAPbobsCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;
using SBO.AddonLogic.LRF;

namespace LetterMerge
{
    /// <summary>
    /// Letter merge: merges business partner data into Word documents. Config creates it as the
    /// submodule BOY_LETT, with no licence check. Only its tables are in the repo (the merge forms
    /// BOY_20_LMC, BOY_20_LM, BOY_20_MLM and BOY_20_FSK have no trace beyond their ids), so the
    /// module sets up those tables and asks for no events.
    /// </summary>
    public class Module : ModuleAdapter
    {
        public Module(AddonData addonData) : base(addonData)
        {
        }

        public override AddonEventFilter SetupEventFilter()
        {
            return EventFilter;
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            // The base tables are set up before this module's own.
            base.SetupTables(ref metadataChanges);

            // bott_NoObject makes each one a plain user table with no registered object behind it;
            // the text is the table's description, and the Uid comes from the Tables class.
            UserDefinedTables.Add(Tables.ConfigurationFile.Uid, "LM: Configuration files", BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add(Tables.ActivityDefault.Uid, "LM: Activity defaults", BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add(Tables.MergeTable.Uid, "LM: Merge fields", BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add(Tables.BusinessPartnerSelection.Uid, "LM: BP selection", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        /// <summary>
        /// Flags are Y/N fields defaulting to N; the attachment type holds AttachmentType's values.
        /// </summary>
        public override void SetupFields(ref bool metadataChanges)
        {
            // Base fields come first, as in SetupTables.
            base.SetupFields(ref metadataChanges);

            const string file = Tables.ConfigurationFile.Uid;
            // Path gets 254 characters, the widest alphanumeric size in this method; descriptions
            // and merge values get 100.
            UserDefinedFields.AddAlphaRegular(file, Tables.ConfigurationFile.Fields.Path, "Path", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(file, Tables.ConfigurationFile.Fields.Description, "Description", 100, ref metadataChanges);
            AddFlag(file, Tables.ConfigurationFile.Fields.Default, "Default", ref metadataChanges);

            const string activity = Tables.ActivityDefault.Uid;
            AddFlag(activity, Tables.ActivityDefault.Fields.SaveAsActivity, "Save as activity", ref metadataChanges);
            // Activity, like ReminderType, SimpleAdvanced, AndOr and BusinessPartnerType, is one
            // character long, so only single-letter codes fit.
            UserDefinedFields.AddAlphaRegular(activity, Tables.ActivityDefault.Fields.Activity, "Activity", 1, ref metadataChanges);
            AddFlag(activity, Tables.ActivityDefault.Fields.AttachMergeFile, "Attach merge file", ref metadataChanges);
            // Numeric fields here have size 6, apart from SalesEmployee, which gets 11.
            UserDefinedFields.AddNumeric(activity, Tables.ActivityDefault.Fields.AttachMergeFileType, "Attachment type", 6, ref metadataChanges);
            AddFlag(activity, Tables.ActivityDefault.Fields.Closed, "Closed", ref metadataChanges);
            AddFlag(activity, Tables.ActivityDefault.Fields.Inactive, "Inactive", ref metadataChanges);
            AddFlag(activity, Tables.ActivityDefault.Fields.Personal, "Personal", ref metadataChanges);
            AddFlag(activity, Tables.ActivityDefault.Fields.Reminder, "Reminder", ref metadataChanges);
            UserDefinedFields.AddNumeric(activity, Tables.ActivityDefault.Fields.ReminderPeriod, "Reminder period", 6, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(activity, Tables.ActivityDefault.Fields.ReminderType, "Reminder type", 1, ref metadataChanges);

            const string merge = Tables.MergeTable.Uid;
            UserDefinedFields.AddAlphaRegular(merge, Tables.MergeTable.Fields.DocumentValue, "Document value", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(merge, Tables.MergeTable.Fields.BpValue, "BP value", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(merge, Tables.MergeTable.Fields.PreBpValue, "Text before", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(merge, Tables.MergeTable.Fields.PostBpValue, "Text after", 100, ref metadataChanges);
            // ReplacementMethod is stored as a number, not as a letter code.
            UserDefinedFields.AddNumeric(merge, Tables.MergeTable.Fields.ReplacementMethod, "Replacement method", 6, ref metadataChanges);

            const string selection = Tables.BusinessPartnerSelection.Uid;
            UserDefinedFields.AddAlphaRegular(selection, Tables.BusinessPartnerSelection.Fields.SimpleAdvanced, "Simple/advanced", 1, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(selection, Tables.BusinessPartnerSelection.Fields.AndOr, "And/or", 1, ref metadataChanges);
            UserDefinedFields.AddNumeric(selection, Tables.BusinessPartnerSelection.Fields.BusinessPartnerGroup, "BP group", 6, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(selection, Tables.BusinessPartnerSelection.Fields.BusinessPartnerType, "BP type", 1, ref metadataChanges);
            // Country holds at most three characters.
            UserDefinedFields.AddAlphaRegular(selection, Tables.BusinessPartnerSelection.Fields.Country, "Country", 3, ref metadataChanges);
            AddFlag(selection, Tables.BusinessPartnerSelection.Fields.IgnoreProperties, "Ignore properties", ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(selection, Tables.BusinessPartnerSelection.Fields.Project, "Project", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(selection, Tables.BusinessPartnerSelection.Fields.Properties, "Properties", 254, ref metadataChanges);
            UserDefinedFields.AddNumeric(selection, Tables.BusinessPartnerSelection.Fields.SalesEmployee, "Sales employee", 11, ref metadataChanges);
            // SqlBox and TemplateSql are added as text fields with no length argument, unlike the
            // alphanumeric fields, which are capped at 254.
            UserDefinedFields.AddText(selection, Tables.BusinessPartnerSelection.Fields.SqlBox, "SQL", ref metadataChanges);
            UserDefinedFields.AddText(selection, Tables.BusinessPartnerSelection.Fields.TemplateSql, "Template SQL", ref metadataChanges);
        }

        /// <summary>
        /// Every flag shares this definition: length 1, two valid values whose labels come from
        /// SboTranslation, and default N; the remaining true argument is passed as given.
        /// </summary>
        private static void AddFlag(string table, string field, string description, ref bool metadataChanges)
        {
            var yesNo = new UserDefinedFieldsValidValues { { "Y", SboTranslation.Yes }, { "N", SboTranslation.No } };
            UserDefinedFields.AddAlphaRegular(table, field, description, 1, yesNo, "N", true, ref metadataChanges);
        }
    }
}
