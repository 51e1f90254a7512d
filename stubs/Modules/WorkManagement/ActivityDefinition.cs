// Stand-in for the work management module: a work order activity (activity definition).
namespace Welririx.WorkManagement
{
    using Welririx.Core.Business;

    /// <summary>A work order activity (workmanagement.actdefn).</summary>
    public class ActivityDefinition : BusinessComponent
    {
        protected override string TableName { get { return "workmanagement.actdefn"; } }

        protected override string KeyColumn { get { return "actkey"; } }

        public int ActKey { get; set; }

        public string ActCode { get; set; }

        public string Description { get; set; }

        public string Priority { get; set; }

        /// <summary>The activity's code.</summary>
        public string ActivityCode { get { return ActCode; } }
    }
}
