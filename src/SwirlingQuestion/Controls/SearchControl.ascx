<%@ Control Language="C#" AutoEventWireup="false" Inherits="garmeLia.SwirlingQuestion.Controls.SearchControl" %>
<asp:Panel ID="pnlButton" runat="server" CssClass="qasearch" DefaultButton="btnSearch">
    <asp:Label ID="lblSearch" runat="server" AssociatedControlID="txtSearchInput" />
    <portal:WatermarkTextBox ID="txtSearchInput" runat="server" />
    <mp:mojoButton ID="btnSearch" runat="server" CausesValidation="false" />
</asp:Panel>
