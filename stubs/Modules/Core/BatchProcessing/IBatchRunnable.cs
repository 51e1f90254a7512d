// Stand-in for the suite's batch processing: what a component must do to run as a batch task.
namespace Welririx.Core.BatchProcessing
{
    /// <summary>A component the batch server runs: the task's moniker names it.</summary>
    public interface IBatchRunnable
    {
        /// <summary>Does the task's work for the condition (the task's Condition text).</summary>
        Result Run(string p_sCondition);
    }
}
