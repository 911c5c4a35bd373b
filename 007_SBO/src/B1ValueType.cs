namespace SBO
{
    /// <summary>
    /// The value type of a mapped property, which decides how it is read from and written to a field.
    /// </summary>
    public enum B1ValueType
    {
        String,
        Integer,
        Double,
        Decimal,
        DateTime,
        Boolean,
        B1Time,
        Enum,
        Object,
        NullableInteger,
        NullableDouble,
        NullableDecimal,
        NullableDateTime,
        NullableBoolean
    }
}
