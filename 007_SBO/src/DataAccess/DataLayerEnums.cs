namespace SBO.DataAccess
{
    /// <summary>
    /// The column types a reader row reports.
    /// </summary>
    public enum DataLayerColumnType
    {
        String,
        Integer,
        Double,
        DateTime
    }

    /// <summary>
    /// The kind of provider behind a data layer.
    /// </summary>
    public enum DataLayerProviderType
    {
        Di,
        AdoNet,
        Hana
    }

    /// <summary>
    /// The value type of a command parameter.
    /// </summary>
    public enum DataLayerCommandParameterType
    {
        String,
        Integer,
        Double,
        Decimal,
        DateTime
    }

    /// <summary>
    /// Whether a date parameter carries its time of day.
    /// </summary>
    public enum DateTimeParameterOptions
    {
        DateOnly,
        DateAndTime
    }

    /// <summary>
    /// How the key of a new user-table record is chosen.
    /// </summary>
    public enum UserTableAddOption
    {
        ManualCodeAndName,
        AddWithGuidAsCodeAndName,
        UseNextId,
        SilentWhenOutDated
    }

    /// <summary>
    /// The database server version found by the provider.
    /// </summary>
    public enum DatabaseVersion
    {
        Unknown,
        MsSql2005,
        MsSql2008,
        MsSql2012,
        MsSql2014,
        Hana
    }
}
