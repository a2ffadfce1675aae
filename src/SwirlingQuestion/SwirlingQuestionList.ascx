<%@ Control Language="C#" AutoEventWireup="false" Inherits="garmeLia.SwirlingQuestionList" %>
<asp:Literal ID="ltrAutoScrollCssSetup" runat="server" />
<asp:Literal ID="ltrScript" runat="server" />
<asp:Panel ID="pnlQA" runat="server" CssClass="qalist">
<asp:Panel ID="pnlScrollable" runat="server">
<asp:ListView ID="lvQA" runat="server">
    <LayoutTemplate><ul class="questions"><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></ul></LayoutTemplate>
    <ItemTemplate>
        <li class="qaitem">
            <h3><a class="qatitle" href='<%# FormatQuestionUrl((string)Eval("ItemUrl"), Eval("Guid").ToString()) %>'><%# Server.HtmlEncode(FormatBlogTitle((string)Eval("Title"), Config.MaxCharsInTitle)) %></a>
            <asp:HyperLink runat="server" CssClass="ModuleEditLink" Visible='<%# IsEditable %>' ToolTip='<%# EditLinkTooltip %>' Text='<%# EditLinkText %>' ImageUrl='<%# EditLinkImageUrl %>'
                NavigateUrl='<%# SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + PageId + "&mid=" + ModuleId + "&item=" + Eval("Guid") %>' /></h3>
            <div class="answer"><%# FormatAnswer((string)Eval("Answer"), string.Empty, (string)Eval("ItemUrl"), Eval("Guid").ToString()) %></div>
            <div class="meta"><span class="author"><%# Server.HtmlEncode(FormatPostAuthor((string)Eval("CreatedByName"))) %></span> <span class="date"><%# FormatBlogDate((DateTime)Eval("LastModified")) %></span></div>
        </li>
    </ItemTemplate>
</asp:ListView>
</asp:Panel>
<mp:mojoCutePager ID="pgr" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlOthersArticle" runat="server" CssClass="qaothers">
    <h3><portal:SiteLabel ID="lblOtherHeader" runat="server" ResourceFile="SwirlingQuestionResource" ConfigKey="OtherQASetting" /></h3>
    <asp:UpdatePanel ID="upOthersArticle" runat="server"><ContentTemplate>
    <portal:mojoGridView ID="gvOthersArticle" runat="server" AutoGenerateColumns="false" ShowHeader="false" GridLines="None">
        <Columns>
            <asp:TemplateField><ItemTemplate>
                <a href='<%# FormatQuestionUrl((string)Eval("ItemUrl"), Eval("Guid").ToString()) %>'><%# Server.HtmlEncode(FormatBlogTitle((string)Eval("Title"), Config.MaxCharsInTitle)) %></a>
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </portal:mojoGridView>
    </ContentTemplate></asp:UpdatePanel>
</asp:Panel>
<asp:Panel ID="pnlPostQuestion" runat="server" CssClass="postquestion">
    <mp:mojoButton ID="btnPostQuestion" runat="server" CausesValidation="false" />
</asp:Panel>
<asp:Label ID="lblCopyright" runat="server" />
