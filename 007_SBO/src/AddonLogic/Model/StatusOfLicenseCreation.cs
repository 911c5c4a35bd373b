namespace SBO.AddonLogic.Model
{
    /// <summary>
    /// What the demo licence sign-up did.
    /// </summary>
    public enum StatusOfLicenseCreation
    {
        Error,
        AddedDemoLicenseAutomatically,
        ShowedDemoLicenseCreationForm
    }
}
