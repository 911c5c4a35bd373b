namespace B1Print.Model
{
    /// <summary>
    /// What a configuration is for: its form type as code, and whether it is a custom type.
    /// </summary>
    public class ReportConfigurationType
    {
        public ReportConfigurationType(string code, bool isCustom, string description)
        {
            Code = code;
            IsCustom = isCustom;
            Description = description;
        }

        public string Code { get; private set; }
        public bool IsCustom { get; private set; }
        public string Description { get; private set; }
    }
}
