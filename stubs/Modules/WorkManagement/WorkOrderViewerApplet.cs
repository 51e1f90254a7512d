// Stand-in for the work management module: the work order viewer, a small popup showing one work order.
namespace Welririx.WorkManagement
{
    using Welririx.Core;
    using Welririx.UI.Web;

    public class WorkOrderViewerApplet : RecordViewerApplet
    {
        /// <summary>Shows the work order of the number.</summary>
        public Result InitView(int p_iWorkOrderNumber)
        {
            WorkOrder l_oWorkOrder = new WorkOrder();
            l_oWorkOrder.WorkOrderNumber = p_iWorkOrderNumber;
            Result result = l_oWorkOrder.LoadByKey();
            if (result.IsNoDataFound)
            {
                result += new Result(this, CommonResultCodes.NoDataFound, ResultSeverity.Error, "Work order " + p_iWorkOrderNumber + " does not exist.");
            }
            if (result.IsSuccess)
            {
                l_oWorkOrder.Activity.LoadByKey();
                l_oWorkOrder.Address.LoadByKey();
                result += ShowRecord("Work Order " + p_iWorkOrderNumber,
                    "Activity", l_oWorkOrder.Activity.ActCode + " " + l_oWorkOrder.Activity.Description,
                    "Status", l_oWorkOrder.Status,
                    "Address", l_oWorkOrder.Address.AddressLine,
                    "Position", l_oWorkOrder.Position,
                    "Reader code", l_oWorkOrder.ReaderCode,
                    "Problem code", l_oWorkOrder.ProblemCode,
                    "Initiated", l_oWorkOrder.InitiatedDateTime,
                    "Scheduled start", l_oWorkOrder.ScheduledStartDateTime,
                    "Taken by", l_oWorkOrder.TakenByEmployeeID,
                    "Priority", l_oWorkOrder.Priority,
                    "Comments", l_oWorkOrder.Comments);
            }
            return result;
        }
    }
}
