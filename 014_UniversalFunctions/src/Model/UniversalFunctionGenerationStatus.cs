namespace UniversalFunctions.Model
{
    /// <summary>
    /// The outcome of a batch run for one record: its key, whether it went well and what was
    /// reported.
    /// </summary>
    public class UniversalFunctionGenerationStatus
    {
        /// <summary>
        /// The outcome for the record with the key.
        /// </summary>
        public UniversalFunctionGenerationStatus(string key, bool success, string message)
        {
            Key = key;
            Success = success;
            Message = message;
        }

        /// <summary>
        /// The key of the record (empty when the run as a whole failed).
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Whether the record went well.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// What was reported for the record.
        /// </summary>
        public string Message { get; private set; }
    }
}
