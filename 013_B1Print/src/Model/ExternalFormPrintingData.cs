namespace B1Print.Model
{
    /// <summary>
    /// The data of a run without a form: where it comes from, the table, the business partner and
    /// its language.
    /// </summary>
    public class ExternalFormPrintingData
    {
        public ExternalFormPrintingData(ExternalPrintSource externalPrintSource, string table, string bpCardCode, int? langCode)
        {
            ExternalPrintSource = externalPrintSource;
            Table = table;
            BpCardCode = bpCardCode;
            LangCode = langCode;
        }

        public ExternalPrintSource ExternalPrintSource { get; private set; }
        public string Table { get; private set; }
        public string BpCardCode { get; private set; }
        public int? LangCode { get; private set; }
    }
}
