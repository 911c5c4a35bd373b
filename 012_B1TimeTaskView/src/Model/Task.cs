/*
 * Holds one task's data in memory between the wizard's input and storage. The constructor takes
 * every value as given, without checks, and ValidateTask checks them later. Id is the only public
 * setter, which lets AddTaskToUdo write back the DocEntry after storing the task. The remaining
 * properties are fixed once the task is built.
 */
using System;
using System.Collections.Generic;
using SBO.Businesslogic;

namespace B1TimeTask.Model
{
    /// <summary>
    /// A task that employees register time against, connected to one business partner or sales
    /// order. Id 0 means the task is not stored yet; once stored it is the task's DocEntry.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Null and default arguments are accepted here. DateTime.MinValue for a date, or 0 for an
        /// enum, mean nothing chosen and are caught by validation.
        /// </summary>
        public Task(int id, string name, string description, DateTime startDate, DateTime expectedBillingDate, double budgetHours,
                    ConnectedObject connectedObject, string itemCode, string itemName, string profitCentre, string dimension2,
                    string dimension3, string dimension4, string dimension5, string project, TaskType taskType, string internalRemark,
                    string externalRemark, BillingType billingType, BillingFormatType billingFormatType, B1Price fixedPrice,
                    B1Price usedHours, TaskStatus status, List<AllocatedEmployee> allocatedEmployees,
                    TransportRegistration transportRegistration, string transportItemCode,
                    TransportTimeRegistration transportTimeRegistration, string transportTimeItemCode, TaskOwner owner)
        {
            Id = id;
            Name = name;
            Description = description;
            StartDate = startDate;
            ExpectedBillingDate = expectedBillingDate;
            BudgetHours = budgetHours;
            ConnectedObject = connectedObject;
            ItemCode = itemCode;
            ItemName = itemName;
            ProfitCentre = profitCentre;
            // The profit centre is kept twice, so Dimensions[0] always equals ProfitCentre. The
            // array always has five entries, which AddTaskToUdo writes to dimension fields 1 to 5.
            Dimensions = new[] { profitCentre, dimension2, dimension3, dimension4, dimension5 };
            Project = project;
            TaskType = taskType;
            InternalRemark = internalRemark;
            ExternalRemark = externalRemark;
            BillingType = billingType;
            BillingFormatType = billingFormatType;
            FixedPrice = fixedPrice;
            UsedHours = usedHours;
            Status = status;
            // The list reference itself is kept, so later changes the caller makes to that list
            // show up in the task.
            AllocatedEmployees = allocatedEmployees;
            TransportRegistration = transportRegistration;
            TransportItemCode = transportItemCode;
            TransportTimeRegistration = transportTimeRegistration;
            TransportTimeItemCode = transportTimeItemCode;
            Owner = owner;
        }

        /// <summary>
        /// Stays at the value passed in until AddTaskToUdo stores the task and sets it to the
        /// DocEntry.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public DateTime StartDate { get; private set; }
        /// <summary>
        /// DateTime.MinValue means no date, and AddTaskToUdo then leaves the stored field empty.
        /// </summary>
        public DateTime ExpectedBillingDate { get; private set; }
        public double BudgetHours { get; private set; }
        public ConnectedObject ConnectedObject { get; private set; }
        public string ItemCode { get; private set; }
        public string ItemName { get; private set; }
        public string ProfitCentre { get; private set; }

        /// <summary>
        /// The five cost-accounting dimensions; the first is the profit centre.
        /// </summary>
        public string[] Dimensions { get; private set; }
        public string Project { get; private set; }
        public TaskType TaskType { get; private set; }
        public string InternalRemark { get; private set; }
        public string ExternalRemark { get; private set; }
        public BillingType BillingType { get; private set; }
        public BillingFormatType BillingFormatType { get; private set; }
        /// <summary>
        /// May be null; ValidateTask requires it, with a positive Price, only for fixed-price
        /// billing.
        /// </summary>
        public B1Price FixedPrice { get; private set; }
        public B1Price UsedHours { get; private set; }
        public TaskStatus Status { get; private set; }
        public List<AllocatedEmployee> AllocatedEmployees { get; private set; }
        public TransportRegistration TransportRegistration { get; private set; }
        public string TransportItemCode { get; private set; }
        public TransportTimeRegistration TransportTimeRegistration { get; private set; }
        public string TransportTimeItemCode { get; private set; }
        /// <summary>
        /// AddTaskToUdo stores Owner.Id as it stands.
        /// </summary>
        public TaskOwner Owner { get; private set; }
    }
}
