namespace B1Print.Model
{
    /// <summary>
    /// Which database a report reads: the one stored in the report, this company's database, or
    /// this database through a compatible connection. Stored as its number in U_BOY_SOURCE. The
    /// names the import (Report) and the startup wizard (HanaDatabase, SqlServer2005) use point at
    /// the same values.
    /// </summary>
    public enum ReportDatasource
    {
        AsInReport = 0,
        ThisDatabase = 1,
        ThisDatabaseCompatibleConnection = 2,
        Report = AsInReport,
        HanaDatabase = ThisDatabase,
        SqlServer2005 = ThisDatabase
    }
}
