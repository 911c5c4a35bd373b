namespace UniversalFunctions
{
    /// <summary>
    /// Menu unique ids of the universal-function batch screens. The batch menu id is also the
    /// object type of the batch setup (UDO BOY_41_UFBATCH), which the batch setup form is bound to.
    /// </summary>
    public struct MenuId
    {
        /// <summary>Opens the batch setup (BatchConfigurationForm).</summary>
        public const string UniversalFunctionBatch = "BOY_41_UFBATCH";

        /// <summary>Opens the batch runner (BatchRunForm).</summary>
        public const string UniversalFunctionBatchRunner = "BOY_41_UFBATCHRUN";
    }
}
