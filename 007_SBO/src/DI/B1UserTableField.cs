using System;
using System.Globalization;
using SAPbobsCOM;
using SBO.Businesslogic;

namespace SBO.DI
{
  /// <summary>
  /// One field of a user-table record, read and written as the type the caller asks for. Empty
  /// values read as 0 or DateTime.MinValue; booleans are stored as "Y"/"N", times as HHMM.
  /// </summary>
  public class B1UserTableField
  {
    private readonly Field _field;

    public B1UserTableField(Field field)
    {
      _field = field;
    }

    /// <summary>
    /// The field's largest length.
    /// </summary>
    public int Size
    {
      get { return _field.Size; }
    }

    public object Value
    {
      get { return _field.Value; }
      set { _field.Value = value; }
    }

    public string ValueAsString
    {
      get { return Convert.ToString(_field.Value, CultureInfo.InvariantCulture); }
      set { _field.Value = value; }
    }

    public int ValueAsInteger
    {
      get { return string.IsNullOrEmpty(ValueAsString) ? 0 : Convert.ToInt32(_field.Value, CultureInfo.InvariantCulture); }
      set { _field.Value = value; }
    }

    public double ValueAsDouble
    {
      get { return string.IsNullOrEmpty(ValueAsString) ? 0 : Convert.ToDouble(_field.Value, CultureInfo.InvariantCulture); }
      set { _field.Value = value; }
    }

    public decimal ValueAsDecimal
    {
      get { return string.IsNullOrEmpty(ValueAsString) ? 0 : Convert.ToDecimal(_field.Value, CultureInfo.InvariantCulture); }
      set { _field.Value = value; }
    }

    /// <summary>
    /// An empty date, or the client's empty date 1899-12-30, reads as DateTime.MinValue, which is
    /// also written as an empty date.
    /// </summary>
    public DateTime ValueAsDateTimeEx
    {
      get
      {
        if (string.IsNullOrEmpty(ValueAsString))
          return DateTime.MinValue;
        var value = Convert.ToDateTime(_field.Value, CultureInfo.InvariantCulture);
        return value == new DateTime(1899, 12, 30) ? DateTime.MinValue : value;
      }
      set { _field.Value = value == DateTime.MinValue ? (object)null : value; }
    }

    public B1Time ValueAsB1Time
    {
      get { return new B1Time(ValueAsString.PadLeft(4, '0')); }
      set { _field.Value = value.Hour * 100 + value.Minute; }
    }

    public bool ValueAsBool
    {
      get { return ValueAsString.ToUpperInvariant() == "Y"; }
      set { _field.Value = value ? "Y" : "N"; }
    }
  }
}
