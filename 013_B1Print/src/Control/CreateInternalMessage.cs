using System;
using System.Collections.Generic;
using SAPbobsCOM;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// Sends an internal message of the client to users (the DI API's messages object).
    /// </summary>
    public static class CreateInternalMessage
    {
        /// <summary>
        /// Sends the message to each user; with an object type, a data column titled linkTitle whose
        /// cell (linkDescription) links to the record docKey; with an attachment entry, the attachment.
        /// </summary>
        public static void SendInternalMessage(List<string> users, string subject, string message, BoMsgPriorities priority, BoObjectTypes? objectType, string docKey,
            string linkTitle, string linkDescription, int? attachment)
        {
            Messages internalMessage = (Messages)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oMessages);
            internalMessage.Subject = subject;
            internalMessage.MessageText = message;
            internalMessage.Priority = priority;
            for (int i = 0; i < users.Count; i++)
            {
                if (i > 0)
                {
                    internalMessage.Recipients.Add();
                }
                internalMessage.Recipients.SetCurrentLine(i);
                internalMessage.Recipients.UserCode = users[i];
                internalMessage.Recipients.NameTo = users[i];
                internalMessage.Recipients.SendInternal = BoYesNoEnum.tYES;
            }

            if (objectType.HasValue)
            {
                internalMessage.AddDataColumn(linkTitle, linkDescription, objectType.Value, docKey);
            }

            if (attachment.HasValue)
            {
                internalMessage.AttachmentEntry = attachment.Value;
            }

            if (internalMessage.Add() != 0)
            {
                throw new Exception("Could not send the internal message: " + GetLastError.ErrorNumberAndDescription);
            }
        }
    }
}
