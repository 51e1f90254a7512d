// Stand-in for the suite's batch processing: the state of a batch schedule.
namespace Welririx.Core.BatchProcessing
{
    /// <summary>The state of a schedule (core_batchprocessing.schedule.schedulestatus).</summary>
    public enum BatchScheduleStatus
    {
        Ready,
        Running,
        Completed,
        Failed
    }
}
