namespace SBO.AddonLogic.Model
{
    /// <summary>
    /// What an error message adds about the software the failing job needs.
    /// </summary>
    public class AdditionalInformation
    {
        public AdditionalInformation(string requiredSoftware, string usedBy)
        {
            RequiredSoftware = requiredSoftware;
            UsedBy = usedBy;
        }

        public string RequiredSoftware { get; private set; }
        public string UsedBy { get; private set; }
    }
}
