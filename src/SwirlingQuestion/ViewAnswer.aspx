<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Inherits="garmeLia.ViewAnswerPage" %>
<%@ Register TagPrefix="sq" TagName="AnswerView" Src="~/SwirlingQuestion/AnswerViewControl.ascx" %>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
<asp:Panel ID="pnlContainer" runat="server">
<mp:mojoPanel ID="mp1" runat="server">
<portal:CornerRounderTop ID="ctop1" runat="server" />
    <sq:AnswerView ID="AnswerView1" runat="server" />
<portal:CornerRounderBottom ID="cbottom1" runat="server" />
</mp:mojoPanel>
</asp:Panel>
</asp:Content>
