// Stand-in for the suite's batch processing: the client of the batch manager. Here the web process is the
// batch server: an enqueued schedule runs at once.
namespace Welririx.Core.BatchProcessing
{
    using System;

    public static class BatchManagerProxy
    {
        /// <summary>
        /// Runs the schedule's task now: creates the component of the task's moniker and runs it
        /// (IBatchRunnable) with the task's condition. The schedule records Running, then Completed
        /// or Failed with what the run reported.
        /// </summary>
        public static Result EnqueueWelririxBatchTask(ISchedule p_objSchedule)
        {
            Result result = p_objSchedule.Task.LoadByKey();
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                p_objSchedule.ScheduleStatus = BatchScheduleStatus.Running;
                p_objSchedule.StartDateTime = DateTime.Now;
                p_objSchedule.EndDateTime = NullDefault.DateTimeDefault;
                p_objSchedule.StatusMessage = NullDefault.StringDefault;
                result += p_objSchedule.Update();
                Result l_oRunResult;
                try
                {
                    IBatchRunnable l_objRunnable = (IBatchRunnable)ServerApplication.NewComponent(p_objSchedule.Task.Moniker);
                    l_oRunResult = l_objRunnable.Run(p_objSchedule.Task.Condition);
                }
                catch (Exception ex)
                {
                    l_oRunResult = new Result(typeof(BatchManagerProxy), CommonResultCodes.System, ResultSeverity.Error,
                        "Task " + p_objSchedule.Task.TaskName + " failed: " + ex.Message, ex);
                }
                p_objSchedule.ScheduleStatus = l_oRunResult.IsSuccess ? BatchScheduleStatus.Completed : BatchScheduleStatus.Failed;
                p_objSchedule.EndDateTime = DateTime.Now;
                p_objSchedule.StatusMessage = l_oRunResult.Description;
                result += p_objSchedule.Update();
                result += l_oRunResult;
            }
            else
            {
                result += new Result(typeof(BatchManagerProxy), CommonResultCodes.Unknown, ResultSeverity.Error,
                    "The schedule's task " + p_objSchedule.Task.TaskKey + " does not exist.");
            }
            return result;
        }
    }
}
