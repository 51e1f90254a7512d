// Stand-in for the suite's batch processing: a batch task (core_batchprocessing.task).
namespace Welririx.Core.BatchProcessing
{
    using Welririx.Core.Business;

    public class Task : BusinessComponent, ITask
    {
        private readonly ScheduleCollection m_colSchedule = new ScheduleCollection();

        protected override string TableName { get { return "core_batchprocessing.task"; } }

        protected override string KeyColumn { get { return "taskkey"; } }

        public int TaskKey { get; set; }

        public string TaskName { get; set; }

        public string Moniker { get; set; }

        public string TaskType { get; set; }

        public string UccappletName { get; set; }

        public string Condition { get; set; }

        public ScheduleCollection Schedule
        {
            get
            {
                m_colSchedule.TaskKey = TaskKey;
                return m_colSchedule;
            }
        }
    }
}
