/*
 * Maps one delivery log row to the fields of its user table through the B1Table and B1Field
 * attributes; the table name is "@" followed by Tables.DeliveryLog. The full constructor converts
 * the time and the action type into the integers those fields hold.
 */
using System;
using SBO;
using SBO.Businesslogic;

namespace B1Print.Model
{
    /// <summary>
    /// One row of the delivery log (@BOY_85_DEL_LOG): an action done for a record, when, by which
    /// user, for which business partner, with its notes.
    /// </summary>
    [B1Table("@" + Tables.DeliveryLog)]
    public class DeliveryLogEntry : IB1Object
    {
        /// <summary>
        /// Leaves every property at its default: null strings, zero numbers and DateTime.MinValue.
        /// </summary>
        public DeliveryLogEntry()
        {
        }

        public DeliveryLogEntry(string code, string name, DateTime docDate, B1Time docTime, int username, ReportActionType reportActionType, string id, string entry, string docNum, string notes, string cardCode)
        {
            Code = code;
            Name = name;
            DocDate = docDate;
            // Stored as hour*100+minute, e.g. 14:05 gives 1405; seconds are dropped and a null
            // time gives 0.
            DocTime = docTime == null ? 0 : docTime.Hour * 100 + docTime.Minute;
            Username = username;
            // Stored as the enum's numeric value.
            ReportActionType = (int)reportActionType;
            Id = id;
            Entry = entry;
            DocNum = docNum;
            Notes = notes;
            CardCode = cardCode;
        }

        [B1Field("Code")]
        public string Code { get; set; }
        [B1Field("Name")]
        public string Name { get; set; }
        [B1Field("U_BOY_DATE")]
        public DateTime DocDate { get; set; }
        /// <summary>
        /// Time as HHMM without a leading zero, e.g. 9:30 is 930.
        /// </summary>
        [B1Field("U_BOY_TIME")]
        public int DocTime { get; set; }
        [B1Field("U_BOY_USER")]
        public int Username { get; set; }
        [B1Field("U_BOY_ACTION")]
        public int ReportActionType { get; set; }
        /// <summary>
        /// The object type of the record.
        /// </summary>
        [B1Field("U_BOY_OBJTYPE")]
        public string Id { get; set; }
        [B1Field("U_BOY_ENTRY")]
        public string Entry { get; set; }
        [B1Field("U_BOY_DOCNUM")]
        public string DocNum { get; set; }
        [B1Field("U_BOY_NOTES")]
        public string Notes { get; set; }
        [B1Field("U_BOY_CARDCODE")]
        public string CardCode { get; set; }
    }
}
