using System.Text;
using SBO.DI;

namespace Shared.Control
{
    /// <summary>
    /// Texts too long for one field, kept by a key (a GUID) in the table @BOY_SBO_EXTDATA: one row
    /// a key (U_BOY_KEY), the text cut into the parts U_BOY_PART_0 to U_BOY_PART_9.
    /// </summary>
    public class ExtendedDataStore
    {
        private const string Table = "BOY_SBO_EXTDATA";

        /// <summary>
        /// The most characters one part holds.
        /// </summary>
        private const int PartLength = 64000;

        /// <summary>
        /// The parts in order.
        /// </summary>
        private const int PartCount = 10;

        /// <summary>
        /// The text kept under the key; empty when there is none.
        /// </summary>
        public string GetData(string key)
        {
            var command = new B1RecordsetCommand("SELECT * FROM \"@BOY_SBO_EXTDATA\" WHERE \"U_BOY_KEY\" = @Key", SBO.QueryParsingOptions.NoConversion);
            command.AddParameter("@Key", key);
            B1Recordset recordset = command.Execute();
            var data = new StringBuilder();
            if (!recordset.EoF)
            {
                for (int i = 0; i < PartCount; i++)
                    data.Append(recordset.GetValueAsString("U_BOY_PART_" + i));
            }
            return data.ToString();
        }

        /// <summary>
        /// Keeps the text under the key, replacing the text kept there before. A text longer than
        /// the parts hold is refused.
        /// </summary>
        public void AddOrUpdateData(string key, string data)
        {
            if (data.Length > PartLength * PartCount)
                throw new System.ArgumentException("The text is longer than " + PartLength * PartCount + " characters");
            var userTable = new B1UserTable(Table);
            string code = GetCode(key);
            bool exists = code.Length > 0 && userTable.GetByKey(code);
            userTable["U_BOY_KEY"].ValueAsString = key;
            for (int i = 0; i < PartCount; i++)
            {
                int start = i * PartLength;
                userTable["U_BOY_PART_" + i].ValueAsString = start < data.Length ? data.Substring(start, System.Math.Min(PartLength, data.Length - start)) : string.Empty;
            }
            bool done = exists ? userTable.Update() : userTable.AddWithGuidAsCode(true);
            if (!done)
                throw new System.Exception(GetLastError.ErrorDescription);
        }

        /// <summary>
        /// Removes the text kept under the key, if any.
        /// </summary>
        public void RemoveData(string key)
        {
            var userTable = new B1UserTable(Table);
            string code = GetCode(key);
            if (code.Length > 0 && userTable.GetByKey(code) && !userTable.Remove())
                throw new System.Exception(GetLastError.ErrorDescription);
        }

        /// <summary>
        /// The Code of the row that holds the key; empty when there is none.
        /// </summary>
        private static string GetCode(string key)
        {
            var command = new B1RecordsetCommand("SELECT \"Code\" FROM \"@BOY_SBO_EXTDATA\" WHERE \"U_BOY_KEY\" = @Key", SBO.QueryParsingOptions.NoConversion);
            command.AddParameter("@Key", key);
            return command.ExecuteAndGetStringValue();
        }
    }
}
