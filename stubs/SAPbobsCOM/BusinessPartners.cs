// Stand-in for the client's DI API (SAPbobsCOM): a business partner (OCRD) with its addresses
// (CRD1), read by GetByKey with the members the add-on reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public interface IBusinessPartners
    {
        string CardCode { get; }
    }

    public class BPAddresses
    {
        internal class Line
        {
            internal string AddressName = string.Empty;
            internal string StreetNo = string.Empty;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.AddressName));

        public string AddressName => Lines.Current.AddressName;
        public string StreetNo => Lines.Current.StreetNo;
        public int Count => Lines.Count;
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
    }

    public class BusinessPartners : IBusinessPartners
    {
        private readonly Company _company;
        private Dictionary<string, object> _row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal BusinessPartners(Company company)
        {
            _company = company;
        }

        public string CardCode => Text("CardCode");
        public string CardName => Text("CardName");
        public string Address => Text("Address");
        public string Block => Text("Block");
        public string ZipCode => Text("ZipCode");
        public string City => Text("City");
        public string County => Text("County");
        public string Country => Text("Country");
        public string BillToState => Text("State1");
        public string BillToBuildingFloorRoom => Text("Building");
        public string BilltoDefault => Text("BillToDef");
        public string HouseBank => Text("HouseBank");
        public string HouseBankAccount => Text("HousBnkAct");
        public string HouseBankBranch => Text("HousBnkBrn");
        public BPAddresses Addresses { get; } = new BPAddresses();

        /// <summary>Loads a partner by its card code; false when there is none.</summary>
        public bool GetByKey(string cardCode)
        {
            var row = _company.Rows("SELECT * FROM \"OCRD\" WHERE \"CardCode\" = @p0", cardCode).FirstOrDefault();
            if (row == null) return false;
            _row = row;
            Addresses.Lines.Load(_company.Rows("SELECT \"Address\", \"StreetNo\" FROM \"CRD1\" WHERE \"CardCode\" = @p0 AND \"AdresType\" = 'B' ORDER BY \"LineNum\"", cardCode)
                .Select(r => new BPAddresses.Line { AddressName = Convert.ToString(r["Address"]), StreetNo = Convert.ToString(r["StreetNo"]) }));
            return true;
        }

        private string Text(string column)
        {
            object value;
            return _row.TryGetValue(column, out value) ? Convert.ToString(value) : string.Empty;
        }
    }
}
