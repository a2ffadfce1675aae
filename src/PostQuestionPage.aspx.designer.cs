namespace garmeLia
{
    public partial class PostQuestionPage
    {
        protected global::mojoPortal.Web.UI.mojoPanel mp1;
        protected global::mojoPortal.Web.Controls.CornerRounderTop ctop1;
        protected global::System.Web.UI.WebControls.Panel pnlStoreManager;
        protected global::mojoPortal.Web.UI.ModuleTitleControlCustom moduleTitle;
        protected global::mojoPortal.Web.UI.mojoPanel MojoPanel1;
        protected global::System.Web.UI.WebControls.Panel pnlEdit;
        protected global::mojoPortal.Web.Controls.SiteLabel lblTitle;
        protected global::System.Web.UI.WebControls.TextBox txtTitle;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::mojoPortal.Web.Controls.SiteLabel lblQuestion;
        protected global::System.Web.UI.WebControls.TextBox txtQuestion;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvQuestion;
        protected global::mojoPortal.Web.Controls.SiteLabel lblItemUrl;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spnUrlWarning;
        protected global::System.Web.UI.WebControls.HiddenField hdnQuestion;
        protected global::System.Web.UI.WebControls.TextBox txtItemUrl;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvItemUrl;
        protected global::mojoPortal.Web.Controls.SiteLabel lblCreatedName;
        protected global::System.Web.UI.WebControls.TextBox txtCreatedName;
        protected global::mojoPortal.Web.Controls.SiteLabel lblCreatedEmail;
        protected global::System.Web.UI.WebControls.TextBox txtCreatedEmail;
        protected global::mojoPortal.Web.Controls.SiteLabel lblCreatedPhone;
        protected global::System.Web.UI.WebControls.TextBox txtCreatedPhone;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCaptcha;
        protected global::mojoPortal.Web.Controls.SimpleMathCaptchaControl captcha;
        protected global::System.Web.UI.UpdatePanel updatePanel1;
        protected global::mojoPortal.Web.UI.mojoButton btnSave;
        protected global::mojoPortal.Web.UI.mojoButton btnBack;
        protected global::mojoPortal.Web.UI.mojoButton btnDelete;
        protected global::System.Web.UI.UpdatePanel updatePanelMessage;
        protected global::mojoPortal.Web.UI.mojoLabel lblError;
        protected global::mojoPortal.Web.Controls.CornerRounderBottom cbottom1;
    }
}
