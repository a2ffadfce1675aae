<%@ Page Language="C#" MasterPageFile="~/WebStore/UI/layout.Master" AutoEventWireup="false" Inherits="garmeLia.SwirlingQuestionUnpublished" %>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
<mp:mojoPanel ID="mp1" runat="server" CssClass="panelwrapper ">
<portal:CornerRounderTop ID="ctop1" runat="server" />
<asp:Panel ID="pnlStoreManager" runat="server">
<mp:mojoPanel ID="MojoPanel1" runat="server">
    <h2><asp:Label ID="lblHeader" runat="server" /></h2>
    <div class="qaadminlinks">
        <mp:mojoButton ID="btnAll" runat="server" CausesValidation="false" />
        <mp:mojoButton ID="btnPublished" runat="server" CausesValidation="false" />
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
    <portal:mojoGridView ID="gvItems" runat="server" AutoGenerateColumns="false" PageSize="10" EmptyDataText='<%$ Resources:SwirlingQuestionResource, EmptyGridView %>'>
        <Columns>
            <asp:BoundField DataField="Title" />
            <asp:BoundField DataField="Question" />
            <asp:TemplateField><ItemTemplate>
                <asp:ImageButton ID="ibtnEdit" runat="server" CommandName="EditItem" CommandArgument='<%# Eval("Guid") %>' CausesValidation="false"
                    ImageUrl='<%# EditLinkImageUrl %>' AlternateText='<%# EditLinkText %>' ToolTip='<%# EditLinkText %>' />
                <asp:ImageButton ID="ibtnDelete" runat="server" CommandName="DeleteItem" CommandArgument='<%# Eval("Guid") %>' CausesValidation="false"
                    ImageUrl='<%# DeleteLinkImageUrl %>' AlternateText='<%# DeleteLinkText %>' ToolTip='<%# DeleteLinkText %>' />
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </portal:mojoGridView>
    </ContentTemplate></asp:UpdatePanel>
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
        <div><portal:SiteLabel ID="lblAnswer" runat="server" ResourceFile="SwirlingQuestionResource" ConfigKey="SwirlingQuestionAnswer" />
            <mpe:EditorControl ID="ecAnswer" runat="server" /></div>
        <div><portal:SiteLabel ID="lblIsPublished" runat="server" AssociatedControlID="chkIsPublished" ResourceFile="SwirlingQuestionResource" ConfigKey="IsPublished" />
            <asp:CheckBox ID="chkIsPublished" runat="server" /></div>
        <div><portal:SiteLabel ID="lblIsHot" runat="server" AssociatedControlID="chkIsHot" ResourceFile="SwirlingQuestionResource" ConfigKey="IsHot" />
            <asp:CheckBox ID="chkIsHot" runat="server" /></div>
        <div><portal:SiteLabel ID="lblStartDate" runat="server" AssociatedControlID="dpBeginDate" ResourceFile="SwirlingQuestionResource" ConfigKey="StartDateLabel" />
            <portal:jsCalendarDatePicker ID="dpBeginDate" runat="server" /></div>
        <div><portal:SiteLabel ID="lblCreatedName" runat="server" AssociatedControlID="txtCreatedName" ResourceFile="SwirlingQuestionResource" ConfigKey="CreatedName" />
            <asp:TextBox ID="txtCreatedName" runat="server" MaxLength="100" /></div>
        <div><portal:SiteLabel ID="lblCreatedEmail" runat="server" AssociatedControlID="txtCreatedEmail" ResourceFile="SwirlingQuestionResource" ConfigKey="CreatedEmail" />
            <asp:TextBox ID="txtCreatedEmail" runat="server" MaxLength="100" /></div>
        <div><portal:SiteLabel ID="lblCreatedPhone" runat="server" AssociatedControlID="txtCreatedPhone" ResourceFile="SwirlingQuestionResource" ConfigKey="CreatedPhone" />
            <asp:TextBox ID="txtCreatedPhone" runat="server" MaxLength="50" /></div>
        <div>
            <mp:mojoButton ID="btnSave" runat="server" />
            <mp:mojoButton ID="btnBack" runat="server" CausesValidation="false" />
            <mp:mojoButton ID="btnDelete" runat="server" CausesValidation="false" />
        </div>
        <mp:mojoLabel ID="lblError" runat="server" CssClass="error" />
    </asp:Panel>
</mp:mojoPanel>
</asp:Panel>
<portal:CornerRounderBottom ID="cbottom1" runat="server" />
</mp:mojoPanel>
</asp:Content>
