using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public partial class B1CompanyInfo
    {
        /// <summary>
        /// Whether the company keeps texts in several languages (OADM.MultiLang), read on each call.
        /// </summary>
        public bool MultiLanguageSupport
        {
            get { return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString("SELECT \"MultiLang\" FROM \"OADM\"") == "Y"; }
        }
    }
}
