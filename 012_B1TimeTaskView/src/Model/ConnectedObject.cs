namespace B1TimeTask.Model
{
    /// <summary>
    /// The business partner ("2") or sales order ("17") a task belongs to. Id is the object's key:
    /// the CardCode of a partner, the DocEntry of an order; CardCode and CardName are the partner's.
    /// </summary>
    public class ConnectedObject
    {
        public ConnectedObject(string type, string id, string cardCode, string cardName)
        {
            Type = type;
            Id = id;
            CardCode = cardCode;
            CardName = cardName;
        }

        public string Type { get; private set; }
        public string Id { get; private set; }
        public string CardCode { get; private set; }
        public string CardName { get; private set; }
    }
}
