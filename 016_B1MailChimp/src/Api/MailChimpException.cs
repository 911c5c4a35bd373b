/*
 * Exception type that the API manager throws when a request returns a failing status.
 */
using System;

namespace B1MailChimp.Api
{
    public class MailChimpException : Exception
    {
        public MailChimpException(string message) : base(message)
        {
        }
    }
}
