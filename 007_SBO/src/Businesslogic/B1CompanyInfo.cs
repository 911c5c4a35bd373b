using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// The company's details from the company database (OADM): name, currencies and address.
    /// </summary>
    public class B1CompanyInfo
    {
        private B1CompanyInfo()
        {
            Address = new CompanyAddress();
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

        /// <summary>
        /// Reads the company's details; each call reads them anew.
        /// </summary>
        public static B1CompanyInfo GetCompanyInfo()
        {
            var info = new B1CompanyInfo();
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT \"CompnyName\", \"MainCurncy\", \"SysCurrncy\", \"CompnyAddr\", \"Country\" FROM \"OADM\""))
            {
                foreach (var row in reader.Rows)
                {
                    info.Name = row.GetValueAsString(0);
                    info.LocalCurrency = row.GetValueAsString(1);
                    info.SystemCurrency = row.GetValueAsString(2);
                    info.Address.Street = row.GetValueAsString(3);
                    info.Address.Country = row.GetValueAsString(4);
                    break;
                }
            }
            return info;
        }

        public class CompanyAddress
        {
            public string Street { get; internal set; }
            public string ZipCode { get; internal set; }
            public string City { get; internal set; }
            public string Country { get; internal set; }
        }
    }
}
