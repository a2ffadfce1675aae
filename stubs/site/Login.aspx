<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Inherits="mojoPortal.Web.LoginPage" Title="Sign in" %>
<%-- Stand-in for the mojoPortal host: a plain sign-in page. --%>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
    <h2>Sign in</h2>
    <asp:Panel runat="server" DefaultButton="btnLogin">
        <div><asp:Label runat="server" AssociatedControlID="txtLoginName" Text="Login name" /> <asp:TextBox ID="txtLoginName" runat="server" /></div>
        <div><asp:Label runat="server" AssociatedControlID="txtPassword" Text="Password" /> <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></div>
        <asp:Button ID="btnLogin" runat="server" Text="Sign in" />
        <asp:Label ID="lblMessage" runat="server" CssClass="error" />
    </asp:Panel>
</asp:Content>
