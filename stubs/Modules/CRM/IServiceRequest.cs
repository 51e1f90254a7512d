// Stand-in for the CRM module: a service request.
namespace Welririx.CRM
{
    using System;
    using Welririx.AssetManagement.Water;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>A customer service request at an address (and meter position).</summary>
    public interface IServiceRequest : IComponent, IReadOnlyComponent
    {
        int ServiceRequestNumber { get; set; }

        ProblemDefinition RequestType { get; set; }

        Address Address { get; }

        Asset Asset { get; }

        Account Account { get; }

        DateTime InitiatedDateTime { get; set; }

        DateTime ScheduledStartDateTime { get; set; }

        Employee TakenBy { get; set; }

        string Priority { get; set; }

        string Responsibility { get; set; }

        string Comments { get; set; }

        bool IsResolved { get; set; }

        DateTime ResolvedDateTime { get; set; }

        Resolution Resolution { get; }

        Result AddReadingReviewReReadServiceRequest(int p_iAddressKey, int p_iPosition);

        Result CancelReadingReviewReReadServiceRequest(int p_iAddressKey, int p_iPosition);

        Result BeginTransaction(string p_sTransactionID);

        Result CommitTransaction(string p_sTransactionID);

        Result RollBackTransaction(string p_sTransactionID);
    }
}
