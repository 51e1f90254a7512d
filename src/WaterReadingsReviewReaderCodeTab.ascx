<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterReadingsReviewReaderCodeTab" %>
<%-- The reader code tab: the applet swaps the tab's summary (GridSummaryReaderCode.ascx) and grid (ReaderCodeGrid.ascx) into the two containers. --%>
<wx:UserControlContainer ID="UCCReaderCodeBreakUps" runat="server" />
<wx:UserControlContainer ID="UCCReaderCodeGrid" runat="server" />
