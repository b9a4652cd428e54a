<%-- Stand-in for the QuickLMSws server: see Service.cs. --%>
<%@ WebService Language="C#" Class="QuickLMSws.Service" %>
