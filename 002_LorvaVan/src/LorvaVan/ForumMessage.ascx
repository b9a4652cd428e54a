<%@ Control Language="C#" Inherits="LorvaVan.ForumMessage" %>
<%@ Register Assembly="Flan.Controls" Namespace="Flan.Controls" TagPrefix="flan" %>
<asp:Panel ID="pnlMessage" runat="server" CssClass="message">
    <div><b><%= UserName %></b> (joined <%= Joined %>, <%= Posts %> posts)</div>
    <div><b><%= Title %></b> <%= MessageDate %></div>
    <%= Quote %>
    <div><%= Message %></div>
    <asp:LinkButton ID="lnkComment" runat="server" Text="comment" OnClick="CommentPost" />
    <asp:LinkButton ID="lnkDelete" runat="server" OnClick="DeletePost" />
</asp:Panel>
<asp:Panel ID="pnlDeleted" runat="server" CssClass="deleted">This message has been deleted.</asp:Panel>
<asp:UpdatePanel ID="upnlComment" runat="server">
    <ContentTemplate>
        Title: <asp:TextBox ID="NewTitle" runat="server" /><br />
        <asp:TextBox ID="NewMessage" runat="server" TextMode="MultiLine" /><br />
        <asp:Button ID="btnPostMessage" runat="server" Text="Post" OnClick="PostMessage" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="CancelComment" />
    </ContentTemplate>
</asp:UpdatePanel>
<flan:UpdatePanelPopupExtender ID="UpdatePanelPopupExtender" runat="server" TargetControlID="upnlComment" OnClose="UpdatePanelPopupExtender_Close" />
<hr />
