<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterReadingsReviewUsageReadingsDetail" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Usage Readings</title></head>
<body>
<form id="form1" runat="server">
<%-- The readings that make up a usage: the grid shows the applet's "MeterReadings" collection. --%>
<wx:NavigationBar id="nbUsageReadingDetails" runat="server">
    <wx:Button id="button1" runat="server" Text="Close" Handler="CloseView" />
</wx:NavigationBar>
<wx:GroupArea id="gaUsageReadings" runat="server">
<wx:Grid id="grdUsageReadings" runat="server" KeyColumn="ReadingKey" ComponentID="MeterReadings">
    <wx:GridColumn id="gcMeterId" runat="server" DataField="WaterMeter.Asset.MeterID" HeaderText="Meter" />
    <wx:GridColumn id="gcReadingDate" runat="server" DataField="ReadingDateTime" HeaderText="Reading Date" />
    <wx:GridColumn id="gcReading" runat="server" DataField="Reading" HeaderText="Reading" />
    <wx:GridColumn id="gcUsage" runat="server" DataField="Usage" HeaderText="Usage" />
    <wx:GridColumn id="gcBillable" runat="server" DataField="BillableUsage" HeaderText="Billable Usage" />
    <wx:GridColumn id="gcReaderCode" runat="server" DataField="ReaderCode" HeaderText="Reader Code" />
    <wx:GridColumn id="gcCycle" runat="server" DataField="IsCycle" HeaderText="Cycle Reading" />
    <wx:GridColumn id="gcEstimate" runat="server" DataField="IsEstimate" HeaderText="Estimated" />
    <wx:GridColumn id="gcReadingKey" runat="server" DataField="ReadingKey" HeaderText="Reading Key" />
    <wx:GridColumn id="gcInitial" runat="server" DataField="IsInitial" HideAlways="true" />
</wx:Grid>
</wx:GroupArea>
</form>
</body>
</html>
