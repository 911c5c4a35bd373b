namespace MasterDataManager.Shared.Model
{
    /// <summary>
    /// Entry to be used in collections
    /// </summary>
    public class ResultEntry
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ResultEntry(bool success, string note, string ref1, string ref2, int? primaryKey = null)
        {
            PrimaryKey = primaryKey;
            Success = success;
            Note = note;
            Ref1 = ref1;
            Ref2 = ref2;
        }

        /// <summary>
        /// When success, holds the PrimaryKey object that was created / updated 
        /// </summary>
        public int? PrimaryKey { get; private set; }

        /// <summary>
        /// Success?
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// Reference 1 (e.g. CardCode)
        /// </summary>
        public string Ref1 { get; private set; }
        /// <summary>
        /// Reference 2 (e.g. Name)
        /// </summary>
        public string Ref2 { get; private set; }
        /// <summary>
        /// Message note
        /// </summary>
        public string Note { get; set; }

        public override string ToString()
        {
            // E.g. "Error - Duplicate code"; references and key are left out.
            return string.Format("{0} - {1}",
                                 Success ? "Success" : "Error",
                                 Note);
        }
    }
}
