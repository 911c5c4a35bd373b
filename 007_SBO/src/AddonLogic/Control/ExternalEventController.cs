namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// Which forms the add-on follows through its own (external) events rather than the client's
    /// load event: the UDOs' forms (form type UDO_…), whose content is there only once they are
    /// visible.
    /// </summary>
    public static class ExternalEventController
    {
        public static bool IsFormTypeSupportedForExternalEvents(string formType)
        {
            return formType != null && formType.StartsWith("UDO_");
        }
    }
}
