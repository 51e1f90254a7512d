// Stand-in for the suite's configuration: the configured batch tasks.
namespace Welririx.Core.BatchProcessing
{
    using System.Configuration;

    [ConfigurationCollection(typeof(TaskConfigElement), AddItemName = "task")]
    public class TasksConfigElement : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new TaskConfigElement();
        }

        protected override object GetElementKey(ConfigurationElement p_oElement)
        {
            return ((TaskConfigElement)p_oElement).Name;
        }
    }
}
