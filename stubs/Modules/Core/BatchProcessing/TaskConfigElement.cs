// Stand-in for the suite's configuration: one configured batch task.
namespace Welririx.Core.BatchProcessing
{
    using System.Configuration;

    public class TaskConfigElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name { get { return (string)this["name"]; } }

        [ConfigurationProperty("taskType", IsRequired = true)]
        public BatchTaskType TaskType { get { return (BatchTaskType)this["taskType"]; } }
    }
}
