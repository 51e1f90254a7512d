// Stand-in for the suite's batch processing: the batch servers.
namespace Welririx.Core.BatchProcessing
{
    using System.Collections;

    public interface IServerCollection : IEnumerable
    {
        Result Load();

        int Count { get; }

        IServer this[int p_iIndex] { get; }
    }
}
