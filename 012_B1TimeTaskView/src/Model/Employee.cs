namespace B1TimeTask.Model
{
    /// <summary>
    /// An employee of the company's employee master data (OHEM).
    /// </summary>
    public class Employee
    {
        public Employee(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>
    /// An employee allocated to a task with the hours planned for them.
    /// </summary>
    public class AllocatedEmployee
    {
        public AllocatedEmployee(Employee employee, double hours)
        {
            Employee = employee;
            Hours = hours;
        }

        public Employee Employee { get; private set; }
        public double Hours { get; private set; }
    }

    /// <summary>
    /// The user who owns a task; -1 stands for no owner.
    /// </summary>
    public class TaskOwner
    {
        public TaskOwner(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>
    /// A task type of @BOY_38_TTYPE.
    /// </summary>
    public class TaskType
    {
        public TaskType(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; private set; }
        public string Name { get; private set; }
    }
}
