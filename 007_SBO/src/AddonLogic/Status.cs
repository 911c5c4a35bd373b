namespace SBO.AddonLogic
{
    /// <summary>
    /// The outcome of the licence check, handed to each module after it.
    /// </summary>
    public enum Status
    {
        Valid,
        NotValid,
        InvalidStructure,
        UserNotAssignedLicense,
        InvalidNumberOfAssignedUsers,
        InvalidProductId,
        InvalidCustomerIdentifier,
        LicenseExpired,
        LicenseDoesNotExist,
        Timeout,
        InvalidData
    }
}
