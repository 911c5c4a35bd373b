using System;

namespace B1TimeTask.Model
{
    /// <summary>
    /// Thrown when an employee id names no employee; the message is the id.
    /// </summary>
    public class EmployeeNotFoundException : Exception
    {
        public EmployeeNotFoundException(string message) : base(message)
        {
        }
    }
}
