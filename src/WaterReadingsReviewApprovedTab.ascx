<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterReadingsReviewApprovedTab" %>
<%-- The approved tab: the applet swaps the tab's summary (GridSummaryApproved.ascx) and grid (ApprovedGrid.ascx) into the two containers. --%>
<wx:UserControlContainer ID="UCCApprovedBreakUps" runat="server" />
<wx:UserControlContainer ID="UCCApprovedGrid" runat="server" />
