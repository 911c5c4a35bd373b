using System;

namespace SBO.DataAccess
{
    /// <summary>
    /// The first row of a query, its columns read by name.
    /// </summary>
    public interface IDataLayerRecord : IDisposable
    {
        bool HasRow { get; }
        string GetValueAsString(string uid);
        int GetValueAsInteger(string uid);
        double GetValueAsDouble(string uid);
        decimal GetValueAsDecimal(string uid);
        DateTime GetValueAsDateTime(string uid);
        bool GetValueAsBoolean(string uid);
        void Close();
    }
}
