/*
 * Holds the constant identifiers for the add-on's menu entries and for its user tables and
 * columns. Every value carries the "BOY_81" or "BOY" prefix, so the IDs stay apart from other
 * entries in the same menu and database. The constants are referenced by name, so changing a
 * string changes the ID used at runtime.
 */
using MasterDataManager.AuthorizationManager;
using MasterDataManager.MetaDataManager;

namespace MasterDataManager
{
    /// <summary>
    /// Each constant is a menu unique ID; the root is MasterDataManager and the others are its tool
    /// entries.
    /// </summary>
    public struct MenuItems
    {
        public const string MasterDataManager = "BOY_81_UTIL";
        public const string FormSettingManager = "BOY_81_FSM";
        public const string AuthorizationManager = "BOY_81_AM";
        public const string BpMasterDataManager = "BOY_81_BPMDM";
        public const string ItemMasterDataManager = "BOY_81_ITMMDM";
        public const string DocumentMasterDataManager = "BOY_81_DOCMDM";
        public const string MetaDataManager = "BOY_81_MDM";
        public const string EmployeeMasterDataMenuItem = "BOY_81_EMDMI";
        public const string ReplaceSalesEmployee = "BOY_81_RSEF";
        public const string GlAccountDataManager = "BOY_81_GLADM";
        public const string PaymentMasterDataManager = "BOY_81_PAYMDM";
        public const string ActivityDataManager = "BOY_81_ACTDM";
        public const string ProductionDataManager = "BOY_81_PRODM";
        public const string ServiceCallDataManager = "BOY_81_SERDM";
    }

    /// <summary>
    /// Nested structs pair each table's ID with the names of its columns.
    /// </summary>
    public struct Tables
    {
        public struct Conditions
        {
            public const string Uid = "BOY_81_CONDITION";
            public struct Columns
            {
                public const string Name = "BOY_NAME";
                public const string Type = "BOY_TYPE";
                public const string Condition = "BOY_CONDITION";
                public const string ConditionEx = "BOY_CONDITIONEX";
            }
        }

        public struct FormTypes
        {
            public const string Uid = "BOY_81_FORMTYPES";
            public struct Columns
            {
                /// <summary>
                /// The category column stores values that line up with FormTypeCategory.
                /// </summary>
                public const string Catagory = "BOY_CAT";
                public const string FormType = "BOY_FORM";
            }
        }
    }

    
}
