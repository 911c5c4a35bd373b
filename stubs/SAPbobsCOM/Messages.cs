// Stand-in for the client's DI API (SAPbobsCOM): an internal message (Messages): Add writes the
// message (OALR) with its linked data column (ALR2) and an inbox row (OAIB) for each recipient
// user sent internally.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    /// <summary>
    /// Recipients keeps its user lines in a Lines collection, and Messages.Add reads only the lines
    /// that have a user code. Every such user must exist, but only those marked SendInternal get an
    /// inbox row, and a user listed twice gets it once. Data columns are stored in the order they
    /// were added, with that position as their Location.
    /// </summary>
    public class Recipients
    {
        internal class Line
        {
            internal string UserCode = string.Empty, NameTo = string.Empty;
            internal BoYesNoEnum SendInternal = BoYesNoEnum.tNO;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.UserCode));

        public string UserCode { get => Lines.Current.UserCode; set => Lines.Current.UserCode = value ?? string.Empty; }
        public string NameTo { get => Lines.Current.NameTo; set => Lines.Current.NameTo = value ?? string.Empty; }
        public BoYesNoEnum SendInternal { get => Lines.Current.SendInternal; set => Lines.Current.SendInternal = value; }
        public int Count => Lines.Count;
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
        public void Add() => Lines.Add();
    }

    public class Messages
    {
        private readonly Company _company;
        private readonly List<object[]> _columns = new List<object[]>();

        internal Messages(Company company)
        {
            _company = company;
        }

        public string Subject { get; set; } = string.Empty;
        public string MessageText { get; set; } = string.Empty;
        public BoMsgPriorities Priority { get; set; } = BoMsgPriorities.pr_Normal;
        /// <summary>The attachment (OATC.AbsEntry) of the message; 0: none.</summary>
        public int AttachmentEntry { get; set; }
        public Recipients Recipients { get; } = new Recipients();

        /// <summary>Adds a data column whose cell (its text: Link) opens the record of the object type and key.</summary>
        public int AddDataColumn(string ColumnName, string Link, BoObjectTypes ObjectType, string ObjectKey)
        {
            _columns.Add(new object[] { ColumnName, Link, ((int)ObjectType).ToString(), ObjectKey });
            return 0;
        }

        /// <summary>Sends the message; its code is the new object key. An unknown recipient user fails.</summary>
        public int Add()
        {
            _company.ClearError();
            var recipients = Recipients.Lines.Filled.ToList();
            if (recipients.Count == 0) return _company.Fail(-5002, "A message needs at least one recipient");
            var users = new List<object>();
            foreach (var recipient in recipients)
            {
                var user = _company.Scalar("SELECT \"USERID\" FROM \"OUSR\" WHERE \"USER_CODE\" = @p0", recipient.UserCode);
                if (user == null) return _company.Fail(-5002, "User '" + recipient.UserCode + "' not found");
                if (recipient.SendInternal == BoYesNoEnum.tYES) users.Add(user);
            }
            try
            {
                var code = _company.NextNumber("OALR", "Code");
                _company.Exec("INSERT INTO \"OALR\" (\"Code\", \"Priority\", \"Subject\", \"UserText\", \"AtcEntry\", \"UserSign\", \"CreateDate\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, CURRENT_DATE)",
                    code, ((int)Priority).ToString(), Subject, MessageText, AttachmentEntry == 0 ? (object)null : AttachmentEntry, _company.UserSignature);
                for (var n = 0; n < _columns.Count; n++)
                    _company.Exec("INSERT INTO \"ALR2\" (\"Code\", \"Location\", \"ColName\", \"Value\", \"ObjType\", \"KeyStr\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                        new object[] { code, n }.Concat(_columns[n]).ToArray());
                foreach (var user in users.Distinct())
                    _company.Exec("INSERT INTO \"OAIB\" (\"AlertCode\", \"UserSign\", \"RecDate\") VALUES (@p0, @p1, CURRENT_DATE)", code, user);
                _company.SetNewObject(code.ToString(), "81");
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }
    }
}
