using System;
using System.Runtime.CompilerServices;
using SAPbobsCOM;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Static methods to convert database values to DI values and back.
    /// They do not care of the UI language,
    /// since they take the inputs from B1_SETTINGS.
    /// </summary>
    public static class DiValueConverter
    {
        /// <summary>
        /// Provides static methods to convert DI values which are not lanugage sensitive.
        /// </summary>
        public struct BusinessPartner
        {
            /// <summary>
            /// Converts the type value in the database to the BoCardTypes Enum.
            /// Note: This represtation is independent of the current UI language
            /// and fixed since it is a data table value.
            /// </summary>
            /// <param name="businessPartnerType">Database value stored in OCRD - CardType</param>
            /// <returns>BoCardTypes value matching the B1_SETTING database value.</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static BoCardTypes ConvertTypeDatabaseValueToBoCardTypesEnum(string businessPartnerType)
            {
                // The match is ordinal and case-sensitive, so "c" or "C " with trailing spaces
                // does not map; null also falls to the default and throws.
                switch (businessPartnerType)
                {
                    case "C": return BoCardTypes.cCustomer; //Customer
                    case "L": return BoCardTypes.cLid;      //Lead
                    case "S": return BoCardTypes.cSupplier; //Supplier
                    default:
                        // Any code not listed here is rejected rather than mapped to a guess, so a
                        // new card type in the data surfaces as an exception.
                        throw new ArgumentOutOfRangeException("businessPartnerType", businessPartnerType, null);
                }
            }

            /// <summary>
            /// Converts a BoCardTypes enum valut to the database value
            /// which is used to flag a one of a customer, lead or supplier.
            /// </summary>
            /// <param name="cardType">BoCardTypes value used to flag the OCRD - CardType.</param>
            /// <returns>Database Value used to flag in Business Partner master data.</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string ConvertBoCardTypesEnumToTypeDatabaseValue(BoCardTypes cardType)
            {
                // This is the inverse of ConvertTypeDatabaseValueToBoCardTypesEnum; both switches
                // must list the same three pairs or a round trip will fail.
                switch (cardType)
                {
                    case BoCardTypes.cCustomer: return "C";
                    case BoCardTypes.cSupplier: return "S";
                    case BoCardTypes.cLid: return "L";
                    default:
                        throw new ArgumentOutOfRangeException("cardType", cardType, null);
                }
            }
        }

        /// <summary>
        /// Provides static methods to convert DI values of an Activity (OCLG), Todo (OTOD) or Opportunity (OOPR) which are not lanugage sensitive.
        /// </summary>
        public struct Activity
        {
            /// <summary>
            /// Converts the type value in the database to the BoActivities Enum.
            /// Note: This represtation is independent of the current UI language
            /// and fixed since it is a data table value.
            /// </summary>
            /// <param name="activity">Database value stored in activity</param>
            /// <returns>BoActivities value matching the B1_SETTING database value.</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static BoActivities ConvertActivityDatabaseValueToBoActivitiesEnum(string activity)
            {
                // Codes are single upper-case letters and compared exactly; null or an unlisted
                // code throws instead of returning a default activity.
                switch (activity)
                {
                    case "C": return BoActivities.cn_Call;
                    case "M": return BoActivities.cn_Meeting;
                    case "N": return BoActivities.cn_Other;
                    case "P": return BoActivities.cn_Campaign;
                    case "E": return BoActivities.cn_Note;
                    case "T": return BoActivities.cn_Task;
                    default:
                        throw new ArgumentOutOfRangeException("activity", activity, null);
                }
            } 
        }

        /// <summary>
        /// Provides static methods to convert DI values of an ProductionOrder (OWOR) which are not lanugage sensitive.
        /// </summary>
        public struct ProductionOrder
        {
            /// <summary>
            /// Converts the status value in the database to the BoProductionOrderStatusEnum.
            /// Note: This represtation is independent of the current UI language
            /// and fixed since it is a data table value.
            /// </summary>
            /// <param name="status">Database value stored in productionOrderStatus</param>
            /// <returns>BoProductionOrderStatusEnum value matching the B1_SETTING database value.</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static BoProductionOrderStatusEnum ConvertStatusDatabaseValueToBoProductionOrderStatusEnum(string status)
            {
                // Note that "C" here means cancelled and "L" closed, unlike the card type and
                // activity codes where "C" means customer or call.
                switch (status)
                {
                    case "P": return BoProductionOrderStatusEnum.boposPlanned;
                    case "R": return BoProductionOrderStatusEnum.boposReleased;
                    case "L": return BoProductionOrderStatusEnum.boposClosed;
                    case "C": return BoProductionOrderStatusEnum.boposCancelled;
                    default:
                        throw new ArgumentOutOfRangeException("status", status, null);
                }
            } 
        }

        /// <summary>
        /// Provides static methods to convert DI values of an ServiceCall (OSCL) which are not lanugage sensitive.
        /// </summary>
        public struct ServiceCall
        {
            /// <summary>
            /// Converts the priority value in the database to the BoSvcCallPrioritiesEnum.
            /// Note: This represtation is independent of the current UI language
            /// and fixed since it is a data table value.
            /// </summary>
            /// <param name="priority">Database value stored in priority</param>
            /// <returns>BoSvcCallPrioritiesEnum value matching the B1_SETTING database value.</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static BoSvcCallPriorities ConvertPriorityDatabaseValueToBoSvcCallPrioritiesEnum(string priority)
            {
                // Matching is exact, so only the upper-case letters L, M and H are accepted; null
                // or anything else throws.
                switch (priority)
                {
                    case "L": return BoSvcCallPriorities.scp_Low;
                    case "M": return BoSvcCallPriorities.scp_Medium;
                    case "H": return BoSvcCallPriorities.scp_High;
                    default:
                        throw new ArgumentOutOfRangeException("priority", priority, null);
                }
            } 
        }
    }
}
