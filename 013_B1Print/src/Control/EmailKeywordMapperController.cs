/*
 * Replaces DateFormat(date|format) and TimeFormat(time|format) keywords in e-mail text with
 * formatted values, handling date keywords before time keywords. Each handler collects its matches
 * from the text as it was on entry, then replaces each keyword's full text. Repeated identical
 * keywords are therefore all replaced at their first match.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace B1Print.Control
{
    public static class EmailKeywordMapperController
    {
        /// <summary>
        /// The date and format groups each take one arbitrary first character, followed by letters,
        /// digits, dot, underscore, hyphen, colon, slash or space; only format also allows %. The
        /// TimeFormat pattern reuses the group name date for the time value.
        /// </summary>
        private const string DateFormat = "DateFormat\\((?<date>.[.a-zA-Z0-9_\\-\\: /]*)\\|(?<format>.[.a-zA-Z0-9_\\-\\: /%]*)\\)";
        private const string TimeFormat = "TimeFormat\\((?<date>.[.a-zA-Z0-9_\\-\\: /]*)\\|(?<format>.[.a-zA-Z0-9_\\-\\: /%]*)\\)";

        public static string ReplaceEmailKeywords(string input)
        {
            input = ReplacteDateFormat(input);
            input = ReplacteTimeFormat(input);
            return input;
        }

        private static string ReplacteDateFormat(string input)
        {
            var allMatchResults = new Regex(DateFormat, RegexOptions.IgnoreCase);

            foreach (Match match in allMatchResults.Matches(input))
            {
                string dateKeyword = match.Value;
                string date = match.Groups["date"].Value;
                string format = match.Groups["format"].Value;
                
                // TODAY uses the current local time and, since no culture is passed, formats it
                // with the current culture; explicit dates are formatted the same way.
                if (date.ToUpperInvariant() == "TODAY")
                {
                    input = input.Replace(dateKeyword, DateTime.Now.ToString(format));
                    continue;
                }

                try
                {
                    // Only the yyyy-MM-dd form is accepted; any other value stops the whole
                    // replacement with an exception naming that value.
                    DateTime dateTime = DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None);
                    input = input.Replace(dateKeyword, dateTime.ToString(format));
                }
                catch
                {
                    throw new Exception(string.Format("Invalid date send to DateFormat({0}). (Needs to be yyyy-MM-dd)", date));
                }
            }
            return input;
        }

        private static string ReplacteTimeFormat(string input)
        {
            var allMatchResults = new Regex(TimeFormat, RegexOptions.IgnoreCase);

            foreach (Match match in allMatchResults.Matches(input))
            {
                string timeKeyword = match.Value;
                string time = match.Groups["date"].Value;
                string format = match.Groups["format"].Value;

                // Four formats are tried in turn, and each success replaces the keyword; once it
                // is replaced, later attempts find nothing to change. For TimeFormat(930|HH:mm)
                // the first parse fails, then "0930" succeeds and gives 09:30. A value no format
                // accepts stays in the text unchanged, with no error.
                try
                {
                    DateTime dateTime = DateTime.ParseExact(time, "HHmm", CultureInfo.InvariantCulture, DateTimeStyles.None);
                    input = input.Replace(timeKeyword, dateTime.ToString(format, CultureInfo.InvariantCulture));
                }
                catch
                {
                    // Ignore exception
                }
                try
                {
                    DateTime dateTime = DateTime.ParseExact("0" + time, "HHmm", CultureInfo.InvariantCulture, DateTimeStyles.None);
                    input = input.Replace(timeKeyword, dateTime.ToString(format, CultureInfo.InvariantCulture));
                }
                catch
                {
                    // Ignore exception
                }
                try
                {
                    DateTime dateTime = DateTime.ParseExact(time, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None);
                    input = input.Replace(timeKeyword, dateTime.ToString(format, CultureInfo.InvariantCulture));
                }
                catch
                {
                    // Ignore exception
                }
                try
                {
                    DateTime dateTime = DateTime.ParseExact(time, "H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None);
                    input = input.Replace(timeKeyword, dateTime.ToString(format, CultureInfo.InvariantCulture));
                }
                catch
                { 
                    // Ignore exception
                }
            }
            return input;
        }
    }
}
