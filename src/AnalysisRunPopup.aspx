<%@ Page Language="C#" AutoEventWireup="true" Inherits="Welririx.MeterManagement.Water.AnalysisRunPopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Analysis Run Popup</title></head>
<body>
<form id="form1" runat="server">
<%-- The analysis runs of the last 14 days; clicking a run's cycle picks it (OnSelectGridRow). --%>
<wx:NavigationBar id="nbanalysisPopup" runat="server">
    <wx:Button id="btnClose" runat="server" Text="Close" Handler="CloseView" />
</wx:NavigationBar>
<wx:Grid id="gdBatchRun" runat="server" KeyColumn="WaterMeterReadingBatchKey" Title="Recent Analysis Runs">
    <wx:GridColumn id="BatchDate" runat="server" HeaderText="Batch Date" />
    <wx:GridColumn id="Cycle" runat="server" HeaderText="Cycle" Handler="OnSelectGridRow" SelectsRow="true" />
    <wx:GridColumn id="gcReadingRoute" runat="server" HeaderText="Route" />
    <wx:GridColumn id="gcCompareOption" runat="server" HeaderText="Compare Option" />
    <wx:GridColumn id="WATERMETERREADINGBATCHKEY" runat="server" HideAlways="true" />
    <wx:GridColumn id="ROUTEKEY" runat="server" HideAlways="true" />
</wx:Grid>
</form>
</body>
</html>
