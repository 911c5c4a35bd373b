/*
 * Adds to the partial Translation class the item manager's tab captions and questions, the
 * employee manager's value captions and progress messages, and the check and progress messages of
 * copying form settings and metadata. ExecutedSuccessful is a get-only property that returns
 * ExecutedSuccessfully on every read, so a new value assigned to that field shows through both
 * names.
 */
namespace MasterDataManager.LRF
{
    /// <summary>
    /// Texts of the item, document and employee managers, form settings and metadata import/export.
    /// </summary>
    public static partial class Translation
    {
        /// <summary>The item and document managers name ExecutedSuccessfully so.</summary>
        public static string ExecutedSuccessful => ExecutedSuccessfully;

        public static string AddIfNotAlreadyAMember = "Add if not already a member";
        /// <summary>
        /// Unlike the item questions further down, this text has no {0} placeholder, so nothing is
        /// formatted into it.
        /// </summary>
        public static string AreYouSureYouWishToContinueThisCanTakeSeveralMinutes = "Are you sure you wish to continue this can take several minutes";
        public static string Biweekly = "Biweekly";
        public static string CopyComplete = "Copy complete";
        public static string Day = "Day";
        public static string DeletingEmployeesPleaseWait = "Deleting employees please wait";
        public static string Divorced = "Divorced";
        public static string EmployeeNotFound = "Employee not found";
        public static string Female = "Female";
        public static string FilesAsBothSourceAndTargetIsNotAnOption = "Files as both source and target is not an option";
        public static string GettingDataFromSource = "Getting data from source";
        public static string GettingDataFromSourcefile = "Getting data from source file";
        public static string Hour = "Hour";
        public static string ItemNotFound = "Item not found";
        public static string Leader = "Leader";
        public static string Male = "Male";
        public static string Married = "Married";
        public static string Member = "Member";
        public static string Month = "Month";
        /// <summary>
        /// These check messages carry no placeholders and are complete sentences on their own.
        /// </summary>
        public static string NoFormtypesSelected = "No form types selected";
        public static string NoSourceFolderSelected = "No source folder selected";
        public static string NoSourceUserSelected = "No source user selected";
        public static string NoTargetFolderSelected = "No target folder selected";
        public static string NoTargetUsersSelected = "No target users selected";
        public static string OneOrMoreOptionsAreNotConfiguredCorrectly = "One or more options are not configured correctly";
        public static string RemoveIfMember = "Remove if member";
        public static string SavingFormType = "Saving form type";
        public static string Semimonthly = "Semimonthly";
        public static string SettingDataForUser = "Setting data for user";
        public static string Single = "Single";
        public static string SourceFolderDoesNotExist = "Source folder does not exist";
        public static string TargetFolderDoesNotExist = "Target folder does not exist";
        public static string UpdateOrAddIfNotAlreadyAMember = "Update or add if not already a member";
        public static string UpdatingEmployeesPleaseWait = "Updating employees please wait";
        public static string UpdatingItemPleaseWait = "Updating item please wait";
        public static string Week = "Week";
        public static string Widowed = "Widowed";
        public static string Year = "Year";
        /// <summary>
        /// The captions from here on are read by the item manager form and its tabs, for example
        /// Active in the general tab's active/inactive combo.
        /// </summary>
        public static string Active = "Active";
        /// <summary>
        /// {0} is a format placeholder in both item questions, which the item form passes to Run. A
        /// replacement text must keep it.
        /// </summary>
        public static string AreYouSureYouWishToDeleteTheSelectedItems = "Are you sure you wish to delete the {0} selected items?";
        public static string AreYouSureYouWishToUpdateTheSelectedItems = "Are you sure you wish to update the {0} selected items?";
        public static string CommodityCode = "Commodity code";
        public static string CountryOfOrigin = "Country of origin";
        public static string CustomsGroup = "Customs group";
        public static string DefaultWarehouse = "Default warehouse";
        public static string DeleteSelectedItems = "Delete selected items";
        public static string ExportNatureOfTransactions = "Export nature of transactions";
        public static string ExportRegionCountry = "Export region country";
        public static string ExportRegionState = "Export region state";
        public static string ExportStatisticalProcedure = "Export statistical procedure";
        /// <summary>
        /// Factor1 to Factor4 label the four factor inputs on both the purchasing and the sales
        /// tab.
        /// </summary>
        public static string Factor1 = "Factor 1";
        public static string Factor2 = "Factor 2";
        public static string Factor3 = "Factor 3";
        public static string Factor4 = "Factor 4";
        public static string FactorOfSupplementaryUnit = "Factor of supplementary unit";
        public static string FixedAsset = "Fixed asset";
        public static string ImportNatureOfTransactions = "Import nature of transactions";
        public static string ImportRegionCountry = "Import region country";
        public static string ImportRegionState = "Import region state";
        public static string ImportStatisticalProcedure = "Import statistical procedure";
        public static string Inventory = "Inventory";
        public static string InventoryItem = "Inventory item";
        public static string IssueMethod = "Issue method";
        public static string ItemGroup = "Item group";
        public static string ItemType = "Item type";
        public static string LeadTime = "Lead time";
        public static string ManageInventoryByWh = "Manage inventory by warehouse";
        public static string Manufacturer = "Manufacturer";
        public static string Maximum = "Maximum";
        /// <summary>
        /// Minimum labels the inventory tab's minimum value, and the planning tab uses
        /// MinimumOrderQty instead.
        /// </summary>
        public static string Minimum = "Minimum";
        public static string MinimumOrderQty = "Minimum order quantity";
        public static string OrderInterval = "Order interval";
        public static string OrderMultiple = "Order multiple";
        public static string PackingUoM = "Packing UoM";
        public static string PhantomItem = "Phantom item";
        public static string Planning = "Planning";
        public static string PlanningMethod = "Planning method";
        public static string PreferredVendor = "Preferred vendor";
        public static string ProcurementMethod = "Procurement method";
        public static string PurchaseItem = "Purchase item";
        public static string Purchasing = "Purchasing";
        public static string Required = "Required";
        public static string SalesItem = "Sales item";
        /// <summary>
        /// Label of the GL method combo on the inventory tab.
        /// </summary>
        public static string SetGlAccountBy = "Set gl account by";
        public static string ShippingType = "Shipping type";
        public static string SupplementaryUnit = "Supplementary unit";
        /// <summary>
        /// UoM labels the unit inputs on the purchasing, sales and inventory tabs.
        /// </summary>
        public static string UoM = "UoM";
        public static string UseWeightInCalculation = "Use weight in calculation";
        public static string ValuationMethod = "Valuation method";
    }
}
