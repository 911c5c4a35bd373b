using System.Collections.Generic;
using System.Linq;

namespace SBO.Businesslogic
{
    /// <summary>
    /// The findings of a check before a record is saved: valid when there are none.
    /// </summary>
    public class ValidationResult : List<ValidationResultEntry>
    {
        public bool IsValid
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// The messages, one a line.
        /// </summary>
        public override string ToString()
        {
            return string.Join("\n", this.Select(x => x.Message));
        }
    }

    /// <summary>
    /// One finding of a check.
    /// </summary>
    public class ValidationResultEntry
    {
        public ValidationResultEntry(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
