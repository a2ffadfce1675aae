<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Inherits="garmeLia.PostQuestionPage" %>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
<mp:mojoPanel ID="mp1" runat="server" CssClass="panelwrapper ">
<portal:CornerRounderTop ID="ctop1" runat="server" />
<asp:Panel ID="pnlStoreManager" runat="server">
    <mp:ModuleTitleControlCustom ID="moduleTitle" runat="server" />
    <mp:mojoPanel ID="MojoPanel1" runat="server">
    <asp:Panel ID="pnlEdit" runat="server" DefaultButton="btnSave">
        <div><portal:SiteLabel ID="lblTitle" runat="server" AssociatedControlID="txtTitle" ResourceFile="SwirlingQuestionResource" ConfigKey="SwirlingQuestionTitle" />
            <asp:TextBox ID="txtTitle" runat="server" MaxLength="255" Columns="60" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtTitle" Display="Dynamic" Text="*" /></div>
        <div><portal:SiteLabel ID="lblQuestion" runat="server" AssociatedControlID="txtQuestion" ResourceFile="SwirlingQuestionResource" ConfigKey="SwirlingQuestionQuestion" />
            <asp:TextBox ID="txtQuestion" runat="server" TextMode="MultiLine" Rows="6" Columns="60" />
            <asp:RequiredFieldValidator ID="rfvQuestion" runat="server" ControlToValidate="txtQuestion" Display="Dynamic" Text="*" /></div>
        <div><portal:SiteLabel ID="lblItemUrl" runat="server" AssociatedControlID="txtItemUrl" ResourceFile="SwirlingQuestionResource" ConfigKey="ItemUrl" />
            <span id="spnUrlWarning" runat="server" class="error"></span>
            <asp:HiddenField ID="hdnQuestion" runat="server" />
            <asp:TextBox ID="txtItemUrl" runat="server" MaxLength="255" Columns="60" />
            <asp:RequiredFieldValidator ID="rfvItemUrl" runat="server" ControlToValidate="txtItemUrl" Display="Dynamic" Text="*" EnableClientScript="false" /></div>
        <div><portal:SiteLabel ID="lblCreatedName" runat="server" AssociatedControlID="txtCreatedName" ResourceFile="SwirlingQuestionResource" ConfigKey="CreatedName" />
            <asp:TextBox ID="txtCreatedName" runat="server" MaxLength="100" /></div>
        <div><portal:SiteLabel ID="lblCreatedEmail" runat="server" AssociatedControlID="txtCreatedEmail" ResourceFile="SwirlingQuestionResource" ConfigKey="CreatedEmail" />
            <asp:TextBox ID="txtCreatedEmail" runat="server" MaxLength="100" /></div>
        <div><portal:SiteLabel ID="lblCreatedPhone" runat="server" AssociatedControlID="txtCreatedPhone" ResourceFile="SwirlingQuestionResource" ConfigKey="CreatedPhone" />
            <asp:TextBox ID="txtCreatedPhone" runat="server" MaxLength="50" /></div>
        <div id="divCaptcha" runat="server"><portal:SimpleMathCaptchaControl ID="captcha" runat="server" /></div>
        <asp:UpdatePanel ID="updatePanel1" runat="server"><ContentTemplate>
            <mp:mojoButton ID="btnSave" runat="server" />
            <mp:mojoButton ID="btnBack" runat="server" CausesValidation="false" />
            <mp:mojoButton ID="btnDelete" runat="server" CausesValidation="false" />
        </ContentTemplate></asp:UpdatePanel>
        <asp:UpdatePanel ID="updatePanelMessage" runat="server" UpdateMode="Conditional"><ContentTemplate>
            <mp:mojoLabel ID="lblError" runat="server" CssClass="error" />
        </ContentTemplate></asp:UpdatePanel>
    </asp:Panel>
    </mp:mojoPanel>
</asp:Panel>
<portal:CornerRounderBottom ID="cbottom1" runat="server" />
</mp:mojoPanel>
</asp:Content>
