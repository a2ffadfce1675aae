<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Inherits="garmeLia.ViewListPage" %>
<%@ Register TagPrefix="sq" TagName="QuestionList" Src="~/SwirlingQuestion/SwirlingQuestionList.ascx" %>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
<mp:mojoPanel ID="mp1" runat="server">
<portal:CornerRounderTop ID="ctop1" runat="server" />
<asp:Panel ID="pnlWrapper" runat="server">
    <mp:ModuleTitleControlCustom ID="moduleTitle" runat="server" />
    <mp:mojoPanel ID="MojoPanel1" runat="server">
        <sq:QuestionList ID="QuestionList" runat="server" />
    </mp:mojoPanel>
</asp:Panel>
<portal:CornerRounderBottom ID="cbottom1" runat="server" />
</mp:mojoPanel>
</asp:Content>
