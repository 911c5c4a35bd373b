namespace AutoFtp.Model
{
    /// <summary>
    /// The kind of a stored job. Stored as a number in Config.xml: keep the values.
    /// </summary>
    public enum ConfigurationType
    {
        Ftp = 0
    }
}
