<%@ Control Language="C#" Inherits="LorvaVan.AssessmentQuestion" %>
<div class="question">
    <h3><%= Title %></h3>
    <asp:Image ID="aImage" runat="server" Visible="false" />
    <p><%= QuestionText %></p>
    <asp:Panel ID="pnlAnswers" runat="server" />
    <asp:Panel ID="pnlFeedback" runat="server" />
    <asp:HiddenField ID="hidResponseID" runat="server" />
    <asp:HiddenField ID="hidResponseText" runat="server" />
</div>
