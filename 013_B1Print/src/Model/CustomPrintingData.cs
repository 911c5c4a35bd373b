namespace B1Print.Model
{
    /// <summary>
    /// The record of a custom mass delivery row: its key, contact person, and the form type and
    /// key field whose field mappings (<c>@BOY_85_DYN_SYN</c>) resolve its keywords.
    /// </summary>
    public class CustomPrintingData
    {
        public CustomPrintingData(string docKey, string contactCode, string formType, string primaryFieldUid)
        {
            DocKey = docKey;
            ContactCode = contactCode;
            FormType = formType;
            PrimaryFieldUid = primaryFieldUid;
        }

        public string DocKey { get; private set; }
        public string ContactCode { get; private set; }
        public string FormType { get; private set; }
        public string PrimaryFieldUid { get; private set; }
    }
}
