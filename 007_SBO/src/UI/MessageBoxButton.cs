namespace SBO.UI
{
    /// <summary>
    /// A button of the client's message box, by its number as the client gives it.
    /// </summary>
    public enum MessageBoxButton
    {
        Button1 = 1,
        Button2 = 2,
        Button3 = 3
    }
}
