namespace B1TimeTask
{
    /// <summary>
    /// Names of the module's user-defined tables, fields and objects; changing a value breaks the
    /// link to data already stored under the old name.
    /// </summary>
    public struct Tables
    {
        /// <summary>
        /// The tasks: a document object, so each task is numbered by its DocEntry.
        /// </summary>
        public struct Task
        {
            public const string Uid = "BOY_38_TASK";
            public struct Fields
            {
                public const string Name = "BOY_NAME";
                public const string Description = "BOY_DESC";
                public const string StartDate = "BOY_START";
                public const string ExpectedBillingDate = "BOY_EXPB";
                public const string BudgetHours = "BOY_BUDH";
                public const string ConnectedObjectType = "BOY_COTY";
                public const string ConnectedObjectId = "BOY_COID";
                public const string CardCode = "BOY_CARD";
                public const string ItemCode = "BOY_ITEM";
                /// <summary>
                /// Dimension 1 to 5 are BOY_OCR1 to BOY_OCR5; dimension 1 is the profit centre.
                /// </summary>
                public const string DimensionPrefix = "BOY_OCR";
                public const string Project = "BOY_PROJ";
                public const string TaskType = "BOY_TTYP";
                public const string InternalRemark = "BOY_IREM";
                public const string ExternalRemark = "BOY_EREM";
                public const string BillingType = "BOY_BTYP";
                public const string BillingFormatType = "BOY_BFMT";
                public const string FixedPrice = "BOY_FPRC";
                public const string FixedPriceCurrency = "BOY_FCUR";
                public const string Status = "BOY_STAT";
                public const string Owner = "BOY_OWNR";
                public const string TransportRegistration = "BOY_TRAN";
                public const string TransportItemCode = "BOY_TRIT";
                public const string TransportTimeRegistration = "BOY_TTRN";
                public const string TransportTimeItemCode = "BOY_TTIT";
            }
        }

        /// <summary>
        /// The employees allocated to a task: the lines of the task object.
        /// </summary>
        public struct AllocatedEmployee
        {
            public const string Uid = "BOY_38_TASKE";
            public struct Fields
            {
                public const string EmployeeId = "BOY_EMP";
                public const string Hours = "BOY_HOUR";
            }
        }

        /// <summary>
        /// The task types (Code and Name only), kept by the user in the client's table window.
        /// </summary>
        public struct TaskType
        {
            public const string Uid = "BOY_38_TTYPE";
        }
    }
}
