using SAPbobsCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;

namespace MandatoryFields
{
    /// <summary>
    /// The submodule for mandatory fields on client forms, created by the configuration hub. Its forms and logic are
    /// not part of this add-on's first commit, so it sets up only the table its configurations
    /// are imported into, and asks for no events.
    /// </summary>
    public class Module : ModuleAdapter
    {
        public Module(AddonData addonData) : base(addonData)
        {
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            UserDefinedTables.Add("BOY_MAN_CONF", "Configurations", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            UserDefinedFields.AddAlphaRegular("BOY_MAN_CONF", "BOY_FTEX", "Form type", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_MAN_CONF", "BOY_ITEM", "Item", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_MAN_CONF", "BOY_COL", "Column", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_MAN_CONF", "BOY_MSG", "Message", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_MAN_CONF", "BOY_USERS", "Users", 254, ref metadataChanges);
        }

        public override AddonEventFilter SetupEventFilter()
        {
            return EventFilter;
        }
    }
}
