// Stand-in for the client's DI API (SAPbobsCOM): a business partner (OCRD) with its addresses
// (CRD1) and contact persons (OCPR): read by GetByKey, written by Add with the members the
// add-on sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public partial interface IBusinessPartners
    {
        string CardCode { get; }
    }

    public class BPAddresses
    {
        internal class Line
        {
            internal string AddressName = string.Empty;
            internal string StreetNo = string.Empty;
            internal string Street = string.Empty, City = string.Empty, ZipCode = string.Empty, Country = string.Empty, State = string.Empty;
            internal BoAddressType AddressType = BoAddressType.bo_ShipTo;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.AddressName));

        public string AddressName { get => Lines.Current.AddressName; set => Lines.Current.AddressName = value ?? string.Empty; }
        /// <summary>
        /// StreetNo is read-only in this stub, whereas the DI API's BPAddresses also lets it be
        /// set. Add below never writes it.
        /// </summary>
        public string StreetNo => Lines.Current.StreetNo;
        public string Street { get => Lines.Current.Street; set => Lines.Current.Street = value; }
        public string City { get => Lines.Current.City; set => Lines.Current.City = value; }
        public string ZipCode { get => Lines.Current.ZipCode; set => Lines.Current.ZipCode = value; }
        public string Country { get => Lines.Current.Country; set => Lines.Current.Country = value; }
        public string State { get => Lines.Current.State; set => Lines.Current.State = value; }
        public BoAddressType AddressType { get => Lines.Current.AddressType; set => Lines.Current.AddressType = value; }
        public int Count => Lines.Count;
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
        public void Add() => Lines.Add();
    }

    /// <summary>
    /// This stub has no Count or SetCurrentLine, unlike the DI API's ContactEmployees. Lines can
    /// only be appended, never walked back.
    /// </summary>
    public class ContactEmployees
    {
        internal class Line
        {
            internal string Name = string.Empty, Phone1, Phone2, MobilePhone, Fax, E_Mail, Title, Position;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.Name));

        public string Name { get => Lines.Current.Name; set => Lines.Current.Name = value ?? string.Empty; }
        public string Phone1 { get => Lines.Current.Phone1; set => Lines.Current.Phone1 = value; }
        public string Phone2 { get => Lines.Current.Phone2; set => Lines.Current.Phone2 = value; }
        public string MobilePhone { get => Lines.Current.MobilePhone; set => Lines.Current.MobilePhone = value; }
        public string Fax { get => Lines.Current.Fax; set => Lines.Current.Fax = value; }
        public string E_Mail { get => Lines.Current.E_Mail; set => Lines.Current.E_Mail = value; }
        public string Title { get => Lines.Current.Title; set => Lines.Current.Title = value; }
        public string Position { get => Lines.Current.Position; set => Lines.Current.Position = value; }
        public void Add() => Lines.Add();
    }

    public partial class BusinessPartners : IBusinessPartners
    {
        private static readonly Dictionary<BoCardTypes, string> CardTypes = new Dictionary<BoCardTypes, string> { { BoCardTypes.cCustomer, "C" }, { BoCardTypes.cSupplier, "S" }, { BoCardTypes.cLid, "L" } };
        private readonly Company _company;
        private Dictionary<string, object> _row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal BusinessPartners(Company company)
        {
            _company = company;
            var columns = company.Columns("OCRD").Where(c => c.Item1.StartsWith("U_", StringComparison.OrdinalIgnoreCase)).ToList();
            UserFields = new UserFields(new Fields(columns.Select(c => new Field(c.Item1, c.Item2,
                () => Field.FromDb(_row.TryGetValue(c.Item1, out var v) ? v : null, c.Item2), v => _row[c.Item1] = v)).ToList()));
        }

        public string CardCode { get => Text("CardCode"); set => _row["CardCode"] = value; }
        public string CardName { get => Text("CardName"); set => _row["CardName"] = value; }
        public BoCardTypes CardType { get => CardTypes.First(t => t.Value == (Text("CardType") == string.Empty ? "C" : Text("CardType"))).Key; set => _row["CardType"] = CardTypes[value]; }
        public int Series { get => Number("Series"); set => _row["Series"] = value; }
        public int GroupCode { get => Number("GroupCode"); set => _row["GroupCode"] = value; }
        public string EffectiveDiscount { get => Text("DscntRel"); set => _row["DscntRel"] = value; }
        public string Phone1 { get => Text("Phone1"); set => _row["Phone1"] = value; }
        public string Phone2 { get => Text("Phone2"); set => _row["Phone2"] = value; }
        public string Cellular { get => Text("Cellular"); set => _row["Cellular"] = value; }
        public string Fax { get => Text("Fax"); set => _row["Fax"] = value; }
        public string EmailAddress { get => Text("E_Mail"); set => _row["E_Mail"] = value; }
        public string Website { get => Text("IntrntSite"); set => _row["IntrntSite"] = value; }
        public int SalesPersonCode { get => Number("SlpCode"); set => _row["SlpCode"] = value; }
        public int LanguageCode { get => Number("LangCode"); set => _row["LangCode"] = value; }
        public int PayTermsGrpCode { get => Number("GroupNum"); set => _row["GroupNum"] = value; }
        public string FederalTaxID { get => Text("LicTradNum"); set => _row["LicTradNum"] = value; }
        public string Currency { get => Text("Currency"); set => _row["Currency"] = value; }
        public int ShippingType { get => Number("ShipType"); set => _row["ShipType"] = value; }
        public string ProjectCode { get => Text("ProjectCod"); set => _row["ProjectCod"] = value; }
        public double IntrestRatePercent { get => Decimal("IntrstRate"); set => _row["IntrstRate"] = value; }
        public double DiscountPercent { get => Decimal("Discount"); set => _row["Discount"] = value; }
        public double CreditLimit { get => Decimal("CreditLine"); set => _row["CreditLine"] = value; }
        public double MaxCommitment { get => Decimal("DebtLine"); set => _row["DebtLine"] = value; }
        public string HouseBankCountry { get => Text("HousBnkCry"); set => _row["HousBnkCry"] = value; }
        public BoVatStatus VatLiable { get => Text("VatStatus") == "N" ? BoVatStatus.vExempted : BoVatStatus.vLiable; set => _row["VatStatus"] = value == BoVatStatus.vLiable ? "Y" : "N"; }
        public string VatGroup { get => Text("VatGroup"); set => _row["VatGroup"] = value; }
        public int PriceListNum { get => Number("ListNum"); set => _row["ListNum"] = value; }
        public string Address => Text("Address");
        public string Block => Text("Block");
        public string ZipCode => Text("ZipCode");
        public string City => Text("City");
        public string County => Text("County");
        public string Country => Text("Country");
        public string BillToState => Text("State1");
        public string BillToBuildingFloorRoom => Text("Building");
        public string BilltoDefault => Text("BillToDef");
        public string HouseBank { get => Text("HouseBank"); set => _row["HouseBank"] = value; }
        public string HouseBankAccount { get => Text("HousBnkAct"); set => _row["HousBnkAct"] = value; }
        public string HouseBankBranch => Text("HousBnkBrn");
        public BPAddresses Addresses { get; } = new BPAddresses();
        public ContactEmployees ContactEmployees { get; } = new ContactEmployees();
        public UserFields UserFields { get; }

        /// <summary>Loads a partner by its card code; false when there is none.</summary>
        public bool GetByKey(string cardCode)
        {
            var row = _company.Rows("SELECT * FROM \"OCRD\" WHERE \"CardCode\" = @p0", cardCode).FirstOrDefault();
            if (row == null) return false;
            _row = row;
            // Only bill-to addresses (AdresType 'B') are loaded, and only their name and street
            // number. The DI API loads every address of the partner with all of its fields.
            Addresses.Lines.Load(_company.Rows("SELECT \"Address\", \"StreetNo\" FROM \"CRD1\" WHERE \"CardCode\" = @p0 AND \"AdresType\" = 'B' ORDER BY \"LineNum\"", cardCode)
                .Select(r => new BPAddresses.Line { AddressName = Convert.ToString(r["Address"]), StreetNo = Convert.ToString(r["StreetNo"]) }));
            LoadLines(cardCode);
            return true;
        }

        /// <summary>
        /// Adds the partner with its filled addresses and contact persons. The code comes from the
        /// numbering series (NNM1) when none is given; a code that is the series' next number uses it
        /// up; a name is required.
        /// </summary>
        public int Add()
        {
            _company.ClearError();
            if (string.IsNullOrWhiteSpace(CardName)) return _company.Fail(-10, "Enter a business partner name");
            if (Series > 0)
            {
                var series = _company.Rows("SELECT \"BeginStr\", \"NextNumber\" FROM \"NNM1\" WHERE \"Series\" = @p0 AND \"ObjectCode\" = '2'", Series).FirstOrDefault();
                var next = series == null ? null : Convert.ToString(series["BeginStr"]) + Convert.ToString(series["NextNumber"]);
                if (next != null && (string.IsNullOrEmpty(CardCode) || CardCode == next))
                {
                    CardCode = next;
                    _company.Exec("UPDATE \"NNM1\" SET \"NextNumber\" = \"NextNumber\" + 1 WHERE \"Series\" = @p0", Series);
                }
            }
            if (string.IsNullOrEmpty(CardCode)) return _company.Fail(-10, "Enter a business partner code");
            if (_company.Scalar("SELECT 1 FROM \"OCRD\" WHERE \"CardCode\" = @p0", CardCode) != null) return _company.Fail(-10, "Business partner code '" + CardCode + "' already exists");
            var addresses = Addresses.Lines.Filled.ToList();
            var contacts = ContactEmployees.Lines.Filled.ToList();
            var billTo = addresses.FirstOrDefault(a => a.AddressType == BoAddressType.bo_BillTo);
            if (billTo != null)
            {
                _row["BillToDef"] = billTo.AddressName;
                _row["Address"] = billTo.Street;
                _row["ZipCode"] = billTo.ZipCode;
                _row["City"] = billTo.City;
                _row["Country"] = billTo.Country;
            }
            var shipTo = addresses.FirstOrDefault(a => a.AddressType == BoAddressType.bo_ShipTo);
            if (shipTo != null) _row["ShipToDef"] = shipTo.AddressName;
            if (contacts.Count > 0) _row["CntctPrsn"] = contacts[0].Name;
            _row["UserSign"] = _company.UserSignature;
            _row["CreateDate"] = DateTime.Today;
            try
            {
                var cols = _row.Keys.ToList();
                _company.Exec("INSERT INTO \"OCRD\" (" + string.Join(", ", cols.Select(Company.Q)) + ") VALUES (" + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")", cols.Select(c => _row[c]).ToArray());
                for (var i = 0; i < addresses.Count; i++)
                {
                    var a = addresses[i];
                    _company.Exec("INSERT INTO \"CRD1\" (\"CardCode\", \"Address\", \"AdresType\", \"Street\", \"ZipCode\", \"City\", \"Country\", \"State\", \"LineNum\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                        CardCode, a.AddressName, a.AddressType == BoAddressType.bo_BillTo ? "B" : "S", a.Street, a.ZipCode, a.City, a.Country, a.State, i);
                }
                foreach (var c in contacts)
                {
                    _company.Exec("INSERT INTO \"OCPR\" (\"CntctCode\", \"CardCode\", \"Name\", \"Tel1\", \"Tel2\", \"Cellolar\", \"Fax\", \"E_MailL\", \"Title\", \"Position\", \"UserSign\", \"CreateDate\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                        _company.NextNumber("OCPR", "CntctCode"), CardCode, c.Name, c.Phone1, c.Phone2, c.MobilePhone, c.Fax, c.E_Mail, c.Title, c.Position, _company.UserSignature, DateTime.Today);
                }
                _company.SetNewObject(CardCode, "2");
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        private string Text(string column)
        {
            object value;
            return _row.TryGetValue(column, out value) ? Convert.ToString(value) : string.Empty;
        }

        private int Number(string column)
        {
            object value;
            return _row.TryGetValue(column, out value) && value != null ? Convert.ToInt32(value) : 0;
        }

        private double Decimal(string column)
        {
            object value;
            return _row.TryGetValue(column, out value) && value != null ? Convert.ToDouble(value) : 0.0;
        }
    }
}
