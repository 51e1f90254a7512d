<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterReadingsReviewEstimatedReadingDate" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Estimated Reading Date</title></head>
<body>
<form id="form1" runat="server">
<%-- The date of the estimated reading to add; OK hands it to the review screen, Cancel closes the window. --%>
<wx:NavigationBar id="nbEstimatedReading" runat="server">
    <wx:Button id="button1" runat="server" Text="OK" Handler="OnClickOkEstimatedReadingDate" />
    <wx:Button id="button2" runat="server" Text="Cancel" Handler="CloseModalView" />
</wx:NavigationBar>
<p><wx:Label id="lblText" runat="server" Text="Date of the estimated reading (yyyy-mm-dd):" /> <wx:EditBox id="ebEstimatedReadingDate" runat="server" /></p>
</form>
</body>
</html>
