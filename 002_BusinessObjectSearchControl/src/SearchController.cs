/*
 * Runs a keyword search across several kinds of business records and returns the hits as one list
 * of SearchResult values. Search walks the configured search objects in order, raises a progress
 * notification for each recognised one, and hands it to a per-type method chosen by its ObjectType
 * code. Most document codes share one method, which builds its table names from a three-letter
 * stem. Each per-type method builds a SQL Server batch from the shared helpers (match conditions,
 * date range, current-user and status filters), runs it through a read-only data layer reader, and
 * maps every row to a SearchResult. The term, row limit, dates and message text all come from the
 * one SearchOptions passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Elderix.Utilities.EventHelper;
using BusinessObjectSearch.Model;
using SBO.DataAccess;
using SBO.Enviroment;

namespace BusinessObjectSearch.Control
{
    /// <summary>
    /// Keeps no state between searches apart from the options, and Search builds a fresh list on
    /// each call, so one controller can run Search more than once.
    /// </summary>
    public class SearchController
    {
        /// <summary>
        /// Handlers are called synchronously from NotifyProgress, once per recognised search object
        /// and before that object's query runs.
        /// </summary>
        public delegate void NotificationDelegate(object sender, NotifyEventArgs e);
        public event NotificationDelegate Notify;

        /// <summary>
        /// Read by every query builder for SearchTerm, SearchResultLimit, FromDate and ToDate, and
        /// by NotifyProgress for NotificationDuringSearch.
        /// </summary>
        readonly SearchOptions _searchOptions;

        /// <summary>
        /// searchOptions must not be null, since Search reads from it at once.
        /// </summary>
        public SearchController(SearchOptions searchOptions)
        {
            _searchOptions = searchOptions;
        }

        /// <summary>
        /// Results come back grouped in the order of SearchObjects. SearchResultLimit caps each
        /// query on its own, so three search objects with a limit of 50 can return up to 150
        /// results. If any query throws, the exception leaves Search and the results gathered so
        /// far are lost.
        /// </summary>
        public IEnumerable<SearchResult> Search()
        {
            // Passed by ref so NotifyProgress can advance it; starting at 1 makes the first
            // message read (1/total).
            int counter = 1;
            // total counts every search object, recognised or not. With three objects where one
            // has an unknown code, the messages read (1/3) and (2/3) and never reach (3/3).
            int total = _searchOptions.SearchObjects.Count;

            List<SearchResult> searchResults = new List<SearchResult>();

            foreach (SearchObjects searchObject in _searchOptions.SearchObjects)
            {
                // An ObjectType that matches no case is skipped silently: it adds no rows and
                // raises no notification. Each case notifies before it queries, so a listener sees
                // a step begin, not finish.
                switch (searchObject.ObjectType)
                {
                    // Codes are compared as exact strings, so ObjectType must hold the bare code
                    // with no padding.
                    case "33":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddActivities(searchObject));
                        break;
                    case "2":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddBusinessPartners(searchObject));
                        break;
                    case "4":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddItems(searchObject));
                        break;
                    case "97":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesOpportunities(searchObject));
                        break;
                    case "24":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddIncomingPayments(searchObject));
                        break;
                    case "46":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddOutgoingPayments(searchObject));
                        break;
                    case "202":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddProductionOrders(searchObject));
                        break;
                    case "191":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddServiceCalls(searchObject));
                        break;
                    case "171":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddEmployees(searchObject));
                        break;
                    // The document cases differ only in the stem passed to
                    // AddSalesPurchaseDocument, which derives the header, line and extra table
                    // names from it. A new document kind needs a case here with its code and stem.
                    case "14":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("RIN", searchObject));
                        break;
                    case "15":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("DLN", searchObject));
                        break;
                    case "203":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("DPI", searchObject));
                        break;
                    case "13":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("INV", searchObject));
                        break;
                    case "17":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("RDR", searchObject));
                        break;
                    case "23":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("QUT", searchObject));
                        break;
                    case "16":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("RDN", searchObject));
                        break;
                    case "19":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("RPC", searchObject));
                        break;
                    case "204":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("DPO", searchObject));
                        break;
                    case "20":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("PDN", searchObject));
                        break;
                    case "18":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("PCH", searchObject));
                        break;
                    case "540000006":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("PQT", searchObject));
                        break;
                    case "22":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("POR", searchObject));
                        break;
                    case "21":
                        NotifyProgress(ref counter, total);
                        searchResults.AddRange(AddSalesPurchaseDocument("RPD", searchObject));
                        break;
                }
            }

            return searchResults;
        }

        #region Sales Opportunities

        /// <summary>
        /// The per-type methods below share one pattern. Conditional filters are ORed inside the
        /// WHERE parentheses. Strict and advanced filters are ANDed after them. The date, user and
        /// status clauses then follow, each beginning with AND so that it binds to the whole WHERE.
        /// </summary>
        IEnumerable<SearchResult> AddSalesOpportunities(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            #region Sql

            // OR lets a row match when any one of the conditional fields matches; strict filters
            // use AND, so all of them must hold.
            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // @keyword holds the escaped term wrapped in percent signs: the term ab gives %ab%.
            // Only OOPR columns are selected, so the OCPR, OSLP and OHEM joins serve only to let
            // filter fields from those tables resolve. DISTINCT folds the duplicate rows these
            // joins can produce.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) SET @keyword = '%'+N'{0}'+'%'  SELECT DISTINCT TOP {1} OOPR.Name, OOPR.CardName, OOPR.WtSumLoc, OOPR.OpprId, OOPR.OpenDate FROM OOPR LEFT JOIN OCPR ON OOPR.CprCode = OCPR.CntctCode LEFT JOIN OSLP ON OOPR.SlpCode = OSLP.SlpCode LEFT JOIN OHEM ON OOPR.Owner = OHEM.empID WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            // The date range is checked against OpenDate, the same column that becomes the result
            // date.
            sql = AddDateCondition("OOPR.OpenDate", sql);

            // UserCondition and the status strings have no leading space. They rely on the text
            // before them ending in a space or a closing parenthesis, which each earlier step
            // provides.
            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition("OOPR");
            // This keeps one status value, while most other types exclude one value instead.
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += "AND OOPR.Status = 'O' ";

            #endregion

            // GetRecords runs the whole batch, including the DECLARE and SET lines. The finally
            // block closes the reader even when reading a row throws.
            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string code = row.GetValueAsString("OpprId");
                    // For example, Name X and CardName Y give the description X - Y.
                    string description = row.GetValueAsString("Name") + " - " + row.GetValueAsString("CardName");
                    DateTime create = row.GetValueAsDateTime("OpenDate");

                    // Opportunities have a single identifier, so OpprId fills both the key
                    // position and the number position of SearchResult.
                    searchResults.Add(new SearchResult("97", code, code, description, create));
                }
            }
            finally
            {
                r.Close();
            }

            return searchResults;
        }

        #endregion

        #region Payments

        /// <summary>
        /// Matches the outgoing payment search step for step, except for the ORCT table and the
        /// code 24 stamped on results.
        /// </summary>
        IEnumerable<SearchResult> AddIncomingPayments(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            #region Sql

            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // The OCPR and OPRJ joins serve only the filter fields. The date range is checked on
            // TaxDate while DocDate is shown, so a result can display a date outside the requested
            // range.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) SET @keyword = '%'+N'{0}'+'%' SELECT DISTINCT TOP {1} ORCT.CardName, ORCT.DocDate, ORCT.DocEntry, ORCT.DocNum FROM ORCT LEFT JOIN OCPR ON ORCT.CntctCode = OCPR.CntctCode LEFT JOIN OPRJ ON ORCT.PrjCode = OPRJ.PrjCode WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            sql = AddDateCondition("ORCT.TaxDate", sql);

            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition("ORCT");
            // Under SQL comparison rules, Canceled != 'Y' also drops rows whose Canceled is NULL,
            // because the test is then unknown.
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += "AND ORCT.Canceled != 'Y' ";
            #endregion
            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string docEntry = row.GetValueAsString("DocEntry");
                    string description = row.GetValueAsString("CardName");
                    string docNum = row.GetValueAsString("DocNum");
                    DateTime modify = row.GetValueAsDateTime("DocDate");

                    // DocEntry goes in the key position and DocNum in the number position, unlike
                    // the single-identifier types, which pass one value twice.
                    searchResults.Add(new SearchResult("24", docEntry, docNum, description, modify));
                }
            }
            finally
            {
                r.Close();
            }

            return searchResults;
        }

        /// <summary>
        /// Same steps as the incoming payment search, on OVPM and stamped with code 46.
        /// </summary>
        IEnumerable<SearchResult> AddOutgoingPayments(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            #region Sql

            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // As with ORCT, the date range is checked on TaxDate while DocDate is the value shown.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) SET @keyword = '%'+N'{0}'+'%' SELECT DISTINCT TOP {1} OVPM.CardName, OVPM.DocDate, OVPM.DocEntry, OVPM.DocNum FROM OVPM LEFT JOIN OCPR ON OVPM.CntctCode = OCPR.CntctCode LEFT JOIN OPRJ ON OVPM.PrjCode = OPRJ.PrjCode WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            sql = AddDateCondition("OVPM.TaxDate", sql);

            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition("OVPM");
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += "AND OVPM.Canceled != 'Y' ";
            #endregion

            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string docEntry = row.GetValueAsString("DocEntry");
                    DateTime docDate = row.GetValueAsDateTime("DocDate");
                    string docNum = row.GetValueAsString("DocNum");
                    string description = row.GetValueAsString("CardName");

                    searchResults.Add(new SearchResult("46", docEntry, docNum, description, docDate));
                }
            }
            finally
            {
                r.Close();
            }

            return searchResults;
        }

        #endregion

        #region Production order

        /// <summary>
        /// Searches OWOR and stamps results with code 202, using DocEntry as the key and DocNum as
        /// the number.
        /// </summary>
        IEnumerable<SearchResult> AddProductionOrders(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            #region Sql

            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // OITM is joined so ItemName can appear beside ItemCode in the description, and so
            // item fields can be used as filters.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) SET @keyword = '%'+N'{0}'+'%'  SELECT DISTINCT TOP {1} OWOR.DocEntry, OWOR.DocNum, OWOR.ItemCode, OWOR.PostDate, OITM.ItemName FROM OWOR LEFT JOIN OITM ON OWOR.ItemCode = OITM.ItemCode WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            sql = AddDateCondition("OWOR.PostDate", sql);

            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition("OWOR");
            // When closed data is excluded, only statuses P and R pass; any other value, including
            // NULL, is dropped.
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += "AND (OWOR.Status = 'P' OR OWOR.Status = 'R') ";

            #endregion

            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string code = row.GetValueAsString("DocEntry");
                    string docNum = row.GetValueAsString("DocNum");
                    // ItemCode and ItemName joined by ' - '. If the item is missing from OITM, the
                    // name part is whatever GetValueAsString returns for a null column.
                    string description = row.GetValueAsString("ItemCode") + " - " + row.GetValueAsString("ItemName");
                    DateTime postDate = row.GetValueAsDateTime("PostDate");

                    searchResults.Add(new SearchResult("202", code, docNum, description, postDate));
                }
            }
            finally
            {
                r.Close();
            }

            return searchResults;
        }
        #endregion

        #region Service calls

        /// <summary>
        /// Searches OSCL and stamps results with code 191; callID serves as both key and number.
        /// </summary>
        IEnumerable<SearchResult> AddServiceCalls(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            #region Sql

            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // The OCRD join lets partner fields filter calls, and OCPR does the same for contact
            // fields; only OSCL columns are returned.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) SET @keyword = '%'+N'{0}'+'%' SELECT DISTINCT TOP {1} OSCL.custmrName, OSCL.subject, OSCL.callID, OSCL.createDate FROM OSCL LEFT JOIN OCPR ON OSCL.contctCode = OCPR.CntctCode LEFT JOIN OCRD ON OSCL.customer = OCRD.CardCode WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            sql = AddDateCondition("OSCL.createDate", sql);

            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition("OSCL");
            // The status is compared with the string literal '-1'. Every other status, but not
            // NULL, passes when closed data is excluded.
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += "AND OSCL.status != '-1' ";
            #endregion

            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string callId = row.GetValueAsString("callID");
                    // Subject first, then the customer name, e.g. S - C.
                    string description = row.GetValueAsString("subject") + " - " + row.GetValueAsString("custmrName");
                    DateTime createdDate = row.GetValueAsDateTime("createDate");

                    searchResults.Add(new SearchResult("191", callId, callId, description, createdDate));
                }
            }
            finally
            {
                r.Close();
            }

            return searchResults;
        }

        #endregion

        #region Employees

        /// <summary>
        /// Searches OHEM alone. This method appends no UserCondition, so CurrentUserDataOnly does
        /// not narrow employee results.
        /// </summary>
        IEnumerable<SearchResult> AddEmployees(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();
            #region Sql

            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // Columns are unqualified because only OHEM is queried, so every filter Field must
            // also resolve against OHEM.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) SET @keyword = '%'+N'{0}'+'%' SELECT DISTINCT TOP {1} empID, firstName, middleName, lastName, startDate FROM OHEM WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            // Employees are ranged by startDate, the same value shown as the result date.
            sql = AddDateCondition("startDate", sql);

            if (!searchObject.IncludeClosedAndFrozenData)
                sql += "AND termDate IS NULL ";
            #endregion

            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string cardCode = row.GetValueAsString("empID");
                    string middleName = row.GetValueAsString("middleName");
                    // Adds a trailing space only when a middle name exists: Ann, empty, Lee gives
                    // Ann Lee, and Ann, B, Lee gives Ann B Lee.
                    middleName = middleName != string.Empty ? middleName + " " : string.Empty;
                    string description = row.GetValueAsString("firstName") + " " + middleName + row.GetValueAsString("lastName");
                    DateTime createdDate = row.GetValueAsDateTime("startDate");

                    searchResults.Add(new SearchResult("171", cardCode, cardCode, description, createdDate));
                }
            }
            finally
            {
                r.Close();
            }

            return searchResults;
        }
        #endregion

        #region Items

        /// <summary>
        /// Searches OITM and stamps results with code 4; ItemCode serves as both key and number.
        /// </summary>
        IEnumerable<SearchResult> AddItems(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            #region Sql

            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // @today is declared and set here because FrozenAndValidCondition refers to it. Only
            // this batch and the business partner batch declare it, so that condition can't be
            // appended to the other queries as they stand.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) DECLARE @today AS VARCHAR(100) SET @keyword = '%'+N'{0}'+'%' SET @today = GETDATE() SELECT DISTINCT TOP {1} ItemCode, ItemName, CreateDate FROM OITM WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            sql = AddDateCondition("CreateDate", sql);

            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition("OITM");
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += FrozenAndValidCondition("OITM");
            #endregion

            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string cardCode = row.GetValueAsString("ItemCode");
                    string description = row.GetValueAsString("ItemName");
                    DateTime createdDate = row.GetValueAsDateTime("CreateDate");

                    searchResults.Add(new SearchResult("4", cardCode, cardCode, description, createdDate));
                }
            }
            finally
            {
                r.Close();
            }
            return searchResults;
        }
        #endregion

        #region Business partners
        /// <summary>
        /// Searches OCRD and stamps results with code 2; CardCode serves as both key and number.
        /// </summary>
        IEnumerable<SearchResult> AddBusinessPartners(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            #region Sql

            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // OCPR and CRD1 can hold several rows per partner, so the LEFT JOINs can repeat a
            // partner, and DISTINCT folds the repeats. Like the item query, this batch declares
            // @today for FrozenAndValidCondition.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) DECLARE @today AS VARCHAR(100) SET @keyword = '%'+N'{0}'+'%' SET @today = GETDATE() SELECT DISTINCT TOP {1} OCRD.CardCode, OCRD.CardName, OCRD.CreateDate FROM OCRD LEFT JOIN OCPR ON OCRD.CardCode = OCPR.CardCode LEFT JOIN CRD1 ON OCRD.CardCode = CRD1.CardCode LEFT JOIN OSLP ON OCRD.SlpCode = OSLP.SlpCode WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            sql = AddDateCondition("OCRD.CreateDate", sql);

            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition("OCRD");
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += FrozenAndValidCondition("OCRD");
            #endregion

            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string cardCode = row.GetValueAsString("CardCode");
                    string description = row.GetValueAsString("CardName");
                    DateTime createdDate = row.GetValueAsDateTime("CreateDate");

                    searchResults.Add(new SearchResult("2", cardCode, cardCode, description, createdDate));
                }
            }
            finally
            {
                r.Close();
            }

            return searchResults;
        }
        #endregion

        #region Activities

        /// <summary>
        /// Searches OCLG and stamps results with code 33; ClgCode serves as both key and number.
        /// </summary>
        IEnumerable<SearchResult> AddActivities(SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            #region Sql

            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // OCRD is joined so the partner name can be shown and filtered; OCPR only serves
            // filter fields.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) SET @keyword = '%'+N'{0}'+'%' SELECT DISTINCT TOP {1} OCRD.CardName, OCLG.ClgCode, OCLG.Details, OCLG.CntctDate FROM OCLG LEFT JOIN OCRD ON OCLG.CardCode = OCRD.CardCode LEFT JOIN OCPR ON OCLG.CntctCode = OCPR.CntctCode WHERE ({2}) ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, matchConditionsOr);

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            sql = AddDateCondition("OCLG.CntctDate", sql);

            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition("OCLG");
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += "AND OCLG.Closed != 'Y' ";
            #endregion

            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string clgCode = row.GetValueAsString("ClgCode");
                    // The partner name comes first, then the activity details, e.g. P - D.
                    string description = row.GetValueAsString("CardName") + " - " + row.GetValueAsString("Details");
                    DateTime cntctDate = row.GetValueAsDateTime("CntctDate");

                    searchResults.Add(new SearchResult("33", clgCode, clgCode, description, cntctDate));
                }
            }
            finally
            {
                r.Close();
            }

            return searchResults;
        }
        #endregion
        #region Sales och purchase documents

        /// <summary>
        /// Serves every document code from Search. For the stem INV it reads OINV, and with
        /// IncludeLines also INV1 and INV10, all linked on DocEntry. The result carries the
        /// caller's ObjectType, so one method can serve many codes.
        /// </summary>
        IEnumerable<SearchResult> AddSalesPurchaseDocument(string table, SearchObjects searchObject)
        {
            List<SearchResult> searchResults = new List<SearchResult>();

            string oTable = "O" + table;
            string nTable = table + "1";
            string atTable = table + "10";

            #region Sql
            string matchConditionsOr = GetMatchCondition(searchObject.ConditionalFilter, MatchOperator.Or);
            string strictMatchConditionsAnd = GetMatchCondition(searchObject.StrictFilter, MatchOperator.And);
            string advancedConditions = GetAdvancedMatchCondition(searchObject.AdvancedFilter, MatchOperator.And);

            // The statement stops before WHERE so that the optional line joins can be inserted
            // between FROM and WHERE.
            string sql = string.Format(@"DECLARE @keyword AS NVARCHAR(100) SET @keyword = '%'+N'{0}'+'%' SELECT DISTINCT TOP {1} {2}.DocNum, {2}.CardName, {2}.DocEntry, {2}.DocDate, {2}.Comments, {2}.NumAtCard FROM  {2} LEFT JOIN OCPR ON {2}.CntctCode = OCPR.CntctCode LEFT JOIN OPRJ ON {2}.Project = OPRJ.PrjCode LEFT JOIN OSLP ON {2}.SlpCode = OSLP.SlpCode LEFT JOIN OHEM ON {2}.OwnerCode = OHEM.empID ", EscapeSqlString(_searchOptions.SearchTerm), _searchOptions.SearchResultLimit, oTable);

            // The line table's project join is aliased OPRJ_LINE so that it does not clash with
            // the header's OPRJ join. Filter fields that name line tables resolve only when
            // IncludeLines is set. The extra rows per document are folded back to one by DISTINCT.
            if (searchObject.IncludeLines)
                sql += "LEFT JOIN " + nTable + " ON " + oTable + ".DocEntry = " + nTable + ".DocEntry LEFT JOIN OOCR ON " + nTable + ".OcrCode = OOCR.OcrCode LEFT JOIN OPRJ AS OPRJ_LINE ON " + nTable + ".Project = OPRJ_LINE.PrjCode LEFT JOIN " + atTable + " ON " + oTable + ".DocEntry = " + atTable + ".DocEntry ";

            // Must come after the optional joins. Moving it before them would place JOIN text
            // after the WHERE clause.
            sql += "WHERE (" + matchConditionsOr + ") ";

            sql = AddStrictAndAdvancedMatchCondition(strictMatchConditionsAnd, advancedConditions, sql);
            // Like the payments, documents are ranged on TaxDate but show DocDate.
            sql = AddDateCondition(oTable + ".TaxDate", sql);

            if (searchObject.CurrentUserDataOnly)
                sql += UserCondition(oTable);
            // Excluding closed data drops DocStatus 'C' and, under SQL comparison rules, also rows
            // whose DocStatus is NULL.
            if (!searchObject.IncludeClosedAndFrozenData)
                sql += "AND " + oTable + ".DocStatus != 'C' ";

            #endregion
            IDataLayerReader r = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                foreach (IDataLayerReaderRow row in r.Rows)
                {
                    string docEntry = row.GetValueAsString("DocEntry");
                    string docNum = row.GetValueAsString("DocNum");
                    string numAtCard = row.GetValueAsString("NumAtCard");

                    string comments = row.GetValueAsString("Comments");
                    string description = row.GetValueAsString("CardName");
                    // The description is built up in parts: CardName A, NumAtCard R and Comments N
                    // give A - R (N). Empty parts are left out with their separators, so a
                    // document with neither gives just A.
                    if (!string.IsNullOrEmpty(numAtCard))
                        description += " - " + numAtCard;
                    if (!string.IsNullOrEmpty(comments))
                        description += " (" + comments + ")";

                    DateTime modify = row.GetValueAsDateTime("DocDate");

                    searchResults.Add(new SearchResult(searchObject.ObjectType, docEntry, docNum, description, modify));
                }
            }
            finally
            {
                r.Close();
            }
            return searchResults;
        }
        #endregion

        /// <summary>
        /// DateTime.MinValue marks an unset bound. With both bounds set, BETWEEN includes both
        /// ends; with one bound, a single comparison is added; with neither, sql comes back
        /// unchanged. Dates are written as yyyyMMdd with the invariant culture, so the text is the
        /// same whatever the current culture is.
        /// </summary>
        string AddDateCondition(string dateField, string sql)
        {
            if (_searchOptions.FromDate != DateTime.MinValue && _searchOptions.ToDate != DateTime.MinValue) sql += string.Format(" AND ({0} BETWEEN '{1}' AND '{2}')", dateField, _searchOptions.FromDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture), _searchOptions.ToDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
            else if (_searchOptions.FromDate != DateTime.MinValue) sql += string.Format(" AND ({0} >= '{1}')", dateField, _searchOptions.FromDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
            else if (_searchOptions.ToDate != DateTime.MinValue) sql += string.Format(" AND ({0} <= '{1}')", dateField, _searchOptions.ToDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));

            return sql;
        }

        /// <summary>
        /// A null or empty condition adds nothing, so no empty AND () is emitted. Each non-empty
        /// condition is wrapped in parentheses, which keeps any ORs inside it from loosening the
        /// outer AND.
        /// </summary>
        static string AddStrictAndAdvancedMatchCondition(string strictMatchCondition, string advancedConditions, string sql)
        {
            if (!string.IsNullOrEmpty(strictMatchCondition))
                sql += string.Format(" AND ({0})", strictMatchCondition);
            if (!string.IsNullOrEmpty(advancedConditions))
                sql += string.Format(" AND ({0})", advancedConditions);
            return sql;
        }

        /// <summary>
        /// Joins the given strings as they are with the operator: A = 1 and B = 2 with And give A =
        /// 1 AND B = 2. Nothing here quotes or escapes them, so each entry must already be complete
        /// SQL condition text. A null or empty list gives an empty string, and an operator other
        /// than And or Or throws.
        /// </summary>
        static string GetAdvancedMatchCondition(IList<string> objectFilters, MatchOperator matchOperator)
        {
            if (objectFilters == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            string operatorToString;

            switch (matchOperator)
            {
                case MatchOperator.And:
                    operatorToString = " AND ";
                    break;
                case MatchOperator.Or:
                    operatorToString = " OR ";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("matchOperator");
            }

            for (int i = 0; i < objectFilters.Count; i++)
            {
                if (i > 0)
                    sb.Append(operatorToString);

                string match = objectFilters[i];
                sb.Append(match);
            }

            return sb.ToString();
        }

        static string GetMatchCondition(IList<SearchObjectFilter> objectFilters, MatchOperator matchOperator)
        {
            if (objectFilters == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            string operatorToString;

            switch (matchOperator)
            {
                case MatchOperator.And:
                    operatorToString = " AND ";
                    break;
                case MatchOperator.Or:
                    operatorToString = " OR ";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("matchOperator");
            }

            for (int i = 0; i < objectFilters.Count; i++)
            {
                if (i > 0)
                    sb.Append(operatorToString);

                SearchObjectFilter objectFilter = objectFilters[i];
                // Field is appended as it stands, so it must name a column reachable in the query
                // that uses it, qualified by a table where several joined tables share the name.
                sb.Append(objectFilter.Field);

                string operationToString;

                switch (objectFilter.SearchOperation)
                {
                    case SearchOperation.Equal:
                        // With no Value of its own, the filter compares against @keyword, which
                        // holds the search term wrapped in percent signs.
                        if (string.IsNullOrEmpty(objectFilter.Value))
                        {
                            operationToString = " = @keyword";
                            break;
                        }
                        operationToString = " = '" + EscapeSqlString(objectFilter.Value) + "'";
                        break;
                    case SearchOperation.Like:
                        if (string.IsNullOrEmpty(objectFilter.Value))
                        {
                            operationToString = " LIKE @keyword";
                            break;
                        }
                        // The N prefix makes the literal Unicode; Value ab gives LIKE
                        // '%'+N'ab'+'%', a substring match.
                        operationToString = " LIKE '%'+N'" + EscapeSqlString(objectFilter.Value) + "'+'%'";
                        break;
                    default:
                        // A SearchOperation other than Equal or Like throws here, which fails the
                        // whole Search.
                        throw new ArgumentOutOfRangeException();
                }

                sb.Append(operationToString);
            }

            return sb.ToString();
        }

        static string EscapeSqlString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Restricts rows to those whose UserSign equals the current user's InternalKey, written as
        /// a quoted literal.
        /// </summary>
        static string UserCondition(string tablePrefix)
        {
            return "AND (" + tablePrefix + ".UserSign = '" + UserInformation.CurrentUser.InternalKey + "') ";
        }

        /// <summary>
        /// counter++ sits inside the event arguments, so the counter advances only while a handler
        /// is attached. The message shows the value before the increment: counter 2 of 5 gives
        /// (2/5) and leaves counter at 3.
        /// </summary>
        void NotifyProgress(ref int counter, int total)
        {
            if (Notify != null)
                Notify(this, new NotifyEventArgs(string.Format("{0} ({1}/{2})", _searchOptions.NotificationDuringSearch, counter++, total), NotificationType.CurrentOperation));
        }

        static string FrozenAndValidCondition(string tablePrefix)
        {
            return string.Format("AND ({0}.FrozenFor = 'N' OR ({0}.FrozenFor = 'Y' AND ((@today NOT BETWEEN {0}.FrozenFrom AND {0}.FrozenTo) OR ({0}.FrozenFrom IS NULL AND {0}.FrozenTo < @today) OR ({0}.FrozenTo IS NULL AND {0}.FrozenFrom > @today)))) AND ({0}.ValidFor = 'N' OR ({0}.ValidFor = 'Y' AND ((@today BETWEEN {0}.ValidFrom AND {0}.ValidTo) OR ({0}.ValidFrom IS NULL AND {0}.ValidTo IS NULL) OR ({0}.ValidFrom IS NULL AND {0}.ValidTo >= @today) OR ({0}.ValidTo IS NULL AND {0}.ValidFrom <= @today)))) ", tablePrefix);
        }
    }
}
