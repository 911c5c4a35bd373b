// Stand-in for the client's DI API (SAPbobsCOM): an item (OITM), added with the members the
// add-on sets.
using System;

namespace SAPbobsCOM
{
    public class Items
    {
        private readonly Company _company;

        internal Items(Company company)
        {
            _company = company;
        }

        public string ItemCode { get; set; } = string.Empty;
        public string ItemName { get; set; } = string.Empty;

        /// <summary>Adds the item; a code and a name are required.</summary>
        public int Add()
        {
            _company.ClearError();
            if (string.IsNullOrWhiteSpace(ItemCode)) return _company.Fail(-10, "Enter an item number");
            if (string.IsNullOrWhiteSpace(ItemName)) return _company.Fail(-10, "Enter an item description");
            if (_company.Scalar("SELECT 1 FROM \"OITM\" WHERE \"ItemCode\" = @p0", ItemCode) != null) return _company.Fail(-10, "Item number '" + ItemCode + "' already exists");
            try
            {
                _company.Exec("INSERT INTO \"OITM\" (\"ItemCode\", \"ItemName\", \"UserSign\", \"CreateDate\") VALUES (@p0, @p1, @p2, @p3)", ItemCode, ItemName, _company.UserSignature, DateTime.Today);
                _company.SetNewObject(ItemCode, "4");
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }
    }
}
