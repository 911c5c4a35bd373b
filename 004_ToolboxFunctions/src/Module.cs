using System.Collections.Generic;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;
using SBO.UI;
using SBO.UI.Events;
using Toolbox.Control;
using Toolbox.Functions;
using Toolbox.LRF;
using Toolbox.Model;
using Toolbox.View;

namespace Toolbox
{
    /// <summary>
    /// The toolbox: small functions on the client's own forms, each switched on in the toolbox
    /// configuration. The module asks the client for the events of the functions that are on and
    /// hands each function its item and menu events.
    /// </summary>
    public class Module : ModuleAdapter
    {
        private const string ConfigurationTable = "BOY_TOOLBOX_CONFIG";

        private static Config _config = new Config();

        private readonly List<IFunction> _functions = new List<IFunction>
        {
            new LineSearch(),
            new MessageBoxEnhancement(),
            new OpenItemUpdate(),
            new PasswordGenerator(),
            new PaymentSettings(),
            new PaymentTermsUpdate(),
            new SalesToPurchaseDimensions(),
            new StartInName()
        };

        public Module(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Set when the payment terms of the business partner on the form were changed and not
        /// yet saved.
        /// </summary>
        public static bool PaymentTermsChanged { get; set; }

        /// <summary>
        /// The configuration the functions run with.
        /// </summary>
        public static Config Configuration
        {
            get { return _config; }
        }

        /// <summary>
        /// Reads the configuration again and asks the client for the events of the functions
        /// that are now on.
        /// </summary>
        public static void ReloadConfiguration()
        {
            _config = ConfigController.GetConfiguration();
            Addon.SetupEventFilter();
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);
            UserDefinedTables.Add(ConfigurationTable, Translation.ToolboxConfiguration, BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);
            foreach (var flag in new[] { "ARROW", "LINES", "OPENUP", "DOCSIN", "PWGEN", "PWBTN", "PAYTRM", "BPSIN", "PMIN", "PMINSUM", "PMOUT", "PMOUTSUM", "PAYSIN", "DIMS", "ITMSIN" })
                UserDefinedFields.AddAlphaRegular(ConfigurationTable, "BOY_" + flag, flag, 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddNumeric(ConfigurationTable, "BOY_PWLEN", Translation.PasswordLength, 2, "8", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(ConfigurationTable, "BOY_PMINTAB", Translation.DefaultTab, 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(ConfigurationTable, "BOY_PMINACT", Translation.DefaultAccount, 15, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(ConfigurationTable, "BOY_PMOUTTAB", Translation.DefaultTab, 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(ConfigurationTable, "BOY_PMOUTACT", Translation.DefaultAccount, 15, ref metadataChanges);
        }

        public override void SetupData()
        {
            base.SetupData();
            ConfigController.CreateDefaultConfiguration();
            _config = ConfigController.GetConfiguration();
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            AddonData.AddonMenuItemHeader.AddMenuItem(ConfigurationForm.FormType, Translation.ToolboxConfiguration);
        }

        /// <summary>
        /// The events of the configuration form, the menus (start in name) and whatever the
        /// switched-on functions ask for.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Reset();
            EventFilter.Add(BoEventTypes.et_MENU_CLICK);
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, ConfigurationForm.FormType);
            foreach (var function in _functions)
                function.SetupEventFilter(EventFilter, _config);
            return EventFilter;
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (eventForm == null)
                return;
            foreach (var function in _functions)
            {
                var itemFunction = function as IFunctionItemEvent;
                if (itemFunction != null)
                    itemFunction.HandleItemEvent(pVal, eventForm, AddonData, _config);
            }
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            if (eventForm == null)
                return;
            foreach (var function in _functions)
            {
                var menuFunction = function as IFunctionMenuEvent;
                if (menuFunction != null)
                    menuFunction.HandleMenuEvent(pVal, eventForm, AddonData, _config);
            }
        }
    }
}
