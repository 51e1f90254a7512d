<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterReadingsReviewExceptionTab" %>
<%-- The exception tab: the applet swaps the tab's summary (GridSummaryException.ascx) and grid (ExceptionGrid.ascx) into the two containers. --%>
<wx:UserControlContainer ID="UCCExceptionBreakUps" runat="server" />
<wx:UserControlContainer ID="UCCExceptionGrid" runat="server" />
