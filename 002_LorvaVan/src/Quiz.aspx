<%@ Page Language="C#" Inherits="LorvaVan.Quiz" %>
<html>
<head><title>Quiz</title></head>
<body>
<form id="form1" runat="server">
<asp:PlaceHolder ID="phQuestions" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="Submit" />
<asp:Label ID="lblScore" runat="server" />
</form>
</body>
</html>
