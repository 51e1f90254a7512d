// Stand-in for the suite's batch processing: a set of batch tasks.
namespace Welririx.Core.BatchProcessing
{
    using System.Collections;
    using Welririx.Core.Data;

    public interface ITaskCollection : IEnumerable
    {
        /// <summary>The most tasks Load loads; 0: no limit.</summary>
        int MaxRecords { get; set; }

        Result Load(DBOperativeCollection p_colWhere);
    }
}
