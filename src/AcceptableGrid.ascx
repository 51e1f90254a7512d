<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.AcceptableGrid" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<%-- The acceptable readings of the search: summary lines (built at run time into the group areas), the grid, the buttons. --%>
<wx:GroupArea id="gaReadingAcceptable" runat="server" />
<wx:GroupArea id="gaReadingAcceptableInner" runat="server" />
<wx:GroupArea id="gaReadingAcceptableError" runat="server" />
<wx:Label id="lblClearAll" runat="server" Text="Clear All" Handler="OnClickClearAll" ToolTip="Unselect all selected meter readings in list" />
<wx:Grid id="gdAcceptable" runat="server" KeyColumn="WaterMeterAnalysisKey">
    <wx:GridColumn id="gcException" runat="server" DataField="Exception" HeaderText="Exception" />
    <wx:GridColumn id="RouteId" runat="server" HeaderText="Route" />
    <wx:GridColumn id="IndexNo" runat="server" HeaderText="Index" />
    <wx:GridColumn id="Address" runat="server" HeaderText="Address" />
    <wx:GridColumn id="CurrentMeterId" runat="server" HeaderText="Meter" />
    <wx:GridColumn id="ReadingUnitType" runat="server" HeaderText="Unit Type" />
    <wx:GridColumn id="CurrentReading" runat="server" HeaderText="Current Reading" Handler="OnClickMeterReading" ArgumentFields="CurrentReadingKey" />
    <wx:GridColumn id="CurrentHighReading" runat="server" HeaderText="High Reading" />
    <wx:GridColumn id="CurrentReadingDate" runat="server" HeaderText="Read Date" />
    <wx:GridColumn id="CurrentUsage" runat="server" HeaderText="Current Usage" Handler="OnClickCurrentUsage" ArgumentFields="CurrentUsageReadingKeys" />
    <wx:GridColumn id="CurrentHighUsage" runat="server" HeaderText="High Usage" />
    <wx:GridColumn id="CompareReading" runat="server" HeaderText="Compare Reading" />
    <wx:GridColumn id="CompareHighReading" runat="server" HeaderText="Compare High Reading" />
    <wx:GridColumn id="CompareUsage" runat="server" HeaderText="Compare Usage" Handler="OnClickCompareUsage" ArgumentFields="CompareUsageReadingKeys" />
    <wx:GridColumn id="UsagePercentage" runat="server" HeaderText="Usage %" />
    <wx:GridColumn id="ReaderCode" runat="server" HeaderText="Reader Code" />
    <wx:GridColumn id="ProblemCode" runat="server" HeaderText="Problem Code" />
    <wx:GridColumn id="DefaultAction" runat="server" HeaderText="Default Action" Handler="OnClickDefaultActionLink" />
    <wx:GridColumn id="OtherAction" runat="server" HeaderText="Other Action" Handler="OnClickOtherActionLink" />
    <wx:GridColumn id="Approve" runat="server" HeaderText="Approve" Handler="OnClickApproveMeterReading" />
    <wx:GridColumn id="ReRead" runat="server" HeaderText="Re-read" Handler="OnZoomSRViewer" ArgumentFields="ReReadServiceRequestNo" />
    <wx:GridColumn id="OldestAccountNo" runat="server" HeaderText="Account" />
    <wx:GridColumn id="ExceptionDescription" runat="server" HeaderText="Error" />
    <wx:GridColumn id="IsReadingApproved" runat="server" HideAlways="true" />
    <wx:GridColumn id="ManualReviewFlag" runat="server" HideAlways="true" />
    <wx:GridColumn id="AccountKey" runat="server" DataField="OldestAccountKey" HideAlways="true" />
    <wx:GridColumn id="CompareReadingKey" runat="server" HideAlways="true" />
    <wx:GridColumn id="AddressKey" runat="server" HideAlways="true" />
    <wx:GridColumn id="CurrentEstimatedFlag" runat="server" HideAlways="true" />
    <wx:GridColumn id="KeyColumn" runat="server" HideAlways="true" />
</wx:Grid>
<wx:GroupBox id="gbGridAcceptable" runat="server">
    <wx:Button id="btnDefActionAcc" runat="server" Text="Default Action" Handler="OnClickDefaultActionButton" />
    <wx:Button id="btnEstimateAcc" runat="server" Text="Estimate" Handler="OnClickEstimateSelectedRows" />
    <wx:Button id="btnReReadAcc" runat="server" Text="Re-read" Handler="OnClickReReadSelectedRows" />
    <wx:Button id="btnApproveAcc" runat="server" Text="Approve" Handler="OnClickApproveSelectedRows" />
</wx:GroupBox>
