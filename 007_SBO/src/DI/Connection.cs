using SAPbobsCOM;

namespace SBO.DI {
    /// <summary>
    /// The add-on's connection to the company through the DI API. With single sign-on the
    /// company comes from the client the add-on is connected to.
    /// </summary>
    public static class Connection {
        public static Company SboCompany { get; private set; }

        /// <summary>
        /// Takes over the client's own company connection; the UI connection must be up.
        /// </summary>
        public static void Connect() {
            SboCompany = (Company)UI.Connection.SboApplication.Company.GetDICompany();
        }
    }
}
