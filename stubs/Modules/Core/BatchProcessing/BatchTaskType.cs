// Stand-in for the suite's batch processing: the kinds of batch task named in the configuration.
namespace Welririx.Core.BatchProcessing
{
    /// <summary>The type of a configured batch task (BATCHPROCESSING section, task taskType).</summary>
    public enum BatchTaskType
    {
        MeterReading = 1
    }
}
