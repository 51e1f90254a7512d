// Stand-in for the suite's batch processing: the batch servers (core_batchprocessing.server).
namespace Welririx.Core.BatchProcessing
{
    using Welririx.Core.Business;

    public class ServerCollection : BusinessComponentCollection<Server>, IServerCollection
    {
        IServer IServerCollection.this[int p_iIndex] { get { return this[p_iIndex]; } }
    }
}
