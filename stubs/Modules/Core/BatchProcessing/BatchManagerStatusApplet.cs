// Stand-in for the suite's batch processing: the batch manager status screen, a small popup showing the last run of a task.
namespace Welririx.Core.BatchProcessing
{
    using Welririx.UI.Web;

    public class BatchManagerStatusApplet : RecordViewerApplet
    {
        /// <summary>Shows the state of the task's latest schedule on the server (in a popup, modal or not).</summary>
        public Result InitView(int p_iTaskKey, int p_iServerKey, bool p_bModal)
        {
            Task l_oTask = new Task();
            l_oTask.TaskKey = p_iTaskKey;
            Result result = l_oTask.LoadByKey();
            result += l_oTask.Schedule.LoadByKey();
            Schedule l_oSchedule = null;
            foreach (Schedule l_oTaskSchedule in l_oTask.Schedule)
            {
                if (l_oSchedule == null && l_oTaskSchedule.ServerKey == p_iServerKey)
                {
                    l_oSchedule = l_oTaskSchedule;
                }
            }
            if (result.IsSuccess && l_oSchedule == null)
            {
                result += new Result(this, CommonResultCodes.NoDataFound, ResultSeverity.Error, "Batch task " + p_iTaskKey + " has no schedule on server " + p_iServerKey + ".");
            }
            if (result.IsSuccess)
            {
                l_oSchedule.Server.LoadByKey();
                result += ShowRecord("Batch Task " + l_oTask.TaskName,
                    "Task", l_oTask.TaskKey,
                    "Server", l_oSchedule.Server.ServerName,
                    "Status", l_oSchedule.ScheduleStatus,
                    "Started", l_oSchedule.StartDateTime,
                    "Ended", l_oSchedule.EndDateTime,
                    "Message", l_oSchedule.StatusMessage);
            }
            return result;
        }
    }
}
