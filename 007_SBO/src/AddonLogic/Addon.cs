using System;
using SAPbobsCOM;
using SAPbouiCOM;

namespace SBO.AddonLogic
{
    /// <summary>
    /// The running add-on: its data, its connections' facts and its start. The facts of the
    /// company database are read from the DI connection.
    /// </summary>
    public static partial class Addon
    {
        public static AddonData AddonData { get; internal set; }

        public static bool IsHanaConnection
        {
            get { return DI.Connection.SboCompany != null && DI.Connection.SboCompany.DbServerType == BoDataServerTypes.dst_HANADB; }
        }

        public static BoDataServerTypes CurrentDatabaseType
        {
            get { return DI.Connection.SboCompany.DbServerType; }
        }

        public static string CurrentDatabaseName
        {
            get { return DI.Connection.SboCompany.CompanyDB; }
        }

        public static string CurrentCompanyName
        {
            get { return DI.Connection.SboCompany.CompanyName; }
        }

        public static string CurrentInstallationId
        {
            get { return UI.Connection.SboApplication.Company.InstallationId; }
        }

        public static BoLanguages CurrentRunningLanguage
        {
            get { return UI.Connection.SboApplication.Language; }
        }

        public static string CurrentUsername
        {
            get { return DI.Connection.SboCompany.UserName; }
        }
    }
}
