// Stand-in for the suite's resources: the kinds of time schedule of a batch task.
namespace Welririx.Resources
{
    /// <summary>When a batch schedule runs (core_batchprocessing.timeschedule.scheduletype).</summary>
    public enum TimeScheduleType
    {
        /// <summary>Run once, when it is enqueued.</summary>
        ManualBatch = 0
    }
}
