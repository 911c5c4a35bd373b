using System.Collections.Generic;

namespace B1Print.Model
{
    /// <summary>
    /// The outcome of a report run: whether a configuration line ran, its errors, whether the
    /// document is to be marked as printed, and whether the run was blocked (with the reason).
    /// </summary>
    public class ExecutionResult
    {
        public ExecutionResult(bool executed, List<ExecutionError> errors, EventParameters eventParameters)
            : this(executed, errors, false, eventParameters)
        {
        }

        public ExecutionResult(bool executed, List<ExecutionError> errors, bool markAsPrinted, EventParameters eventParameters)
        {
            Executed = executed;
            Errors = errors ?? new List<ExecutionError>();
            MarkAsPrinted = markAsPrinted;
            EventParameters = eventParameters;
        }

        public bool Executed { get; private set; }
        public List<ExecutionError> Errors { get; private set; }
        public bool MarkAsPrinted { get; private set; }
        public EventParameters EventParameters { get; private set; }
        public bool Blocked { get; set; }
        public string BlockedMessage { get; set; }
    }
}
