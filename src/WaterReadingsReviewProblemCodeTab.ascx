<%@ Control Language="C#" AutoEventWireup="true" Inherits="Welririx.MeterManagement.Water.WaterReadingsReviewProblemCodeTab" %>
<%-- The problem code tab: the applet swaps the tab's summary (GridSummaryProblemCode.ascx) and grid (ProblemCodeGrid.ascx) into the two containers. --%>
<wx:UserControlContainer ID="UCCProblemCodeBreakUps" runat="server" />
<wx:UserControlContainer ID="UCCProblemCodeGrid" runat="server" />
