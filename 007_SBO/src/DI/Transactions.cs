using SAPbobsCOM;

namespace SBO.DI {
    /// <summary>
    /// The company's one DI transaction: started, then ended with commit or rollback.
    /// </summary>
    public static class Transactions {
        public static bool InTransAction {
            get { return Connection.SboCompany.InTransaction; }
        }

        /// <summary>
        /// Starts one unless one is open (the managers start it again after each failed record).
        /// </summary>
        public static void Start() {
            if (!InTransAction) {
                Connection.SboCompany.StartTransaction();
            }
        }

        /// <summary>
        /// Does nothing when no transaction is open.
        /// </summary>
        public static void EndAndCommit() {
            if (InTransAction) {
                Connection.SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
            }
        }

        /// <summary>
        /// Does nothing when no transaction is open.
        /// </summary>
        public static void EndAndRollback() {
            if (InTransAction) {
                Connection.SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
            }
        }
    }
}
