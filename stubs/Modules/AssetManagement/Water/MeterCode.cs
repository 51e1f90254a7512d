// Stand-in for the water asset management module: a reader or problem code with the requests it raises.
namespace Welririx.AssetManagement.Water
{
    using Welririx.Core.Business;
    using Welririx.CRM;
    using Welririx.WorkManagement;

    /// <summary>
    /// A code noted on a reading. RequestType: the default service request type; WOActivity: the
    /// default work order activity.
    /// </summary>
    public abstract class MeterCode : BusinessComponent
    {
        private readonly ProblemDefinition m_oRequestType = new ProblemDefinition();
        private readonly ActivityDefinition m_oWOActivity = new ActivityDefinition();

        protected override string KeyColumn { get { return "code"; } }

        public string Code { get; set; }

        public int DefSRProbKey
        {
            get { return m_oRequestType.ProbKey; }
            set { m_oRequestType.ProbKey = value; }
        }

        public int ActKey
        {
            get { return m_oWOActivity.ActKey; }
            set { m_oWOActivity.ActKey = value; }
        }

        /// <summary>The default service request type, loaded when first asked for.</summary>
        public ProblemDefinition RequestType
        {
            get
            {
                if (!m_oRequestType.IsLoaded) m_oRequestType.LoadByKey();
                return m_oRequestType;
            }
        }

        /// <summary>The default work order activity, loaded when first asked for.</summary>
        public ActivityDefinition WOActivity
        {
            get
            {
                if (!m_oWOActivity.IsLoaded) m_oWOActivity.LoadByKey();
                return m_oWOActivity;
            }
        }
    }
}
