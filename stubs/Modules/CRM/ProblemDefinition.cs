// Stand-in for the CRM module: a service request type (problem definition).
namespace Welririx.CRM
{
    using Welririx.Core.Business;

    /// <summary>A service request type with its priority and responsibility (crm.probdefn).</summary>
    public class ProblemDefinition : BusinessComponent
    {
        protected override string TableName { get { return "crm.probdefn"; } }

        protected override string KeyColumn { get { return "probkey"; } }

        public int ProbKey { get; set; }

        public string ProbCode { get; set; }

        public string Description { get; set; }

        public string Priority { get; set; }

        public string Responsibility { get; set; }

        /// <summary>The request type's code.</summary>
        public string RequestType { get { return ProbCode; } }
    }
}
