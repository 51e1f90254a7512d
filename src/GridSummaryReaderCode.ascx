<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<%-- The heading of the readings with exception reader codes tab's summary. --%>
<div><b>Readings with exception reader codes</b></div>
