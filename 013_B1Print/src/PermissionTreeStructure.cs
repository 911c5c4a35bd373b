/*
 * Defines permission uids as constants in nested structs: the top-level uid under B1Print, the
 * individual permissions under Sub.
 */
namespace B1Print
{
    public struct PermissionTreeStructure
    {
        public struct B1Print
        {
            public const string Uid = "BOY_B1PRINT";

            public struct Sub
            {
                /// <summary>
                /// Holds the same value as the top-level Uid, so either name refers to the same
                /// permission entry.
                /// </summary>
                public const string CrystalReportDefinition = "BOY_B1PRINT";
                public const string ReportAction = "BOY_B1PRINT_RA";
                public const string ReportConfiguration = "BOY_B1PRINT_RC";
                public const string ReportSelection = "BOY_B1PRINT_RS";
                public const string ReportSelectionOrder = "BOY_B1PRINT_RSO";
                public const string AccountBalance = "BOY_B1PRINT_AB";
                public const string DeliveryLog = "BOY_B1PRINT_DL";
                public const string MassDeliveryConfiguration = "BOY_B1PRINT_MDC";
                public const string MassDeliver = "BOY_B1PRINT_MD";
                public const string Scheduler = "BOY_B1PRINT_SC";
            }
        }
    }
}
