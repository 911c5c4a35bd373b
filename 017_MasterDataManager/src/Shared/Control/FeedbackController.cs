/*
 * Reports add-on usage as a feedback module. Eighteen static counters, one per feature, are shared
 * across the process. CollectFeedback reads each of them into a ModuleEntry with a display label
 * and Operation.Sum, then returns the filled module. The counters are ints passed by value, so
 * each entry holds the count at the moment of the call, and later increments show up only in the
 * next call. Each counter appears in exactly one entry.
 */
using System.Linq;
using SBO.Feedback.Control;
using SBO.Feedback.Model;

namespace MasterDataManager.Shared.Control
{
    /// <summary>
    /// Usage feedback controller MasterDataManager
    /// </summary>
    public class FeedbackController
    {
        #region Static Fields

        ///<summary>Usage of BusinessPartnerManager</summary>
        internal static int UsageOfBusinessPartnerManager = 0;

        ///<summary>Usage of DocumentManager</summary>
        internal static int UsageOfDocumentManager = 0;

        ///<summary>Usage of ItemManager</summary>
        internal static int UsageOfItemManager = 0;

        ///<summary>Usage of MetadataImport</summary>
        internal static int UsageOfMetadataImport = 0;

        ///<summary>Usage of MetadataExport</summary>
        internal static int UsageOfMetadataExport = 0;

        ///<summary>Usage of FormFromFolder</summary>
        internal static int UsageOfFormFromFolder = 0;

        ///<summary>Usage of FormFromUser</summary>
        internal static int UsageOfFormFromUser = 0;

        ///<summary>Usage of FormToFolder</summary>
        internal static int UsageOfFormToFolder = 0;

        ///<summary>Usage of FormToUser</summary>
        internal static int UsageOfFormToUser = 0;

        ///<summary>Usage of AuthorizationFromFolder</summary>
        internal static int UsageOfAuthorizationFromFolder = 0;

        ///<summary>Usage of AuthorizationFromUser</summary>
        internal static int UsageOfAuthorizationFromUser = 0;

        ///<summary>Usage of AuthorizationToFolder</summary>
        internal static int UsageOfAuthorizationToFolder = 0;

        ///<summary>Usage of AuthorizationToUser</summary>
        internal static int UsageOfAuthorizationToUser = 0;

        ///<summary>Usage of PaymentManagerCancellation</summary>
        internal static int UsageOfPaymentManagerCancellation = 0;

        ///<summary>Usage of PaymentManagerUpdate</summary>
        internal static int UsageOfPaymentManagerUpdate = 0;

        ///<summary>Usage of ActivityDataManager</summary>
        internal static int UsageOfActivityDataManager = 0;

        ///<summary>Usage of ProductionDataManager</summary>
        internal static int UsageOfProductionDataManager = 0;

        ///<summary>Usage of ServiceCallsDataManager</summary>
        internal static int UsageOfServiceCallsDataManager = 0;

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the entries to the feedback collection
        /// </summary>
        public FeedbackModule CollectFeedback()
        {
            //create FeedbackModule with ModuleID and Name
            FeedbackModule module = new FeedbackModule("BOY_81", "Master data manager");

            //add each entry
            module.AddEntry(new ModuleEntry("Usage Of Business Partner Manager", UsageOfBusinessPartnerManager, Operation.Sum));
            // Entries are added in their own order, not the order the counters are declared in.
            // Only this line pairs each label with its counter, so the two must be kept together
            // when editing.
            module.AddEntry(new ModuleEntry("Usage Of Item Manager", UsageOfItemManager, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Document Manager", UsageOfDocumentManager, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Metadata Import", UsageOfMetadataImport, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Metadata Export", UsageOfMetadataExport, Operation.Sum));
            // The four Formsettings labels read the UsageOfForm counters, so the label wording and
            // the field names differ.
            module.AddEntry(new ModuleEntry("Usage Of Formsettings From Folder", UsageOfFormFromFolder, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Formsettings From User", UsageOfFormFromUser, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Formsettings To Folder", UsageOfFormToFolder, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Formsettings To User", UsageOfFormToUser, Operation.Sum));
            // The authorization entries follow the same from/to and folder/user pattern as the
            // form settings above.
            module.AddEntry(new ModuleEntry("Usage Of Authorization From Folder", UsageOfAuthorizationFromFolder, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Authorization From User", UsageOfAuthorizationFromUser, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Authorization To Folder", UsageOfAuthorizationToFolder, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Authorization To User", UsageOfAuthorizationToUser, Operation.Sum));
            // Update is listed before cancellation here, the reverse of the field declarations;
            // the label, not the position, says which counter is which.
            module.AddEntry(new ModuleEntry("Usage Of Payment Manager Payment Update", UsageOfPaymentManagerUpdate, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Payment Manager Payment Cancellation", UsageOfPaymentManagerCancellation, Operation.Sum));
            // Every entry uses the same Operation.Sum, so changing how one counter is aggregated
            // only touches its own line.
            module.AddEntry(new ModuleEntry("Usage Of Activity Data Manager", UsageOfActivityDataManager, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Production Data Manager", UsageOfProductionDataManager, Operation.Sum));
            module.AddEntry(new ModuleEntry("Usage Of Service Calls Data Manager", UsageOfServiceCallsDataManager, Operation.Sum));
            
            // A new module is built on each call and no field of this class changes, so repeated
            // calls return the same counts until a counter changes.
            return module;
        }
        #endregion
    }
}
