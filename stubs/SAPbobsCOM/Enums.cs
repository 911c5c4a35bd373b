// Stand-in for the client's DI API (SAPbobsCOM): the enumerations the add-on uses.
// Where the add-on reads a value back from the database as a number or a letter, the
// enum value is that number or letter (character code), so a cast round-trips.
namespace SAPbobsCOM
{
    public enum BoYesNoEnum { tNO = 0, tYES = 1 }

    public enum BoDataServerTypes { dst_DB_2 = 2, dst_SYBASE = 3, dst_MAXDB = 5, dst_HANADB = 9 }

    public enum BoWfTransOpt { wf_Commit = 0, wf_RollBack = 1 }

    /// <summary>OUTB.ObjectType holds these numbers.</summary>
    public enum BoUTBTableType { bott_NoObject = 0, bott_MasterData = 1, bott_MasterDataLines = 2, bott_Document = 3, bott_DocumentLines = 4 }

    /// <summary>OUDO.TYPE holds these numbers (the same as the table types).</summary>
    public enum BoUDOObjType { boud_MasterData = 1, boud_Document = 3 }

    /// <summary>CUFD.TypeID holds these letters.</summary>
    public enum BoFieldTypes { db_Alpha = 'A', db_Memo = 'M', db_Numeric = 'N', db_Date = 'D', db_Float = 'B' }

    /// <summary>CUFD.EditType holds these letters (none for st_None).</summary>
    public enum BoFldSubTypes
    {
        st_None = 0, st_Address = '?', st_Phone = '#', st_Image = 'I', st_Link = 'B', st_Time = 'T',
        st_Rate = 'R', st_Sum = 'S', st_Price = 'P', st_Measurement = 'M', st_Quantity = 'Q', st_Percentage = '%'
    }

    /// <summary>Business object types; the numbers are the object type codes the add-on uses.</summary>
    public enum BoObjectTypes
    {
        oChartOfAccounts = 1, oBusinessPartners = 2, oItems = 4, oUsers = 12, oCreditNotes = 14, oOrders = 17, oDeliveryNotes = 15, oPurchaseCreditNotes = 19, oPurchaseDeliveryNotes = 20,
        oIncomingPayments = 24, oInvoices = 13, oReturns = 16, oPurchaseInvoices = 18, oPurchaseReturns = 21, oPurchaseOrders = 22, oQuotations = 23,
        oPurchaseQuotations = 540000006, oEmployeesInfo = 171, oTeams = 10000009, oVendorPayments = 46, oInventoryGenEntry = 59, oInventoryGenExit = 60, oJournalEntries = 30, oProductionOrders = 202, oServiceCalls = 191,
        oUserKeys = 151, oUserFields = 152, oUserTables = 153, oUserObjectsMD = 206, oUserPermissionTree = 238, oMessages = 81, oAttachments2 = 221,
        BoRecordset = 300, BoBridge = 301
    }

    public enum BoCardTypes { cCustomer = 0, cSupplier = 1, cLid = 2 }

    public enum BoActivities { cn_Call = 0, cn_Meeting = 1, cn_Task = 2, cn_Note = 3, cn_Campaign = 4, cn_Other = 5 }

    public enum BoProductionOrderStatusEnum { boposPlanned = 0, boposReleased = 1, boposClosed = 2, boposCancelled = 3 }

    /// <summary>OACT.ActType holds these letters.</summary>
    public enum BoAccountTypes { at_Revenues = 'I', at_Expenses = 'E', at_Other = 'N' }

    /// <summary>CRD3.AcctType holds these numbers.</summary>
    public enum BoBpAccountTypes
    {
        botaNone = 0, botaDownPaymentTemporaryAccount = 1, botaAssets = 2, botaUnpaidBillsOfExchange = 3, botaBillOfExchangeOnClearanceAccountForVendors = 4,
        botaBillOfExchangePayables = 5, botaBillOfExchangeReceivables = 6, botaDiscountBillOfExchangeDebts = 7, botaBillOfExchangeOnCollection = 8,
        botaBillOfExchangePresentation = 9, botaDomesticVatControl = 10, botaDoubtfulDebts = 11, botaForeignVatControl = 12
    }

    /// <summary>OCLG.Priority holds these numbers.</summary>
    public enum BoMsgPriorities { pr_Low = 0, pr_Normal = 1, pr_High = 2 }

    public enum BoDurations { du_Minuts = 0, du_Hours = 1, du_Days = 2, du_Weeks = 3, du_Months = 4 }

    public enum BoSvcCallPriorities { scp_Low = 0, scp_Medium = 1, scp_High = 2 }

    /// <summary>USR3.Permission holds these letters.</summary>
    public enum BoPermission { boper_Full = 'F' }

    /// <summary>OUPT.Options holds these numbers.</summary>
    public enum BoUPTOptions { bou_FullNone = 1 }

    public enum BoDocumentTypes { dDocument_Items = 0, dDocument_Service = 1 }

    public enum BoStatus { bost_Open = 0, bost_Close = 1, bost_Paid = 2, bost_Delivered = 3 }

    public enum BoItemTreeTypes { iNotATree = 0, iAssemblyTree = 1, iSalesTree = 2, iProductionTree = 3, iTemplateTree = 4, iIngredient = 5 }

    public enum BoDocSpecialLineType { dslt_Text = 0, dslt_Subtotal = 1 }

    public enum BoFatherCardTypes { cPayments_sum = 0, cDelivery_sum = 1 }

    public enum BoVatStatus { vLiable = 0, vExempted = 1, vEC = 2 }

    public enum BoAddressType { bo_ShipTo = 0, bo_BillTo = 1 }

    public enum BoGenderTypes { gt_Female = 0, gt_Male = 1, gt_Undefined = 2 }

    public enum BoGLMethods { glm_WH = 0, glm_ItemClass = 1, glm_ItemLevel = 2 }

    public enum BoIssueMethod { im_Backflush = 0, im_Manual = 1 }

    public enum BoInventorySystem { bis_Standard = 0, bis_MovingAverage = 1, bis_FIFO = 2 }

    public enum BoPlanningSystem { bop_MRP = 0, bop_None = 1 }

    public enum BoProcurementMethod { bom_Buy = 0, bom_Make = 1 }

    public enum GeneralServiceDataInterfaces { gsGeneralData = 0, gsGeneralDataParams = 1, gsIvokeParams = 2 }

    /// <summary>OITM.ItemType holds I, L, T or F.</summary>
    public enum ItemTypeEnum { itItems = 0, itLabor = 1, itTravel = 2, itFixedAssets = 3 }

    /// <summary>The document's summary type (OXXX.SummryType): N, I (by items) or D (by documents).</summary>
    public enum BoDocSummaryTypes { dNoSummary = 0, dItems = 1, dDocuments = 2 }

    /// <summary>OHEM.salaryUnit / empCostUnt hold H, D, W, B, M, S or Y.</summary>
    public enum BoSalaryCostUnits { cu_Hour = 0, cu_Day = 1, cu_Week = 2, cu_Biweekly = 3, cu_Month = 4, cu_Semimonthly = 5, cu_Year = 6 }

    /// <summary>OHEM.martStatus holds S, M, D or W.</summary>
    public enum BoMeritalStatuses { mt_Single = 0, mt_Married = 1, mt_Divorced = 2, mt_Widowed = 3 }

    /// <summary>HTM1.role holds L (leader) or M (member).</summary>
    public enum BoRoleInTeam { rit_Member = 0, rit_Leader = 1 }
}
