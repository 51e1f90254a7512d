// Stand-in for the suite's batch processing: when a schedule runs (core_batchprocessing.timeschedule).
namespace Welririx.Core.BatchProcessing
{
    using System;
    using Welririx.Core.Business;
    using Welririx.Resources;

    public class TimeSchedule : BusinessComponent
    {
        protected override string TableName { get { return "core_batchprocessing.timeschedule"; } }

        protected override string KeyColumn { get { return "timeschedulekey"; } }

        public int TimeScheduleKey { get; set; }

        public TimeScheduleType ScheduleType { get; set; }

        public DateTime NextScheduleDate { get; set; }

        public DateTime StartingDate { get; set; }
    }
}
