<%@ Page Language="C#" %>
<html>
<head><title>Sign in</title></head>
<body>
<form id="form1" runat="server">
<asp:Login ID="Login" runat="server" />
</form>
</body>
</html>
