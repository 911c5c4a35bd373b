/*
 * Carries the input of a report run that has no client form behind it. The four-argument
 * constructor sets the fields every run shares. Each longer overload chains to it and then fills
 * exactly one of the four source records, so the other three stay null. Which record is filled
 * depends only on the overload called; it is not checked against ExternalPrintSource.
 */
namespace B1Print.Model
{
    /// <summary>
    /// The data of a run without a form: where it comes from, the table, the business partner and
    /// its language, and the record of its source (document, custom row, dunning run or account
    /// balance).
    /// </summary>
    public class ExternalFormPrintingData
    {
        /// <summary>
        /// The base constructor sets only the shared fields. All four source records stay null, and
        /// a null langCode is kept as null.
        /// </summary>
        public ExternalFormPrintingData(ExternalPrintSource externalPrintSource, string table, string bpCardCode, int? langCode)
        {
            ExternalPrintSource = externalPrintSource;
            Table = table;
            BpCardCode = bpCardCode;
            LangCode = langCode;
        }

        /// <summary>
        /// The chained base constructor runs first, so DocumentData is assigned after the shared
        /// fields. Passing null leaves every source record empty.
        /// </summary>
        public ExternalFormPrintingData(ExternalPrintSource externalPrintSource, string table, string bpCardCode, int? langCode, DocumentData documentData)
            : this(externalPrintSource, table, bpCardCode, langCode)
        {
            DocumentData = documentData;
        }

        public ExternalFormPrintingData(ExternalPrintSource externalPrintSource, string table, string bpCardCode, int? langCode, CustomPrintingData customPrintingData)
            : this(externalPrintSource, table, bpCardCode, langCode)
        {
            CustomPrintingData = customPrintingData;
        }

        public ExternalFormPrintingData(ExternalPrintSource externalPrintSource, string table, string bpCardCode, int? langCode, DunningWizardData dunningWizardData)
            : this(externalPrintSource, table, bpCardCode, langCode)
        {
            DunningWizardData = dunningWizardData;
        }

        public ExternalFormPrintingData(ExternalPrintSource externalPrintSource, string table, string bpCardCode, int? langCode, AccountBalanceData accountBalanceData)
            : this(externalPrintSource, table, bpCardCode, langCode)
        {
            AccountBalanceData = accountBalanceData;
        }

        public ExternalPrintSource ExternalPrintSource { get; private set; }
        public string Table { get; private set; }
        public string BpCardCode { get; private set; }
        public int? LangCode { get; private set; }
        /// <summary>
        /// The setters are private and each overload assigns one record, so at most one of these
        /// four is non-null. Readers pick it by ExternalPrintSource.
        /// </summary>
        public DocumentData DocumentData { get; private set; }
        public CustomPrintingData CustomPrintingData { get; private set; }
        public DunningWizardData DunningWizardData { get; private set; }
        public AccountBalanceData AccountBalanceData { get; private set; }
    }
}
