/*
 * Reads one report action row by code and turns it into a ReportAction whose settings object
 * matches its type. Multiple and conditional actions load their sub-actions by calling the same
 * private reader again, one level deeper, so the whole tree is built in one call. E-mail settings
 * come from the helper that builds recipients, the draft option and the SMTP configuration. Code
 * lists in the columns all pass through one splitter, so blank entries and spaces around codes
 * never reach a lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1Print.Model;
using SAPbobsCOM;
using SBO;
using SBO.DataAccess;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// Reads the report actions (@BOY_85_REP_ACT). The settings of each type are columns of the
    /// action's row; sub-actions of a multiple or conditional action are codes in U_BOY_SUBACTS
    /// ("A;B", or "KEY=A;KEY=B" for a conditional action). An activity or internal message takes its
    /// subject and text from the e-mail's subject and body columns, the report it attaches from the
    /// export type and file name columns.
    /// </summary>
    public static class ReportActionController
    {
        public static bool Exist(string code)
        {
            // The code goes in as a parameter; only the table name is joined into the text.
            var cmd = new B1RecordsetCommand("SELECT COUNT(*) FROM \"@" + Tables.ReportAction.Uid + "\" WHERE \"Code\" = @Code", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", code);
            return cmd.ExecuteAndGetIntegerValue() > 0;
        }

        /// <summary>
        /// The action with its settings; an unknown code throws.
        /// </summary>
        public static ReportAction GetReportAction(string code)
        {
            // Depth starts at 0 for the action itself.
            return GetReportAction(code, 0);
        }

        private static ReportAction GetReportAction(string code, int depth)
        {
            // Depths 0, 1 and 2 are allowed, so a sub-action may itself have sub-actions once
            // more. An action that lists itself, directly or through another, throws here at depth
            // 3 instead of recursing without end.
            if (depth > 2)
                throw new ApplicationException("Report action " + code + " nests sub-actions too deeply");

            var cmd = new B1RecordsetCommand("SELECT * FROM \"@" + Tables.ReportAction.Uid + "\" WHERE \"Code\" = @Code", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", code);
            B1Recordset rs = cmd.Execute();
            if (rs.EoF)
                throw new ApplicationException("Report action " + code + " does not exist");

            // A type value with no case below still gives an action, but with none of its settings
            // objects filled.
            var type = (ReportActionType)rs.GetValueAsInteger("U_BOY_TYPE");
            var action = new ReportAction(code, rs.GetValueAsString("Name"), type, rs.GetValueAsBoolean("U_BOY_MARKPRT"));
            string subActions = rs.GetValueAsString("U_BOY_SUBACTS");
            switch (type)
            {
                case ReportActionType.ShowReport:
                    action.ReportActionShow = new ReportActionShow((ReportViewerType)rs.GetValueAsInteger("U_BOY_VIEWER"));
                    break;
                case ReportActionType.PrintReport:
                    string copies = rs.GetValueAsString("U_BOY_COPIES");
                    // An empty copies column counts as one copy; any other text is passed on as it
                    // is.
                    action.ReportActionPrint = new ReportActionPrint(rs.GetValueAsString("U_BOY_PRINTER"), copies == string.Empty ? "1" : copies, rs.GetValueAsBoolean("U_BOY_PRTDLG"));
                    break;
                case ReportActionType.SaveReport:
                    action.ReportActionSave = new ReportActionSave(code, (ReportExportType)rs.GetValueAsInteger("U_BOY_EXPTYPE"), rs.GetValueAsString("U_BOY_FILE"), rs.GetValueAsBoolean("U_BOY_OPEN"));
                    break;
                case ReportActionType.EmailReport:
                    action.ReportActionEmail = GetEmail(code, rs);
                    break;
                case ReportActionType.SqlAction:
                    action.ReportActionSql = new ReportActionSql(rs.GetValueAsString("U_BOY_SQL"));
                    break;
                case ReportActionType.MultipleActions:
                    // Sub-actions are loaded in the order of the list, and an unknown code throws
                    // and stops the whole load.
                    action.ReportActionMultiple = new ReportActionMultiple(Split(subActions).Select(x => GetReportAction(x, depth + 1)).ToList());
                    break;
                case ReportActionType.ConditionalAction:
                    var possibleActions = new List<KeyValuePair<string, ReportAction>>();
                    foreach (string entry in Split(subActions))
                    {
                        // Splitting into at most two parts keeps any further "=" in the code:
                        // "K=A=B" gives key "K" and code "A=B". An entry without "=" gives one
                        // part, so "A" serves as both key and code.
                        string[] keyAndCode = entry.Split(new[] { '=' }, 2);
                        possibleActions.Add(new KeyValuePair<string, ReportAction>(keyAndCode[0], GetReportAction(keyAndCode[keyAndCode.Length - 1], depth + 1)));
                    }
                    // The condition's SQL is read from the same column as a SQL action's
                    // statement.
                    action.ReportActionConditionalAction = new ReportActionConditionalAction(rs.GetValueAsString("U_BOY_SQL"), possibleActions);
                    break;
                case ReportActionType.CreateActivity:
                    action.ReportActionCreateActivity = new ReportActionCreateActivity((BoActivities)rs.GetValueAsInteger("U_BOY_ACTIVITY"), rs.GetValueAsInteger("U_BOY_ACTTYPE"),
                        rs.GetValueAsInteger("U_BOY_ASSIGNED"), rs.GetValueAsBoolean("U_BOY_ATTACH"), rs.GetValueAsString("U_BOY_FILE"), (ReportExportType)rs.GetValueAsInteger("U_BOY_EXPTYPE"),
                        rs.GetValueAsBoolean("U_BOY_CLOSED"), (CreateActivityContactPersonType)rs.GetValueAsInteger("U_BOY_CPTYPE"), rs.GetValueAsString("U_BOY_BODY"),
                        rs.GetValueAsBoolean("U_BOY_INACTIVE"), rs.GetValueAsBoolean("U_BOY_LINK"), rs.GetValueAsBoolean("U_BOY_PERSONAL"), rs.GetValueAsString("U_BOY_REMARKS"),
                        rs.GetValueAsBoolean("U_BOY_REMINDER"), rs.GetValueAsDouble("U_BOY_REMQTY"), (BoDurations)rs.GetValueAsInteger("U_BOY_REMTYPE"), rs.GetValueAsString("U_BOY_SUBJECT"),
                        (CreateActivityUserType)rs.GetValueAsInteger("U_BOY_USERTYPE"));
                    break;
                case ReportActionType.InternalMessage:
                    action.ReportActionInternalMessage = new ReportActionInternalMessage(rs.GetValueAsString("U_BOY_USERS"), rs.GetValueAsString("U_BOY_SUBJECT"), rs.GetValueAsString("U_BOY_BODY"),
                        (BoMsgPriorities)rs.GetValueAsInteger("U_BOY_PRIORITY"), rs.GetValueAsBoolean("U_BOY_LINK"), rs.GetValueAsString("U_BOY_LINKTITLE"), rs.GetValueAsString("U_BOY_LINKDESC"),
                        rs.GetValueAsBoolean("U_BOY_ATTACH"), rs.GetValueAsString("U_BOY_FILE"), (ReportExportType)rs.GetValueAsInteger("U_BOY_EXPTYPE"));
                    break;
            }

            return action;
        }

        /// <summary>
        /// The e-mail settings: the To, Cc and Bcc columns are direct addresses (keywords allowed,
        /// several separated by ";"); an empty To sends to the business partner's address.
        /// </summary>
        private static ReportActionEmail GetEmail(string code, B1Recordset rs)
        {
            // Recipients keep the order To, Cc, Bcc, each column in its own order.
            var recipients = new List<ReportActionEmailRecipient>();
            AddRecipients(recipients, RecipientType.To, rs.GetValueAsString("U_BOY_TO"));
            AddRecipients(recipients, RecipientType.Cc, rs.GetValueAsString("U_BOY_CC"));
            AddRecipients(recipients, RecipientType.Bcc, rs.GetValueAsString("U_BOY_BCC"));
            // A To column holding only separators or spaces, such as ";;", also yields no To
            // recipient and gets the partner.
            if (!recipients.Any(x => x.Type == RecipientType.To))
                recipients.Insert(0, new ReportActionEmailRecipient(RecipientType.To, RecipientEmailType.BusinessPartner, string.Empty, string.Empty));

            // The delivery method and SMTP configuration read here are each given to the
            // constructor twice.
            var delivery = (EmailDeliveryMethod)rs.GetValueAsInteger("U_BOY_DELIVERY");
            SmtpConfiguration smtp = GetSmtpConfiguration(rs.GetValueAsString("U_BOY_SMTP"));
            // An empty draft column means the mail is sent directly; any other text is passed on
            // unchanged.
            string draft = rs.GetValueAsString("U_BOY_DRAFT");
            return new ReportActionEmail(code, rs.GetValueAsString("U_BOY_SUBJECT"), rs.GetValueAsString("U_BOY_BODY"), (EmailBodyFormat)rs.GetValueAsInteger("U_BOY_BODYFMT"),
                (ReportExportType)rs.GetValueAsInteger("U_BOY_EXPTYPE"), rs.GetValueAsString("U_BOY_FILE"), rs.GetValueAsString("U_BOY_ADDATT"), rs.GetValueAsBoolean("U_BOY_GROUP"),
                (GroupType)rs.GetValueAsInteger("U_BOY_GROUPTYPE"), delivery, draft == string.Empty ? ReportActionEmailOptions.SendDirectly : draft, recipients, smtp,
                delivery, false, smtp, null, null, false, false, rs.GetValueAsBoolean("U_BOY_IGNMISS"));
        }

        private static void AddRecipients(List<ReportActionEmailRecipient> recipients, RecipientType type, string addresses)
        {
            // Each entry becomes a direct recipient with an empty second text.
            recipients.AddRange(Split(addresses).Select(x => new ReportActionEmailRecipient(type, RecipientEmailType.Direct, x, string.Empty)));
        }

        private static SmtpConfiguration GetSmtpConfiguration(string code)
        {
            // An empty code looks nothing up and leaves the action without an SMTP configuration.
            return string.IsNullOrEmpty(code) ? null : DataLayer.ObjectGenerator<SmtpConfiguration>.GetRecordByKey("\"Code\"", code);
        }

        private static IEnumerable<string> Split(string value)
        {
            // A null value counts as empty, and entries are trimmed, with empty ones dropped: " a;
            // ;b ;" gives "a" and "b".
            return (value ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0);
        }
    }
}
