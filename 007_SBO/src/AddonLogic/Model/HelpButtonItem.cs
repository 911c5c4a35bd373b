/*
 * Immutable help text tied to one item UID: a header, a message, a further-information link and an
 * extra source. The constructor's imagePath argument is stored as AdditionalSource.
 */
namespace SBO.AddonLogic.Model
{
    public class HelpButtonItem
    {
        public string ItemUid { get; private set; }
        public string Header { get; private set; }
        public string Message { get; private set; }
        public string MoreInformationLink { get; private set; }
        public string AdditionalSource { get; private set; }

        public HelpButtonItem(string itemUid, string header, string message, string moreInformationLink, string imagePath)
        {
            ItemUid = itemUid;
            Header = header;
            Message = message;
            MoreInformationLink = moreInformationLink;
            AdditionalSource = imagePath;
        }
    }
}
