namespace B1Print.Model
{
    /// <summary>
    /// The business partner a run is for and its language (null: none).
    /// </summary>
    public class BusinessPartnerModel
    {
        public BusinessPartnerModel(string bpCode, int? lang)
        {
            BpCode = bpCode;
            Lang = lang;
        }

        public string BpCode { get; private set; }
        public int? Lang { get; private set; }
    }
}
