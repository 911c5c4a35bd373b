using SAPbobsCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;

namespace B1Search
{
    /// <summary>
    /// The submodule for the business object search, created by the configuration hub. Its forms and
    /// logic are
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
            UserDefinedTables.Add("BOY_B1SE_CUST", "Configurations", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            UserDefinedFields.AddAlphaRegular("BOY_B1SE_CUST", "BOY_OBJTYPE", "Object type", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_B1SE_CUST", "BOY_UNI", "Universal function", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_B1SE_CUST", "BOY_USERS", "Users", 254, ref metadataChanges);
        }

        public override AddonEventFilter SetupEventFilter()
        {
            return EventFilter;
        }
    }
}
