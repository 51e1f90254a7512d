// Stand-in for the suite's batch processing: batch tasks (core_batchprocessing.task).
namespace Welririx.Core.BatchProcessing
{
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    public class TaskCollection : BusinessComponentCollection<Task>, ITaskCollection
    {
        public int MaxRecords { get; set; }

        /// <summary>Loads the tasks the conditions select, the latest first, at most MaxRecords of them.</summary>
        public new Result Load(DBOperativeCollection p_colWhere)
        {
            DBParameterCollection l_colParameters = new DBParameterCollection();
            return LoadWhere(p_colWhere.RenderWhere(l_colParameters), l_colParameters,
                "taskkey DESC" + (MaxRecords > 0 ? " LIMIT " + MaxRecords : ""));
        }
    }
}
