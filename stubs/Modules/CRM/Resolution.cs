// Stand-in for the CRM module: how a service request was resolved.
namespace Welririx.CRM
{
    using Welririx.Core.Business;

    /// <summary>A resolution code of service requests (crm.resolution).</summary>
    public class Resolution : BusinessComponent
    {
        protected override string TableName { get { return "crm.resolution"; } }

        protected override string KeyColumn { get { return "code"; } }

        public string Code { get; set; }
    }
}
