using System;
using System.Collections.Generic;
using System.Linq;
using B1Print.Model;
using Elderix.Utilities;
using SBO;
using SBO.DataAccess;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// Address lookups shared by the e-mail mappers with and without a form.
    /// </summary>
    public static class EmailMapperHelper
    {
        /// <summary>
        /// The prefix of an address setting whose query gives one address a row.
        /// </summary>
        public const string SqlMultiPrefix = "SQLMULTI:";

        public static bool IsSqlMultiPrefixed(string input)
        {
            return input != null && input.TrimStart().StartsWith(SqlMultiPrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The first column of every row of the query after the prefix, empty values left out.
        /// </summary>
        public static List<string> HandleSpecialSqlMultiReplacement(string input)
        {
            var result = DataLayer.GetConfiguredReadOnlyInstance().GetListOfStrings(input.TrimStart().Substring(SqlMultiPrefix.Length), QueryParsingOptions.Default);
            result.RemoveAll(string.IsNullOrEmpty);
            return result;
        }

        /// <summary>
        /// The address of a partner's contact person (by its number), or null.
        /// </summary>
        public static string GetEmailFromSelectedContactPerson(string bpCode, string contactCode)
        {
            var cmd = new B1RecordsetCommand("SELECT \"E_MailL\" FROM \"OCPR\" WHERE \"CardCode\" = @CardCode AND \"CntctCode\" = @Contact", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@CardCode", bpCode);
            cmd.AddParameter("@Contact", contactCode);
            var rs = cmd.Execute();
            return rs.EoF ? null : rs.GetValueAsString("E_MailL");
        }

        /// <summary>
        /// The address of a partner's contact person by its number as a run without a form finds it.
        /// </summary>
        public static string GetEmailFromSelectedContactPerson(string bpCode, int? contactCode)
        {
            return GetEmailFromSelectedContactPerson(bpCode, System.Convert.ToString(contactCode, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The business partner's own address, or null without a partner.
        /// </summary>
        public static string GetEmailFromEmailType(BusinessPartnerModel businessPartnerModel, ReportActionEmailRecipient recipient)
        {
            if (string.IsNullOrEmpty(businessPartnerModel.BpCode))
                return null;
            var cmd = new B1RecordsetCommand("SELECT \"E_Mail\" FROM \"OCRD\" WHERE \"CardCode\" = @CardCode", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@CardCode", businessPartnerModel.BpCode);
            var rs = cmd.Execute();
            return rs.EoF ? null : rs.GetValueAsString("E_Mail");
        }

        /// <summary>
        /// Adds each address of a ";"-separated value as the recipient's kind (To, Cc, Bcc).
        /// </summary>
        public static void AddEmailToResult(ReportActionEmailRecipient recipient, List<EmailElement> emails, string email)
        {
            var type = recipient.Type == RecipientType.Cc ? EmailType.Cc : recipient.Type == RecipientType.Bcc ? EmailType.Bcc : EmailType.To;
            emails.AddRange(email.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0).Select(x => new EmailElement(type, x)));
        }
    }
}
