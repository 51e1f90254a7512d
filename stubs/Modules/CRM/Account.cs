// Stand-in for the billing module: the customer account a request is for (billing.account).
namespace Welririx.CRM
{
    using Welririx.Core.Business;

    /// <summary>A customer account at an address (billing.account).</summary>
    public class Account : BusinessComponent
    {
        protected override string TableName { get { return "billing.account"; } }

        protected override string KeyColumn { get { return "accountkey"; } }

        public int AccountKey { get; set; }
    }
}
