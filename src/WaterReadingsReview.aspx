<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.MeterManagement.Water.WaterReadingsReview" %>
<%-- The Water Readings Review screen: search fields, navigation bar, and the five tabs the applet fills (FillTab). --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Water Readings Review</title>
</head>
<body>
<form id="form1" runat="server">
    <wx:NavigationBar ID="nbReadingsReview" runat="server">
        <wx:Button ID="btnSearch" runat="server" Text="Search" Handler="OnClickSearch" />
        <wx:Button ID="button1" runat="server" Text="Clear" Handler="OnClickClear" />
        <wx:Button ID="btnRecentRun" runat="server" Text="Recent Run" Handler="OnClickRecentRun" />
        <wx:Button ID="Stop" runat="server" Text="Close" Handler="OnClickClose" />
    </wx:NavigationBar>
    <wx:GroupArea ID="gaWaterCycleReading" runat="server" Title="Water Cycle Reading">
        <div>Cycle <wx:EditBox ID="ebCycle" runat="server" Handler="OnChangeCycle" />
            <wx:Button ID="btnCycleLookup" runat="server" Text="..." Handler="OnCyclePopUp" /></div>
        <div>Route <wx:UserControlContainer ID="uccRoute" runat="server" /></div>
        <div>Compare With
            <wx:DropDownBox ID="ddlCompare" runat="server">
                <wx:DropDownItem ID="ddiCompare1" runat="server" Text="Previous Reading" Value="1" />
                <wx:DropDownItem ID="ddiCompare2" runat="server" Text="Previous Reading, Without Approved Readings" Value="2" />
                <wx:DropDownItem ID="ddiCompare3" runat="server" Text="Previous Cycle Reading" Value="3" />
                <wx:DropDownItem ID="ddiCompare4" runat="server" Text="Previous Actual Reading" Value="4" />
                <wx:DropDownItem ID="ddiCompare5" runat="server" Text="Same Reading Last Year" Value="5" />
                <wx:DropDownItem ID="ddiCompare6" runat="server" Text="Average Of Last Three Readings" Value="6" />
            </wx:DropDownBox></div>
        <div>Readings
            <wx:DropDownBox ID="ddConditional" runat="server">
                <wx:DropDownItem runat="server" Text="Cycle" Value="Cycle" />
                <wx:DropDownItem runat="server" Text="Both" Value="Both" />
                <wx:DropDownItem runat="server" Text="Additional" Value="Additional" />
            </wx:DropDownBox></div>
        <div><wx:CheckBox ID="cbExcludeMeters" runat="server" Text="Exclude Unread, Closed, Non-Radio Meters" /></div>
        <div><wx:CheckBox ID="cbUpdateStatus" runat="server" Text="Update Operational Status (Service Requests, Work Orders)" /></div>
    </wx:GroupArea>
    <wx:TabPane ID="tbWaterCycleReading" runat="server" ValidateHandler="OnValidateTabPage">
        <wx:TabPage ID="tpException" runat="server" Title="Exception" Handler="OnSelectExceptionTab" />
        <wx:TabPage ID="tpAcceptable" runat="server" Title="Acceptable" Handler="OnSelectAcceptableTab" />
        <wx:TabPage ID="tpApproved" runat="server" Title="Approved" Handler="OnSelectApprovedTab" />
        <wx:TabPage ID="tpReaderCode" runat="server" Title="Reader Code" Handler="OnSelectReaderCodeTab" />
        <wx:TabPage ID="tpProblemCode" runat="server" Title="Problem Code" Handler="OnSelectProblemCodeTab" />
    </wx:TabPane>
</form>
</body>
</html>
