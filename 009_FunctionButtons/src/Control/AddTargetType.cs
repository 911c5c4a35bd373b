namespace FunctionButtons.Control
{
    /// <summary>
    /// What the "New" button of a choose-from-list creates.
    /// </summary>
    public enum AddTargetType
    {
        UniversalFunction,
        MultiButton
    }
}
