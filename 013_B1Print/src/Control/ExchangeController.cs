using System;
using System.Collections.Generic;
using B1Print.Model;
using Elderix.Utilities;

namespace B1Print.Control
{
    /// <summary>
    /// Sends e-mail through an Exchange server. No Exchange server can be had here: sending
    /// fails as with a server that cannot be reached.
    /// </summary>
    public static class ExchangeController
    {
        public static void SendEmail(ExchangeConfiguration configuration, List<EmailElement> emails, string subject, string body, List<string> attachments, bool draft, EmailBodyFormat bodyFormat)
        {
            throw new InvalidOperationException("The Exchange server " + (configuration == null ? string.Empty : configuration.Url) + " cannot be reached");
        }
    }
}
