// Stand-in for the suite's batch processing: a batch task.
namespace Welririx.Core.BatchProcessing
{
    using Welririx.Core.Business;

    /// <summary>A batch task: the component (moniker) to run and the condition to run it with.</summary>
    public interface ITask : IComponent, IReadOnlyComponent
    {
        int TaskKey { get; set; }

        string TaskName { get; set; }

        string Moniker { get; set; }

        /// <summary>The configured task type's number, as text.</summary>
        string TaskType { get; set; }

        string UccappletName { get; set; }

        string Condition { get; set; }

        /// <summary>The task's schedules (LoadByKey loads them).</summary>
        ScheduleCollection Schedule { get; }
    }
}
