/*
 * Extends SpecialKeywords with print-time replacements and adds a field-type probe. Each Replace
 * method returns its text with one keyword replaced case-insensitively through the shared Replace.
 * Methods that need a database query or a client or add-on value call Contains first, so the
 * lookup runs only when the keyword occurs; the others replace straight away. GetTypeOfField turns
 * a column's database type into a ReplaceType.
 */
using System;
using System.Globalization;
using SAPbouiCOM;
using SBO.DI;
using SBO.Enviroment;

namespace SBO.Businesslogic
{
    public static partial class B1DynamicSyntax
    {
        /// <summary>
        /// The keywords report parameters and texts of print and delivery carry besides the session
        /// ones: Schema@, $[SERVERNAME], the company's folders, $[SERVERTIME] (HHmm), $[SYSTEMID],
        /// $[INSTALLATIONID], $[CURRENT_LANGUAGE], $[LOCALIZATION] and $[PERIOD] (the posting
        /// period of today). Values read from the database are read only when the keyword occurs.
        /// </summary>
        public static partial class SpecialKeywords
        {
            /// <summary>
            /// Schema@ is replaced by the company database name with no Contains check beforehand,
            /// since no query is needed.
            /// </summary>
            public static string ReplaceSchemaCrystalSyntax(string input)
            {
                return Replace(input, "Schema@", Connection.SboCompany.CompanyDB);
            }

            public static string ReplaceServerName(string input)
            {
                return Replace(input, "$[SERVERNAME]", Connection.SboCompany.Server);
            }

            public static string ReplaceAttactmentFolder(string input)
            {
                return ReplaceFolder(input, "$[ATTACHMENT_FOLDER]", "AttachPath");
            }

            public static string ReplaceWordFolder(string input)
            {
                return ReplaceFolder(input, "$[WORD_FOLDER]", "WordPath");
            }

            public static string ReplaceBitmapFolder(string input)
            {
                return ReplaceFolder(input, "$[BITMAP_FOLDER]", "BitmapPath");
            }

            public static string ReplaceExcelFolder(string input)
            {
                return ReplaceFolder(input, "$[EXCEL_FOLDER]", "ExcelPath");
            }

            public static string ReplaceExtensionFolder(string input)
            {
                return ReplaceFolder(input, "$[EXTENSION_FOLDER]", "ExtPath");
            }

            public static string ReplaceXmlFolder(string input)
            {
                return ReplaceFolder(input, "$[XML_FOLDER]", "XmlPath");
            }

            /// <summary>
            /// The time comes from a query on the database server, not from the local clock; for
            /// example, 14:05 on the server gives "1405".
            /// </summary>
            public static string ReplaceServerTime(string input)
            {
                if (!Contains(input, "$[SERVERTIME]"))
                    return input;
                var now = B1Recordset.GetDateTimeValueFromSQL("SELECT CURRENT_TIMESTAMP FROM DUMMY", QueryParsingOptions.NoConversion);
                return Replace(input, "$[SERVERTIME]", now.ToString("HHmm", CultureInfo.InvariantCulture));
            }

            public static string ReplaceSystemId(string input)
            {
                // The system id, installation id and localization are read only when their keyword
                // occurs in the text.
                return Contains(input, "$[SYSTEMID]") ? Replace(input, "$[SYSTEMID]", UI.Connection.SboApplication.Company.SystemId) : input;
            }

            public static string ReplaceInstallationId(string input)
            {
                return Contains(input, "$[INSTALLATIONID]") ? Replace(input, "$[INSTALLATIONID]", AddonLogic.Addon.CurrentInstallationId) : input;
            }

            /// <summary>
            /// $[CURRENT_LANGUAGE] becomes the number of the client's language.
            /// </summary>
            public static string ReplaceCurrentLanguage(BoLanguages language, string input)
            {
                // The enum's numeric value is written with the invariant culture, so no local
                // digits or separators appear.
                return Replace(input, "$[CURRENT_LANGUAGE]", ((int)language).ToString(CultureInfo.InvariantCulture));
            }

            public static string ReplaceLocalization(string input)
            {
                return Contains(input, "$[LOCALIZATION]") ? Replace(input, "$[LOCALIZATION]", AddonLogic.Addon.CurrentDatabaseLocalization) : input;
            }

            public static string ReplacePeriod(string input)
            {
                if (!Contains(input, "$[PERIOD]"))
                    return input;
                // Picks the posting period whose F_RefDate to T_RefDate range contains the
                // server's current date; a null result is written as empty text by Replace.
                var period = B1Recordset.GetStringValueFromSQL("SELECT \"Code\" FROM \"OFPR\" WHERE CURRENT_DATE BETWEEN \"F_RefDate\" AND \"T_RefDate\"", QueryParsingOptions.NoConversion);
                return Replace(input, "$[PERIOD]", period);
            }

            /// <summary>
            /// Shared by the six folder keywords: the OADP column named by the caller is queried
            /// only when the keyword occurs, so a text without it costs no database round trip.
            /// </summary>
            private static string ReplaceFolder(string input, string keyword, string column)
            {
                if (!Contains(input, keyword))
                    return input;
                return Replace(input, keyword, B1Recordset.GetStringValueFromSQL("SELECT \"" + column + "\" FROM \"OADP\"", QueryParsingOptions.NoConversion));
            }

            /// <summary>
            /// Null input yields false, so it passes through unchanged; the case-insensitive test
            /// matches the IgnoreCase replacement in Replace.
            /// </summary>
            private static bool Contains(string input, string keyword)
            {
                return input != null && input.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// How a field of a table is written: its database type read from an empty query of it
        /// (date, integer, number, else text).
        /// </summary>
        public static ReplaceType GetTypeOfField(string table, string field)
        {
            // WHERE 1 = 0 returns no rows, but the recordset still describes the column's type,
            // which is all that is read.
            var recordset = new B1Recordset("SELECT " + field + " FROM " + table + " WHERE 1 = 0", QueryParsingOptions.NoConversion);
            // db_Numeric maps to Integer and db_Float to Double; every other field type, text
            // included, falls through to String.
            switch (recordset.InnerRecordset.Fields.Item(0).Type)
            {
                case SAPbobsCOM.BoFieldTypes.db_Date:
                    return ReplaceType.Date;
                case SAPbobsCOM.BoFieldTypes.db_Numeric:
                    return ReplaceType.Integer;
                case SAPbobsCOM.BoFieldTypes.db_Float:
                    return ReplaceType.Double;
                default:
                    return ReplaceType.String;
            }
        }
    }
}
