<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<%-- The readings with an exception problem code: summary lines (built at run time into the group areas), the grid, the buttons. --%>
<wx:GroupArea id="gaReadingProblemCode" runat="server" />
<wx:GroupArea id="gaReadingProblemCodeInner" runat="server" />
<wx:Grid id="gdProblemCode" runat="server" KeyColumn="WaterMeterAnalysisKey" CellKeyColumn="KeyColumn">
    <wx:GridColumn id="gcException" runat="server" DataField="Exception" HeaderText="Exception" />
    <wx:GridColumn id="RouteId" runat="server" HeaderText="Route" />
    <wx:GridColumn id="IndexNo" runat="server" HeaderText="Index" />
    <wx:GridColumn id="Address" runat="server" HeaderText="Address" />
    <wx:GridColumn id="CurrentMeterId" runat="server" HeaderText="Meter" />
    <wx:GridColumn id="CurrentReading" runat="server" HeaderText="Current Reading" Handler="OnClickMeterReading" ArgumentFields="CurrentReadingKey" />
    <wx:GridColumn id="CurrentReadingDate" runat="server" HeaderText="Read Date" />
    <wx:GridColumn id="CurrentUsage" runat="server" HeaderText="Current Usage" Handler="OnClickCurrentUsage" ArgumentFields="CurrentUsageReadingKeys" />
    <wx:GridColumn id="ProblemCode" runat="server" HeaderText="Problem Code" />
    <wx:GridColumn id="SerReq" runat="server" HeaderText="Service Request" Handler="OnClickProblemCodeServiceRequestLink" />
    <wx:GridColumn id="WorkOrder" runat="server" HeaderText="Work Order" Handler="OnClickProblemCodeWOLink" />
    <wx:GridColumn id="OldestAccountNo" runat="server" HeaderText="Account" />
    <wx:GridColumn id="KeyColumn" runat="server" HideAlways="true" />
</wx:Grid>
<wx:GroupBox id="gbGridProblemCode" runat="server">
    <wx:Button id="btnCreateSRPC" runat="server" Text="Create SR" Handler="OnClickCreateProblemCodeSRButton" />
    <wx:Button id="btnWorkOrderCreatePC" runat="server" Text="Create WO" Handler="OnClickCreateProblemCodeWOButton" />
</wx:GroupBox>
