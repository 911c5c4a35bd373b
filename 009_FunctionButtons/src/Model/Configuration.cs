using System.Collections.Generic;
using SBO;
using Shared.Model;

namespace FunctionButtons.Model
{
    /// <summary>
    /// The function buttons of one form type: where they go and for whom. One record of UDO
    /// BOY_BUTTONS_EX (table @BOY_BUTTONS_EX), the buttons in @BOY_BUTTONS_EXL.
    /// </summary>
    [B1Table("@BOY_BUTTONS_EX")]
    [B1Udo("BOY_BUTTONS_EX")]
    public class Configuration : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("Name")]
        public string Name { get; set; }

        [B1Field("U_BOY_ACT")]
        public bool Active { get; set; }

        /// <summary>The form type (TypeEx) the buttons are added to.</summary>
        [B1Field("U_BOY_FTEX")]
        public string FormType { get; set; }

        [B1Field("U_BOY_USR")]
        public string Users { get; set; }

        [B1Field("U_BOY_USETTINGS")]
        public UserSetting UserSettings { get; set; }

        /// <summary>The form's width before the buttons widen it; 0 for the form's own.</summary>
        [B1Field("U_BOY_FW")]
        public int FormWidth { get; set; }

        /// <summary>The form's height; 0 for the form's own.</summary>
        [B1Field("U_BOY_FH")]
        public int FormHeight { get; set; }

        /// <summary>The width of the buttons; 0 for the default.</summary>
        [B1Field("U_BOY_BW")]
        public int ButtonWidth { get; set; }

        /// <summary>The buttons, top to bottom.</summary>
        [B1SubTable("@BOY_BUTTONS_EXL", "Code")]
        public List<ConfigurationButton> Buttons { get; set; }
    }
}
