namespace SBO.Businesslogic
{
    /// <summary>
    /// The kind of a user-defined field, from its type and edit type in CUFD (see
    /// UdfHelper.GetUdfType); the other names are the ones the add-on's screens use for the same
    /// kinds.
    /// </summary>
    public enum UdfType
    {
        Unknown,
        AlphaRegular,
        AlphaAddress,
        AlphaPhone,
        AlphaText,
        AlphaNumeric,
        AlphanumericMemo,
        LargeAlphanumericMemo,
        Memo,
        Text,
        Image,
        Link,
        Numeric,
        Number,
        Integer,
        ShortNumeric,
        LongInteger,
        Autonumeric,
        Hour,
        Date,
        DateTime,
        Rate,
        Sum,
        SumOfParts,
        Price,
        Measure,
        Measurement,
        MeasurementUnit,
        Quantity,
        Percentage,
        Percent,
        Float,
        Currency,
        Enum
    }

    /// <summary>
    /// Where the valid values of a user-defined field come from.
    /// </summary>
    public enum UdfValidValuesSource
    {
        None,
        FixedValidValues,
        LinkedTable,
        UdfTable
    }
}
