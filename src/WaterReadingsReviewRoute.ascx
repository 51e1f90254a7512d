<%@ Control Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterReadingsReviewRoute" %>
<%-- The route list of the search; the applet fills it with "All" (value 1) and the routes of the chosen cycle. --%>
<wx:DropDownBox ID="ddlRoute" runat="server" />
