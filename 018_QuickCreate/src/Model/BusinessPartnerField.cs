using System;

namespace QuickCreate.Model
{
    /// <summary>
    /// A field of the quick-create partner form (a row of @BOY_23_QCCBF): either one of the form's
    /// own items (ItemUid) or a user-defined field of OCRD (Udf), shown at Position (999 = hidden).
    /// </summary>
    public class BusinessPartnerField : IComparable<BusinessPartnerField>
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string ItemUid { get; set; }
        public string Udf { get; set; }
        public int Position { get; set; }

        /// <summary>Orders the fields by position, then by code.</summary>
        public int CompareTo(BusinessPartnerField other)
        {
            var result = Position.CompareTo(other.Position);
            return result != 0 ? result : string.CompareOrdinal(Code, other.Code);
        }
    }
}
