namespace FunctionButtons.Model
{
    /// <summary>
    /// One element of a data launcher (@BOY_BUTTONS_DL): a described piece of data (a path, a URL,
    /// a number…) kept for a record (form type and key), in its place in the list.
    /// </summary>
    public class DataLauncherElement
    {
        public DataLauncherElement(string code, string description, string data, int sort)
        {
            Code = code;
            Description = description;
            Data = data;
            Sort = sort;
        }

        public string Code { get; private set; }

        public string Description { get; private set; }

        /// <summary>The data handed to a function in place of "$data".</summary>
        public string Data { get; private set; }

        /// <summary>The place in the list, from 1.</summary>
        public int Sort { get; private set; }
    }
}
