namespace SBO
{
    /// <summary>
    /// Marks a class whose properties map to a table through the B1Table/B1Udo and B1Field
    /// attributes, so the object generators and user-table writers can read and write it.
    /// </summary>
    public interface IB1Object
    {
    }
}
