using System;
using System.Collections.Generic;
using SAPbobsCOM;

namespace B1Print.Control
{
    /// <summary>
    /// Sends an internal message of the client to users (the DI API's messages object).
    /// </summary>
    public static class CreateInternalMessage
    {
        public static void SendInternalMessage(List<string> users, string subject, string message, BoMsgPriorities priority, BoObjectTypes? objectType, string docKey,
            string linkTitle, string linkDescription, int? attachment)
        {
            throw new NotSupportedException("Internal messages need the DI API's messages object, which the DI stand-in does not have");
        }
    }
}
