namespace SBO.Businesslogic
{
    /// <summary>
    /// The table and field a form item shows.
    /// </summary>
    public class DatabaseFieldInformation
    {
        public string Table { get; private set; }
        public string Field { get; private set; }

        public DatabaseFieldInformation(string table, string field)
        {
            Table = table;
            Field = field;
        }
    }
}
