namespace UniversalFunctions.Model
{
    /// <summary>
    /// The kind of file exporter (U_BOY_FE_EXPORTTYPE holds the number): Single exports from the
    /// body template only, Batch adds header and footer and their C# sources. An empty field reads
    /// as 0, which is Single.
    /// </summary>
    public enum ConfigurationFileExporterType
    {
        Single = 0,
        Batch = 1
    }
}
