<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Inherits="garmeLia.SearchResultPage" %>
<%@ Register TagPrefix="sq" TagName="SearchResult" Src="~/SwirlingQuestion/SearchResult.ascx" %>
<%@ Register TagPrefix="sq" TagName="Search" Src="~/SwirlingQuestion/Controls/SearchControl.ascx" %>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
<mp:mojoPanel ID="mp1" runat="server">
<portal:CornerRounderTop ID="ctop1" runat="server" />
<asp:Panel ID="pnlWrapper" runat="server" CssClass="qaresult">
    <mp:ModuleTitleControlCustom ID="moduleTitle" runat="server" />
    <mp:mojoPanel ID="MojoPanel1" runat="server">
        <sq:Search ID="SearchPlace" runat="server" />
        <sq:SearchResult ID="qaList" runat="server" />
    </mp:mojoPanel>
</asp:Panel>
<portal:CornerRounderBottom ID="cbottom1" runat="server" />
</mp:mojoPanel>
</asp:Content>
