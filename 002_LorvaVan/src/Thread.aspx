<%@ Page Language="C#" Inherits="LorvaVan.Thread" %>
<html>
<head><title>Forum thread</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager" runat="server" EnablePartialRendering="false" />
<asp:PlaceHolder ID="phMessages" runat="server" />
</form>
</body>
</html>
