/*
 * Sets the document's summary type by casting the stored integer to BoDocSummaryTypes, unless it
 * is -999, which leaves the document's current value in place.
 */
using MasterDataManager.DocumentDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.DocumentDataManager.Control
{
    public class DocumentOptionSetterContent
    {
        private readonly DocumentManagerSettingsContent _content;

        public DocumentOptionSetterContent(DocumentManagerSettingsContent content)
        {
            _content = content;
        }

        public void SetSummaryType(Documents doc)
        {
            if (_content.SummaryType != -999)
            {
                doc.SummeryType = (BoDocSummaryTypes)_content.SummaryType;
            }
        }
    }
}
