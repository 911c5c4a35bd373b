namespace B1Print.Model
{
    /// <summary>
    /// A mass delivery configuration: its code, the document type it selects, and for a custom
    /// one the table and form type of its rows and the result columns (or fixed values) that hold
    /// the record key, partner, contact and language.
    /// </summary>
    public class MassDelivery
    {
        public MassDelivery(string code, string configurationType, string customTable, string customFormType,
            string customDocKeyDi, string customBpCodeDi, string customContactCodeDi, string customLangIdDi)
        {
            Code = code;
            ConfigurationType = configurationType;
            CustomTable = customTable;
            CustomFormType = customFormType;
            CustomDocKeyDi = customDocKeyDi;
            CustomBpCodeDi = customBpCodeDi;
            CustomContactCodeDi = customContactCodeDi;
            CustomLangIdDi = customLangIdDi;
        }

        public string Code { get; private set; }
        public string ConfigurationType { get; private set; }
        public string CustomTable { get; private set; }
        public string CustomFormType { get; private set; }
        public string CustomDocKeyDi { get; private set; }
        public string CustomBpCodeDi { get; private set; }
        public string CustomContactCodeDi { get; private set; }
        public string CustomLangIdDi { get; private set; }
    }
}
