/*
 * Bundles the header, content, logistics, accounting, UDF and advanced settings for a bulk
 * document update into one object. DocumentManagerController.Execute passes this object to
 * DocumentOptionSetter, and its UseTransActions flag decides whether the whole batch runs in one
 * transaction.
 */
namespace MasterDataManager.DocumentDataManager.Model
{
    public class DocumentManagerSettings
    {
        /// <summary>
        /// Stores every argument exactly as given, without null or consistency checks, and the
        /// private setters keep the values fixed after construction.
        /// </summary>
        public DocumentManagerSettings(DocumentManagerSettingsHeader header, DocumentManagerSettingsContent content, DocumentManagerSettingsLogistics logistics, DocumentManagerSettingsAccounting accounting, Shared.Model.ManagerSettingsUdf udfs, Shared.Model.SettingsAdvanced advanced, bool useTransActions)
        {
            Header = header;
            Content = content;
            Logistics = logistics;
            Accounting = accounting;
            Udfs = udfs;
            Advanced = advanced;
            UseTransActions = useTransActions;
        }

        public DocumentManagerSettingsHeader Header { get; private set; }
        public DocumentManagerSettingsContent Content { get; private set; }
        public DocumentManagerSettingsLogistics Logistics { get; private set; }
        public DocumentManagerSettingsAccounting Accounting { get; private set; }
        public Shared.Model.ManagerSettingsUdf Udfs { get; private set; }
        public Shared.Model.SettingsAdvanced Advanced { get; private set; }
        public bool UseTransActions { get; private set; }
    }
}
