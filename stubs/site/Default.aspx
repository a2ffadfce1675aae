<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Inherits="mojoPortal.Web.CmsPage" %>
<%-- Stand-in for the mojoPortal host: a CMS page, Default.aspx?pageid=N, with the modules placed on page N. --%>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
    <asp:PlaceHolder ID="phMain" runat="server" />
</asp:Content>
