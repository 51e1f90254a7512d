// Stand-in for the work management module: a work order kept in workmanagement.workorder.
namespace Welririx.WorkManagement
{
    using System;
    using Welririx.AssetManagement.Water;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>A work order; the number is the key.</summary>
    public class WorkOrder : BusinessComponent
    {
        private readonly Address m_oAddress = new Address();

        public WorkOrder()
        {
            Activity = new ActivityDefinition();
            Status = "OPEN";
        }

        protected override string TableName { get { return "workmanagement.workorder"; } }

        protected override string KeyColumn { get { return "workordernumber"; } }

        public int WorkOrderNumber { get; set; }

        public ActivityDefinition Activity { get; set; }

        public int ActKey
        {
            get { return Activity.ActKey; }
            set { Activity = new ActivityDefinition { ActKey = value }; }
        }

        public Address Address { get { return m_oAddress; } }

        public int AddressKey
        {
            get { return m_oAddress.AddressKey; }
            set { m_oAddress.AddressKey = value; }
        }

        public int Position { get; set; }

        public int AssetKey { get; set; }

        public int AccountKey { get; set; }

        public string ReaderCode { get; set; }

        public string ProblemCode { get; set; }

        public DateTime InitiatedDateTime { get; set; }

        public DateTime ScheduledStartDateTime { get; set; }

        public Employee TakenBy { get; set; }

        public string TakenByEmployeeID
        {
            get { return TakenBy == null ? null : TakenBy.EmployeeID; }
            set { TakenBy = new Employee(value); }
        }

        public string Priority { get; set; }

        public string Comments { get; set; }

        public string Status { get; set; }
    }
}
