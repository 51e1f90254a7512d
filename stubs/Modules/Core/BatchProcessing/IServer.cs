// Stand-in for the suite's batch processing: a batch server.
namespace Welririx.Core.BatchProcessing
{
    public interface IServer
    {
        int ServerKey { get; }

        bool IsDefault { get; }
    }
}
