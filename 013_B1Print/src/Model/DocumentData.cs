namespace B1Print.Model
{
    /// <summary>
    /// The record a run without a form prints: a document's entry and number, or an item code for
    /// tables keyed by item (OITT).
    /// </summary>
    public class DocumentData
    {
        public DocumentData(int docEntry, int docNum)
        {
            DocEntry = docEntry;
            DocNum = docNum;
        }

        public DocumentData(string itemCode)
        {
            ItemCode = itemCode;
        }

        public int DocEntry { get; private set; }
        public int DocNum { get; private set; }
        public string ItemCode { get; private set; }
    }
}
