namespace B1Print.Model
{
    /// <summary>
    /// The configuration a run uses and the key of the record it runs for (null: the form's own).
    /// </summary>
    public class EventParameters
    {
        public EventParameters(ReportConfiguration reportConfiguration, string formDataObjectKey)
        {
            ReportConfiguration = reportConfiguration;
            FormDataObjectKey = formDataObjectKey;
        }

        public ReportConfiguration ReportConfiguration { get; private set; }
        public string FormDataObjectKey { get; private set; }
    }
}
