/*
 * Holds a single SummaryType value for a bulk document update, fixed at construction.
 */
namespace MasterDataManager.DocumentDataManager.Model
{
    public class DocumentManagerSettingsContent
    {
        public DocumentManagerSettingsContent(int summaryType)
        {
            SummaryType = summaryType;
        }

        public int SummaryType { get; private set; }
    }
}
