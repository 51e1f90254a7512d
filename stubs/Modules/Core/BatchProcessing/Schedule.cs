// Stand-in for the suite's batch processing: a schedule of a batch task (core_batchprocessing.schedule).
namespace Welririx.Core.BatchProcessing
{
    using System;
    using Welririx.Core.Business;

    public class Schedule : BusinessComponent, ISchedule
    {
        private readonly Task m_oTask = new Task();
        private readonly TimeSchedule m_oTimeSchedule = new TimeSchedule();
        private readonly Server m_oServer = new Server();

        protected override string TableName { get { return "core_batchprocessing.schedule"; } }

        protected override string KeyColumn { get { return "schedulekey"; } }

        public int ScheduleKey { get; set; }

        public Task Task { get { return m_oTask; } }

        public int TaskKey
        {
            get { return m_oTask.TaskKey; }
            set { m_oTask.TaskKey = value; }
        }

        public TimeSchedule TimeSchedule { get { return m_oTimeSchedule; } }

        public int TimeScheduleKey
        {
            get { return m_oTimeSchedule.TimeScheduleKey; }
            set { m_oTimeSchedule.TimeScheduleKey = value; }
        }

        public Server Server { get { return m_oServer; } }

        public int ServerKey
        {
            get { return m_oServer.ServerKey; }
            set { m_oServer.ServerKey = value; }
        }

        public BatchScheduleStatus ScheduleStatus { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public string StatusMessage { get; set; }
    }
}
