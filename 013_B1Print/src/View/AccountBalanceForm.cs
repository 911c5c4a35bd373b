using SBO.UI;

namespace B1Print.View
{
    /// <summary>
    /// The partners' account balance (form BOY_85_ACCTBAL). Its form and run are not in the first
    /// commit; what is here keeps the properties filter chosen in <see cref="BpPropertiesForm"/>
    /// in user data sources of the form.
    /// </summary>
    public static class AccountBalanceForm
    {
        public const string FormType = "BOY_85_ACCTBAL";

        public struct Userdatasource
        {
            public const string Properties = "BOY_PROP";
            public const string PropertiesCount = "BOY_PROPC";
            public const string IgnoreProperties = "BOY_PROPI";
            public const string PropertiesAndOr = "BOY_PROPAO";
        }

        /// <summary>
        /// Takes the chosen properties (one Y/N a property, in GroupCode order), how many are
        /// chosen, whether to ignore them (Y/N) and how they combine (A: and, O: or).
        /// </summary>
        public static void SetPropertiesData(B1Form form, string properties, int propertiesCount, string ignoreProperties, string propertiesAndOr)
        {
            form.UserDatasources[Userdatasource.Properties].ValueAsString = properties;
            form.UserDatasources[Userdatasource.PropertiesCount].ValueAsInteger = propertiesCount;
            form.UserDatasources[Userdatasource.IgnoreProperties].ValueAsString = ignoreProperties;
            form.UserDatasources[Userdatasource.PropertiesAndOr].ValueAsString = propertiesAndOr;
        }
    }
}
