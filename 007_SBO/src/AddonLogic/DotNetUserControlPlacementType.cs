namespace SBO.AddonLogic
{
    /// <summary>
    /// How a hosted .NET control is placed on its form: filling the form (docked) or at given
    /// edges (free placement).
    /// </summary>
    internal enum DotNetUserControlPlacementType
    {
        Docked,
        FreePlacement
    }
}
