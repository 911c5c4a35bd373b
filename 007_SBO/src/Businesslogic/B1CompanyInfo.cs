/*
 * Builds a snapshot of the company's details by running four read-only queries, three on OADM and
 * one on ADM1. The first row of each is copied into a fresh B1CompanyInfo and its nested address,
 * bank and payment-slip objects. Nothing is cached, so each GetCompanyInfo call queries again. A
 * query that returns no rows leaves its properties at their defaults: null for strings and 0 for
 * integers.
 */
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// The company's details from the company database (OADM): name, currencies and address.
    /// </summary>
    public partial class B1CompanyInfo
    {
        /// <summary>
        /// Private, so instances come only from GetCompanyInfo; the nested objects are created here
        /// so that the queries can assign their properties without null checks.
        /// </summary>
        private B1CompanyInfo()
        {
            Address = new CompanyAddress();
            Bank = new CompanyBank();
            PayInForm = new CompanyPayInForm();
        }

        public string Name { get; private set; }

        /// <summary>
        /// The local currency (OADM.MainCurncy).
        /// </summary>
        public string LocalCurrency { get; private set; }

        /// <summary>
        /// The system currency (OADM.SysCurrncy).
        /// </summary>
        public string SystemCurrency { get; private set; }

        public CompanyAddress Address { get; private set; }

        /// <summary>The default language and sales employee of new partners (OADM).</summary>
        public int DefaultLanguage { get; private set; }
        public int DefaultSalesEmployee { get; private set; }

        /// <summary>
        /// The company's default house bank (OADM.DflBnkCode with its name from ODSC).
        /// </summary>
        public CompanyBank Bank { get; private set; }

        /// <summary>
        /// The payment slip the company's statements carry (type, such as "71", and creditor number).
        /// </summary>
        public CompanyPayInForm PayInForm { get; private set; }

        /// <summary>
        /// Reads the company's details; each call reads them anew.
        /// </summary>
        public static B1CompanyInfo GetCompanyInfo()
        {
            var info = new B1CompanyInfo();
            // Only the first row is used; the break stops the loop after it.
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT \"CompnyName\", \"MainCurncy\", \"SysCurrncy\", \"CompnyAddr\", \"Country\" FROM \"OADM\""))
            {
                foreach (var row in reader.Rows)
                {
                    info.Name = row.GetValueAsString(0);
                    info.LocalCurrency = row.GetValueAsString(1);
                    info.SystemCurrency = row.GetValueAsString(2);
                    // The street comes from OADM.CompnyAddr, while the zip code and city are
                    // filled later from ADM1.
                    info.Address.Street = row.GetValueAsString(3);
                    info.Address.Country = row.GetValueAsString(4);
                    break;
                }
            }
            // The LEFT JOIN keeps the OADM row when DflBnkCode matches no ODSC bank, so the
            // account, branch and payment-slip values are still read even without a bank name.
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT T1.\"BankName\", T0.\"DflBnkAcct\", T0.\"DflBranch\", T0.\"PayInType\", T0.\"PayInNum\" FROM \"OADM\" T0 LEFT JOIN \"ODSC\" T1 ON T1.\"BankCode\" = T0.\"DflBnkCode\""))
            {
                foreach (var row in reader.Rows)
                {
                    info.Bank.Name = row.GetValueAsString(0);
                    info.Bank.Account = row.GetValueAsString(1);
                    info.Bank.Branch = row.GetValueAsString(2);
                    info.PayInForm.Type = row.GetValueAsString(3);
                    info.PayInForm.Number = row.GetValueAsString(4);
                    break;
                }
            }
            // A separate query reads the integer defaults with GetValueAsInteger rather than as
            // strings.
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT \"DfltLang\", \"DfltSlp\" FROM \"OADM\""))
            {
                foreach (var row in reader.Rows)
                {
                    info.DefaultLanguage = row.GetValueAsInteger(0);
                    info.DefaultSalesEmployee = row.GetValueAsInteger(1);
                    break;
                }
            }
            // ADM1 is read without a filter, so whichever row it returns first supplies the zip
            // code and city.
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT \"ZipCode\", \"City\" FROM \"ADM1\""))
            {
                foreach (var row in reader.Rows)
                {
                    info.Address.ZipCode = row.GetValueAsString(0);
                    info.Address.City = row.GetValueAsString(1);
                    break;
                }
            }
            return info;
        }

        /// <summary>
        /// Nested holders with internal setters, so only code in this assembly, such as
        /// GetCompanyInfo, fills them.
        /// </summary>
        public class CompanyAddress
        {
            public string Street { get; internal set; }
            public string ZipCode { get; internal set; }
            public string City { get; internal set; }
            public string Country { get; internal set; }
        }

        public class CompanyBank
        {
            public string Name { get; internal set; }
            public string Account { get; internal set; }
            public string Branch { get; internal set; }
        }

        public class CompanyPayInForm
        {
            public string Type { get; internal set; }
            public string Number { get; internal set; }
        }
    }
}
