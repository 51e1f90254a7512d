// Stand-in for the suite's batch processing: the schedules of a batch task (core_batchprocessing.schedule).
namespace Welririx.Core.BatchProcessing
{
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    public class ScheduleCollection : BusinessComponentCollection<Schedule>
    {
        public int TaskKey { get; set; }

        /// <summary>Loads the schedules of the task TaskKey, the latest first.</summary>
        public Result LoadByKey()
        {
            DBParameterCollection l_colParameters = new DBParameterCollection();
            return LoadWhere("taskkey = " + l_colParameters.AddValue(TaskKey), l_colParameters, "schedulekey DESC");
        }
    }
}
