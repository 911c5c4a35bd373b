using System;
using System.Collections.Generic;
using B1Print.Model;
using Elderix.Utilities;

namespace B1Print.Control.Functions
{
    /// <summary>
    /// Makes an e-mail in Outlook through its newer interface (sent, saved as draft or displayed). Outlook cannot be had here:
    /// making one fails as on a machine without Outlook.
    /// </summary>
    public static class Outlook2013EmailSender
    {
        public static void CreateEmail(List<EmailElement> emails, string subject, string body, List<string> attachments, string draftOption, EmailBodyFormat bodyFormat)
        {
            throw new InvalidOperationException("Outlook is not installed");
        }
    }
}
