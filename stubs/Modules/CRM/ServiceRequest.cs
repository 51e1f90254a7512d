// Stand-in for the CRM module: a service request kept in crm.servicerequest.
namespace Welririx.CRM
{
    using System;
    using Welririx.AssetManagement.Water;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    /// <summary>
    /// A service request; the number is the key. A re-read request asks for a new reading of the
    /// meter position; there is one open re-read request a position at most.
    /// </summary>
    public class ServiceRequest : BusinessComponent, IServiceRequest
    {
        private const string m_sOPEN = "OPEN";
        private const string m_sCANCELLED = "CANCELLED";
        private readonly Address m_oAddress = new Address();
        private readonly Asset m_oAsset = new Asset();
        private readonly Account m_oAccount = new Account();
        private readonly Resolution m_oResolution = new Resolution();

        public ServiceRequest()
        {
            RequestType = new ProblemDefinition();
            Status = m_sOPEN;
        }

        protected override string TableName { get { return "crm.servicerequest"; } }

        protected override string KeyColumn { get { return "servicerequestnumber"; } }

        public int ServiceRequestNumber { get; set; }

        public ProblemDefinition RequestType { get; set; }

        public int ProbKey
        {
            get { return RequestType.ProbKey; }
            set { RequestType = new ProblemDefinition { ProbKey = value }; }
        }

        public Address Address { get { return m_oAddress; } }

        public int AddressKey
        {
            get { return m_oAddress.AddressKey; }
            set { m_oAddress.AddressKey = value; }
        }

        public int Position { get; set; }

        public Asset Asset { get { return m_oAsset; } }

        public int AssetKey
        {
            get { return m_oAsset.AssetKey; }
            set { m_oAsset.AssetKey = value; }
        }

        public Account Account { get { return m_oAccount; } }

        public int AccountKey
        {
            get { return m_oAccount.AccountKey; }
            set { m_oAccount.AccountKey = value; }
        }

        public string ReaderCode { get; set; }

        public string ProblemCode { get; set; }

        public DateTime InitiatedDateTime { get; set; }

        public DateTime ScheduledStartDateTime { get; set; }

        public Employee TakenBy { get; set; }

        public string TakenByEmployeeID
        {
            get { return TakenBy == null ? null : TakenBy.EmployeeID; }
            set { TakenBy = new Employee(value); }
        }

        public string Priority { get; set; }

        public string Responsibility { get; set; }

        public string Comments { get; set; }

        public string Status { get; set; }

        public bool IsReRead { get; set; }

        public bool IsResolved { get; set; }

        public DateTime ResolvedDateTime { get; set; }

        public Resolution Resolution { get { return m_oResolution; } }

        public string ResolutionCode
        {
            get { return m_oResolution.Code; }
            set { m_oResolution.Code = value; }
        }

        /// <summary>
        /// Adds the request as the re-read request of the meter position, unless an open one is
        /// there already.
        /// </summary>
        public Result AddReadingReviewReReadServiceRequest(int p_iAddressKey, int p_iPosition)
        {
            Result result = Result.Success;
            int l_iOpenRequest = OpenReReadRequest(p_iAddressKey, p_iPosition);
            if (l_iOpenRequest > 0)
            {
                result += new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error,
                    "Re-read service request " + l_iOpenRequest + " is already open for this meter position.");
            }
            else
            {
                AddressKey = p_iAddressKey;
                Position = p_iPosition;
                IsReRead = true;
                Status = m_sOPEN;
                result += Add();
            }
            return result;
        }

        /// <summary>Saves the request (loaded, with its resolution set) as the cancelled re-read request of the meter position.</summary>
        public Result CancelReadingReviewReReadServiceRequest(int p_iAddressKey, int p_iPosition)
        {
            Result result = Result.Success;
            if (!IsLoaded || !IsReRead || AddressKey != p_iAddressKey || Position != p_iPosition)
            {
                result += new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error,
                    "Service request " + ServiceRequestNumber + " is not the re-read request of this meter position.");
            }
            else
            {
                IsResolved = true;
                Status = m_sCANCELLED;
                result += Update();
            }
            return result;
        }

        /// <summary>The number of the open re-read request of the meter position; 0 when none.</summary>
        private int OpenReReadRequest(int p_iAddressKey, int p_iPosition)
        {
            DBParameterCollection l_colParameters = new DBParameterCollection();
            string l_sSql = "SELECT servicerequestnumber FROM " + TableName + " WHERE isreread = 'Y' AND isresolved = 'N' AND addresskey = "
                + l_colParameters.AddValue(p_iAddressKey) + " AND position = " + l_colParameters.AddValue(p_iPosition);
            return Converter.CastToInt(DataServices.ExecScalar(GetProvider(), l_sSql, l_colParameters));
        }

        public Result BeginTransaction(string p_sTransactionID)
        {
            return GetProvider().BeginTransaction(p_sTransactionID);
        }

        public Result CommitTransaction(string p_sTransactionID)
        {
            return GetProvider().Commit(p_sTransactionID);
        }

        public Result RollBackTransaction(string p_sTransactionID)
        {
            return GetProvider().Rollback(p_sTransactionID);
        }
    }
}
