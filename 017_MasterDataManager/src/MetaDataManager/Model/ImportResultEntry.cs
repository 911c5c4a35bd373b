namespace MasterDataManager.MetaDataManager.Model
{
    /// <summary>
    /// The outcome of importing one table, field, key or object, with the error when it failed.
    /// </summary>
    public class ImportResultEntry
    {
        public ImportResultEntry(string type, string name, ImportResult importResult, string message)
        {
            Type = type;
            Name = name;
            ImportResult = importResult;
            Message = message;
        }

        public string Type { get; private set; }
        public string Name { get; private set; }
        public ImportResult ImportResult { get; private set; }
        public string Message { get; private set; }
    }
}
