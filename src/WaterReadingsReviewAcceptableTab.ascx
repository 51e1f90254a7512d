<%@ Control Language="C#" %>
<%-- The acceptable tab: the applet swaps the tab's summary (GridSummaryAcceptable.ascx) and grid (AcceptableGrid.ascx) into the two containers. --%>
<wx:UserControlContainer ID="UCCAcceptableBreakUps" runat="server" />
<wx:UserControlContainer ID="UCCAcceptableGrid" runat="server" />
