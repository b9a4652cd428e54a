<%@ WebService Language="C#" Class="QuickLMSws.Service" %>
