// Stand-in for the suite's batch processing: a schedule of a batch task on a server.
namespace Welririx.Core.BatchProcessing
{
    using System;
    using Welririx.Core.Business;

    /// <summary>One run of a task: its time schedule, server and state.</summary>
    public interface ISchedule : IComponent, IReadOnlyComponent
    {
        Task Task { get; }

        TimeSchedule TimeSchedule { get; }

        Server Server { get; }

        BatchScheduleStatus ScheduleStatus { get; set; }

        DateTime StartDateTime { get; set; }

        DateTime EndDateTime { get; set; }

        /// <summary>What the run reported.</summary>
        string StatusMessage { get; set; }
    }
}
