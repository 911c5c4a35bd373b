// Stand-in for the client's DI API (SAPbobsCOM): a marketing document (sales order, ORDR) read
// by its DocEntry and updated in its header.
using System;
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public class Documents
    {
        private static readonly Dictionary<BoObjectTypes, string> Tables = new Dictionary<BoObjectTypes, string>
        {
            { BoObjectTypes.oOrders, "ORDR" }
        };

        private readonly Company _company;
        private readonly string _table;
        private int? _docEntry;

        internal Documents(Company company, BoObjectTypes type)
        {
            _company = company;
            _table = Tables[type];
        }

        public int DocEntry => _docEntry ?? 0;
        public string CardCode { get; private set; } = string.Empty;

        /// <summary>The payment terms group (OCTG.GroupNum) of the document.</summary>
        public int PaymentGroupCode { get; set; } = -1;

        public bool GetByKey(int docEntry)
        {
            var rows = _company.Rows("SELECT \"CardCode\", \"GroupNum\" FROM \"" + _table + "\" WHERE \"DocEntry\" = @p0", docEntry);
            if (rows.Count == 0) return false;
            _docEntry = docEntry;
            CardCode = Convert.ToString(rows[0]["CardCode"]) ?? string.Empty;
            PaymentGroupCode = rows[0]["GroupNum"] == null ? -1 : Convert.ToInt32(rows[0]["GroupNum"]);
            return true;
        }

        /// <summary>Saves the header of the loaded document; closed documents and unknown payment terms are refused.</summary>
        public int Update()
        {
            _company.ClearError();
            if (_docEntry == null) return _company.Fail(-2028, "No document loaded");
            if (Convert.ToString(_company.Scalar("SELECT \"DocStatus\" FROM \"" + _table + "\" WHERE \"DocEntry\" = @p0", _docEntry)) != "O")
                return _company.Fail(-5002, "A closed document cannot be changed");
            if (PaymentGroupCode != -1 && _company.Scalar("SELECT 1 FROM \"OCTG\" WHERE \"GroupNum\" = @p0", PaymentGroupCode) == null)
                return _company.Fail(-5002, "Payment terms " + PaymentGroupCode + " not found");
            try
            {
                _company.Exec("UPDATE \"" + _table + "\" SET \"GroupNum\" = @p0, \"UpdateDate\" = CURRENT_DATE WHERE \"DocEntry\" = @p1", PaymentGroupCode, _docEntry);
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }
    }
}
