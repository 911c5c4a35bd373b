using SBO;
using Toolbox.Model;

namespace Toolbox
{
    /// <summary>
    /// The toolbox configuration: one row (Code "Setup") of @BOY_TOOLBOX_CONFIG, grouped by the
    /// tabs of the configuration form. It sits in the module's root namespace so that the
    /// functions' "Config" means this class and not the add-on's Config namespace; its groups
    /// are in Toolbox.Model.
    /// </summary>
    [B1Table("@BOY_TOOLBOX_CONFIG")]
    public class Config : IB1Object
    {
        public const string SetupCode = "Setup";
        public const int DefaultPasswordLength = 8;

        public Config()
        {
            Code = SetupCode;
            Name = SetupCode;
            Usability = new UsabilityConfig();
            Documents = new DocumentsConfig();
            BusinessPartner = new BusinessPartnerConfig();
            Banking = new BankingConfig();
            Items = new ItemsConfig();
            BusinessPartner.PasswordGeneratorLenght = DefaultPasswordLength;
        }

        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("Name")]
        public string Name { get; set; }

        [B1SubObject]
        public UsabilityConfig Usability { get; set; }

        [B1SubObject]
        public DocumentsConfig Documents { get; set; }

        [B1SubObject]
        public BusinessPartnerConfig BusinessPartner { get; set; }

        [B1SubObject]
        public BankingConfig Banking { get; set; }

        [B1SubObject]
        public ItemsConfig Items { get; set; }
    }

}
