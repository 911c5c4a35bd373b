using System;
using System.Globalization;
using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// Fields the response lacks are ignored instead of failing the mapping.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class ActivityRaw
    {
        /// <summary>
        /// one of the following: open, click, bounce, unsub, abuse, sent, queued, or ecomm
        /// </summary>
        public string action { get; set; }
        /// <summary>
        /// the date/time the action was recorded in GMT
        /// </summary>
        public string timestamp { get; set; }
        /// <summary>
        /// the url clicked, if the action was "click"
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// geoip data on the member for open or click actions – only available for a limited time, thanks to EU privacy laws
        /// </summary>
        public string ip { get; set; }

        /// <summary>
        /// Timestamp in DateTime format
        /// </summary>
        public DateTime GetTimeStampAsDateTime
        {
            get
            {
                // Expects exactly "yyyy-MM-dd HH:mm:ss", for example "2020-01-31 08:05:09"; any
                // other shape throws FormatException on each read.
                return DateTime.ParseExact(timestamp, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

    }
}
