<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Inherits="garmeLia.FinishPage" %>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
<mp:mojoPanel ID="mp1" runat="server">
<portal:CornerRounderTop ID="ctop1" runat="server" />
<asp:Panel ID="pnlStoreManager" runat="server">
    <mp:ModuleTitleControlCustom ID="moduleTitle" runat="server" />
    <mp:mojoPanel ID="MojoPanel1" runat="server">
        <p><portal:SiteLabel ID="lblInfo" runat="server" ResourceFile="SwirlingQuestionResource" ConfigKey="LabelFinishInfo" /></p>
        <p><portal:SiteLabel ID="lblInfo1" runat="server" ResourceFile="SwirlingQuestionResource" ConfigKey="LabelFinishInfo1" /></p>
        <mp:mojoButton ID="btnFinish" runat="server" />
    </mp:mojoPanel>
</asp:Panel>
<portal:CornerRounderBottom ID="cbottom1" runat="server" />
</mp:mojoPanel>
</asp:Content>
