/*
 * Supplies the code-to-text lists behind the master data managers' combo boxes: fixed codes paired
 * with translated texts, and company tables read through Read with the code in the first column
 * and the name in the second. Every property is expression-bodied, so each access builds a fresh
 * dictionary and, for the table-backed ones, runs its query again; a caller that uses one list
 * often should keep the result. The parameterised methods pass their filter through
 * DataLayerCommand parameters, turning a null text into an empty string.
 */
using System.Collections.Generic;
using System.Globalization;
using SBO.AddonLogic.LRF;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Which key the partner types of GetBpTypes carry: the letter stored in OCRD.CardType, or the
    /// number of the DI API's card type.
    /// </summary>
    public enum BpTypeValidValueKeyOption
    {
        /// <summary>
        /// Letter gives C, S and L; Number gives 0, 1 and 2 for the same three types.
        /// </summary>
        Letter,
        Number
    }

    public static partial class ValidValuesHelper
    {
        /// <summary>
        /// Lists for the combo boxes of the master data managers: fixed codes as the database
        /// stores them, and master data read from the company.
        /// </summary>
        public static partial class Common
        {
            /// <summary>
            /// Keys are the single letters the database stores for an activity's kind; a new
            /// dictionary is made on each access, so changing a returned one does not affect later
            /// calls.
            /// </summary>
            public static Dictionary<string, string> Activity => new Dictionary<string, string>
            {
                { "C", SboTranslation.PhoneCall }, { "M", SboTranslation.Meeting }, { "T", SboTranslation.Task },
                { "E", SboTranslation.Note }, { "P", SboTranslation.Campaign }, { "N", SboTranslation.Other }
            };

            public static Dictionary<string, string> ActivityAssignedToType => new Dictionary<string, string> { { "U", SboTranslation.User }, { "E", SboTranslation.Employee } };
            /// <summary>
            /// Priority 1 is Normal here, while ServiceCallPriority names the same code Medium.
            /// </summary>
            public static Dictionary<string, string> ActivityPriority => new Dictionary<string, string> { { "0", SboTranslation.Low }, { "1", SboTranslation.Normal }, { "2", SboTranslation.High } };

            /// <summary>
            /// Codes 0 to 4 pick the unit a reminder amount counts in, from minutes up to months.
            /// </summary>
            public static Dictionary<string, string> ActivityReminderValueType => new Dictionary<string, string>
            {
                { "0", SboTranslation.Minutes }, { "1", SboTranslation.Hours }, { "2", SboTranslation.Days }, { "3", SboTranslation.Weeks }, { "4", SboTranslation.Months }
            };

            /// <summary>
            /// L stands for Closed and C for Cancelled, so C does not mean Closed here.
            /// </summary>
            public static Dictionary<string, string> ProductionOrderStatus => new Dictionary<string, string>
            {
                { "P", SboTranslation.Planned }, { "R", SboTranslation.Released }, { "L", SboTranslation.Closed }, { "C", SboTranslation.Cancelled }
            };

            public static Dictionary<string, string> ServiceCallPriority => new Dictionary<string, string> { { "0", SboTranslation.Low }, { "1", SboTranslation.Medium }, { "2", SboTranslation.High } };

            /// <summary>
            /// Keyed by the internal USERID, unlike Users, which is keyed by USER_CODE.
            /// </summary>
            public static Dictionary<string, string> ActivityAssignedTo => GetUsersEx();
            public static Dictionary<string, string> ActivityMeetingLocation => Read("SELECT \"Code\", \"Name\" FROM \"OCLO\" ORDER BY \"Code\"");
            /// <summary>
            /// First and last name are joined with a space, each null part read as empty; a missing
            /// first name with last name Smith gives " Smith" with a leading space.
            /// </summary>
            public static Dictionary<string, string> Employees => Read("SELECT \"empID\", IFNULL(\"firstName\", '') || ' ' || IFNULL(\"lastName\", '') FROM \"OHEM\" ORDER BY \"empID\"");
            /// <summary>
            /// Runs the employee query again rather than sharing an earlier result.
            /// </summary>
            public static Dictionary<string, string> Technician => Employees;
            /// <summary>
            /// Only warehouses with Inactive = 'N' are listed.
            /// </summary>
            public static Dictionary<string, string> Warehouses => Read("SELECT \"WhsCode\", \"WhsName\" FROM \"OWHS\" WHERE \"Inactive\" = 'N' ORDER BY \"WhsCode\"");
            public static Dictionary<string, string> ServiceCallStatus => Read("SELECT \"statusID\", \"Name\" FROM \"OSCS\" ORDER BY \"statusID\"");
            public static Dictionary<string, string> ServiceCallOrigin => Read("SELECT \"originID\", \"Name\" FROM \"OSCO\" ORDER BY \"originID\"");
            public static Dictionary<string, string> ServiceCallCallType => Read("SELECT \"callTypeID\", \"Name\" FROM \"OSCT\" ORDER BY \"callTypeID\"");
            public static Dictionary<string, string> ServiceCallProblemType => Read("SELECT \"prblmTypID\", \"Name\" FROM \"OSCP\" ORDER BY \"prblmTypID\"");
            public static Dictionary<string, string> ServiceCallQueue => Read("SELECT \"queueID\", \"descript\" FROM \"OQUE\" ORDER BY \"queueID\"");

            /// <summary>The company's users (OUSR): internal number and name.</summary>
            public static Dictionary<string, string> GetUsersEx()
            {
                // A user without a name is listed by USER_CODE instead.
                return Read("SELECT \"USERID\", IFNULL(\"U_NAME\", \"USER_CODE\") FROM \"OUSR\" ORDER BY \"USERID\"");
            }

            /// <summary>Customer, supplier and lead, keyed by the stored letter or by the card type number.</summary>
            public static Dictionary<string, string> GetBpTypes(BpTypeValidValueKeyOption keyOption)
            {
                // Both options keep the same texts; only the keys differ, e.g. Number maps
                // Supplier to "1" where Letter maps it to "S".
                var letter = keyOption == BpTypeValidValueKeyOption.Letter;
                return new Dictionary<string, string>
                {
                    { letter ? "C" : "0", SboTranslation.Customer }, { letter ? "S" : "1", SboTranslation.Supplier }, { letter ? "L" : "2", SboTranslation.Lead }
                };
            }

            /// <summary>The subjects (OCLS) of an activity type.</summary>
            public static Dictionary<string, string> GetActivitySubjectLinkedToTypeAsValidValues(string activityType)
            {
                var command = new DataLayerCommand("SELECT \"Code\", \"Name\" FROM \"OCLS\" WHERE \"Type\" = @Type ORDER BY \"Code\"");
                // A null type is sent as an empty string, not as a database null.
                command.AddParameter("@Type", activityType ?? string.Empty);
                return Read(command);
            }

            /// <summary>The distribution rules (OOCR) of one dimension.</summary>
            public static Dictionary<string, string> GetDistributionRuleForDimension(int dimension)
            {
                // Only active rules, unlike DistributionRules, which lists every rule of all
                // dimensions.
                var command = new DataLayerCommand("SELECT \"OcrCode\", \"OcrName\" FROM \"OOCR\" WHERE \"DimCode\" = @Dim AND \"Active\" = 'Y' ORDER BY \"OcrCode\"");
                command.AddParameter("@Dim", dimension);
                return Read(command);
            }

            /// <summary>The sources of the G/L account categories (OACG), with an empty entry in front when asked.</summary>
            public static Dictionary<string, string> GetGlAccountCategorySourceAsValidValues(bool addEmpty)
            {
                // With addEmpty the empty key goes in before any source, so a blank choice is
                // offered.
                var result = addEmpty ? new Dictionary<string, string> { { string.Empty, string.Empty } } : new Dictionary<string, string>();
                // Value and description are both the source, since the query selects that column
                // twice.
                foreach (var source in Read("SELECT DISTINCT \"Source\", \"Source\" FROM \"OACG\" ORDER BY \"Source\""))
                {
                    result[source.Key] = source.Value;
                }

                return result;
            }

            /// <summary>The G/L account categories (OACG) of one source.</summary>
            public static Dictionary<string, string> GetGlAccountCategoryAsValidValues(string source)
            {
                var command = new DataLayerCommand("SELECT \"AbsId\", \"Name\" FROM \"OACG\" WHERE \"Source\" = @Source ORDER BY \"AbsId\"");
                command.AddParameter("@Source", source ?? string.Empty);
                return Read(command);
            }
        }
    }
}
