/*
 * Links a merge tag on a list to a field in one of the four source tables named by TableType. All
 * four fields are public and can be changed after construction.
 */
using System;

namespace B1MailChimp.Model
{
    public class MergeTagMap
    {
        public String List;
        public String MergeTag;
        public TableType Table;
        public String Field;

        public MergeTagMap(string list, string mergeTag, TableType table, string field)
        {
            this.List = list;
            this.MergeTag = mergeTag;
            this.Table = table;
            this.Field = field;
        }

        public enum TableType
        {
            BusinessPartner = 1,
            ContactPerson = 2,
            AddressBillTo = 3,
            AddressShipTo = 4
        }
    }
}
