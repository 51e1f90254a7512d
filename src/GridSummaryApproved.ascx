<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<%-- The heading of the approved readings tab's summary. --%>
<div><b>Approved readings</b></div>
