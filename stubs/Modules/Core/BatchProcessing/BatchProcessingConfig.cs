// Stand-in for the suite's configuration: the BATCHPROCESSING section (the batch tasks the suite knows).
namespace Welririx.Core.BatchProcessing
{
    using System.Configuration;

    /// <summary>&lt;BATCHPROCESSING&gt;&lt;tasks&gt;&lt;task name="..." taskType="..." /&gt;&lt;/tasks&gt;&lt;/BATCHPROCESSING&gt;</summary>
    public class BatchProcessingConfig : ConfigurationSection
    {
        [ConfigurationProperty("tasks")]
        public TasksConfigElement Tasks { get { return (TasksConfigElement)this["tasks"]; } }
    }
}
