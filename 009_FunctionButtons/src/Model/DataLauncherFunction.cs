namespace FunctionButtons.Model
{
    /// <summary>
    /// A data launcher function (@BOY_BUTTONS_DLF): the program started with an element's data;
    /// "$data" in its arguments is replaced by the data. An empty code is a function not yet saved.
    /// </summary>
    public class DataLauncherFunction
    {
        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>The program, file or URL started.</summary>
        public string File { get; set; }

        public string Args { get; set; }
    }
}
