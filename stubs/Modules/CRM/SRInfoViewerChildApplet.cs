// Stand-in for the CRM module: the service request viewer, a small popup showing one request.
namespace Welririx.CRM
{
    using Welririx.Core;
    using Welririx.UI.Web;

    public class SRInfoViewerChildApplet : RecordViewerApplet
    {
        /// <summary>Shows the service request of the number.</summary>
        public Result InitView(int p_iServiceRequestNumber)
        {
            ServiceRequest l_oRequest = new ServiceRequest();
            l_oRequest.ServiceRequestNumber = p_iServiceRequestNumber;
            Result result = l_oRequest.LoadByKey();
            if (result.IsNoDataFound)
            {
                result += new Result(this, CommonResultCodes.NoDataFound, ResultSeverity.Error, "Service request " + p_iServiceRequestNumber + " does not exist.");
            }
            if (result.IsSuccess)
            {
                l_oRequest.RequestType.LoadByKey();
                l_oRequest.Address.LoadByKey();
                result += ShowRecord("Service Request " + p_iServiceRequestNumber,
                    "Request type", l_oRequest.RequestType.ProbCode + " " + l_oRequest.RequestType.Description,
                    "Status", l_oRequest.Status,
                    "Address", l_oRequest.Address.AddressLine,
                    "Position", l_oRequest.Position,
                    "Reader code", l_oRequest.ReaderCode,
                    "Problem code", l_oRequest.ProblemCode,
                    "Initiated", l_oRequest.InitiatedDateTime,
                    "Scheduled start", l_oRequest.ScheduledStartDateTime,
                    "Taken by", l_oRequest.TakenByEmployeeID,
                    "Priority", l_oRequest.Priority,
                    "Responsibility", l_oRequest.Responsibility,
                    "Resolved", l_oRequest.IsResolved ? "Yes" : "No",
                    "Resolved on", l_oRequest.ResolvedDateTime,
                    "Resolution", l_oRequest.ResolutionCode,
                    "Comments", l_oRequest.Comments);
            }
            return result;
        }
    }
}
