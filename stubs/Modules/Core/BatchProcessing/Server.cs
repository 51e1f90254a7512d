// Stand-in for the suite's batch processing: a batch server (core_batchprocessing.server).
namespace Welririx.Core.BatchProcessing
{
    using Welririx.Core.Business;

    public class Server : BusinessComponent, IServer
    {
        protected override string TableName { get { return "core_batchprocessing.server"; } }

        protected override string KeyColumn { get { return "serverkey"; } }

        public int ServerKey { get; set; }

        public string ServerName { get; set; }

        public bool IsDefault { get; set; }
    }
}
