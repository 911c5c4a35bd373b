namespace MasterDataManager.LRF
{
    /// <summary>
    /// Texts of the metadata manager (import and export of tables, fields, keys and objects).
    /// </summary>
    public static partial class Translation
    {
        public static string AlreadyExists = "Already exists";
        public static string Created = "Created";
        public static string Failed = "Failed";
        public static string Result = "Result";
        public static string Type = "Type";
        public static string UserDefinedField = "User-defined field";
        public static string UserDefinedKey = "User-defined key";
        public static string UserDefinedObject = "User-defined object";
        public static string UserDefinedTable = "User-defined table";
    }
}
