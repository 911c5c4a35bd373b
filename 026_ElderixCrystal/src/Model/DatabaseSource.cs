namespace Elderix.Crystal.Model
{
    /// <summary>
    /// The kind of database a report is logged on to.
    /// </summary>
    public enum DatabaseSource
    {
        Sql,
        Hana
    }
}
