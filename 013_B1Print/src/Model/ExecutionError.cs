using System;

namespace B1Print.Model
{
    /// <summary>
    /// One error of a report run: what went wrong and the exception behind it.
    /// </summary>
    public class ExecutionError
    {
        public ExecutionError(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }

        public string Message { get; private set; }
        public Exception Exception { get; private set; }

        public override string ToString()
        {
            return Message;
        }
    }
}
