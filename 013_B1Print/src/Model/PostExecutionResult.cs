using System.Collections.Generic;

namespace B1Print.Model
{
    /// <summary>
    /// What a run queues for after its actions: the e-mails to send and the SQL actions to run.
    /// </summary>
    public class PostExecutionResult
    {
        public PostExecutionResult()
        {
            CreatedEmails = new List<CreatedEmail>();
            SqlActions = new List<SqlAction>();
        }

        public List<CreatedEmail> CreatedEmails { get; private set; }
        public List<SqlAction> SqlActions { get; private set; }
        public EventParameters EventParameters { get; set; }
    }
}
