<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Title="Access denied" %>
<%-- Stand-in for the mojoPortal host: where a user without the rights for a page is sent. --%>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
    <h2>Access denied</h2>
    <p>You do not have the rights to open this page. <a href="Login.aspx">Sign in</a> as an editor.</p>
</asp:Content>
