<%@ Control Language="C#" AutoEventWireup="false" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Stubs" %>
<%-- The heading of the exception readings tab's summary. --%>
<div><b>Exception readings</b></div>
