<%@ Control Language="C#" AutoEventWireup="false" Inherits="garmeLia.AnswerViewControl" %>
<asp:Panel ID="pnlAnswer" runat="server" CssClass="qaview">
    <h2><asp:Literal ID="litTitle" runat="server" /></h2>
    <p class="question"><asp:Literal ID="litQuestion" runat="server" /></p>
    <div class="answer"><asp:Literal ID="litAnswer" runat="server" /></div>
    <p class="meta"><span class="author"><asp:Literal ID="litAuthor" runat="server" /></span> <span class="date"><asp:Literal ID="litDate" runat="server" /></span></p>
</asp:Panel>
