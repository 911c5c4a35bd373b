/*
 * String constants for the permission tree: a root id for the add-on and, under Sub, ids for four
 * forms, each formed by adding a suffix to the root id.
 */
namespace B1MailChimp
{
    public class PermissionTreeStructure
    {
        public struct B1MailChimp
        {
            public const string Uid = "BOY_B1MAILCHIMP";

            public struct Sub
            {
                public const string AddSubscribersForm = "BOY_B1MAILCHIMP_ASF";
                public const string ConfigurationForm = "BOY_B1MAILCHIMP_CF";
                public const string PropertiesForm = "BOY_B1MAILCHIMP_PF";
                public const string ReportFrom = "BOY_B1MAILCHIMP_RF";
            }
        }
    }
}
