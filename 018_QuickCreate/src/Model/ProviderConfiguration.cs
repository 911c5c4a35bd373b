namespace QuickCreate.Model
{
    /// <summary>
    /// One company-register provider (a row of @BOY_23_QCP).
    /// </summary>
    public class ProviderConfiguration
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
    }
}
