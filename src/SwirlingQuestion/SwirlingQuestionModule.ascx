<%@ Control Language="C#" AutoEventWireup="false" Inherits="garmeLia.SwirlingQuestionModule" %>
<%@ Register TagPrefix="sq" TagName="QuestionList" Src="~/SwirlingQuestion/SwirlingQuestionList.ascx" %>
<%@ Register TagPrefix="sq" TagName="Search" Src="~/SwirlingQuestion/Controls/SearchControl.ascx" %>
<mp:ModulePanel ID="pnlContainer" runat="server" CssClass="module">
<mp:mojoPanel ID="mp1" runat="server">
<portal:CornerRounderTop ID="ctop1" runat="server" />
<asp:Panel ID="pnlWrapper" runat="server">
    <mp:ModuleTitleControlCustom ID="Title1" runat="server" />
    <mp:mojoPanel ID="MojoPanel1" runat="server">
        <sq:Search ID="SearchPlace" runat="server" />
        <sq:QuestionList ID="QuestionList" runat="server" />
    </mp:mojoPanel>
</asp:Panel>
<portal:CornerRounderBottom ID="cbottom1" runat="server" />
</mp:mojoPanel>
</mp:ModulePanel>
