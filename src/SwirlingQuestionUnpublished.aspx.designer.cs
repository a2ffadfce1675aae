namespace garmeLia
{
    public partial class SwirlingQuestionUnpublished
    {
        protected global::mojoPortal.Web.UI.mojoPanel mp1;
        protected global::mojoPortal.Web.Controls.CornerRounderTop ctop1;
        protected global::System.Web.UI.WebControls.Panel pnlStoreManager;
        protected global::mojoPortal.Web.UI.mojoPanel MojoPanel1;
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::mojoPortal.Web.UI.mojoButton btnPublished;
        protected global::mojoPortal.Web.UI.mojoButton btnAll;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::mojoPortal.Web.Controls.mojoGridView gvItems;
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
        protected global::mojoPortal.Web.Controls.SiteLabel lblAnswer;
        protected global::mojoPortal.Web.Editor.EditorControl ecAnswer;
        protected global::mojoPortal.Web.Controls.SiteLabel lblIsPublished;
        protected global::System.Web.UI.WebControls.CheckBox chkIsPublished;
        protected global::mojoPortal.Web.Controls.SiteLabel lblIsHot;
        protected global::System.Web.UI.WebControls.CheckBox chkIsHot;
        protected global::mojoPortal.Web.Controls.SiteLabel lblStartDate;
        protected global::mojoPortal.Web.Controls.jsCalendarDatePicker dpBeginDate;
        protected global::mojoPortal.Web.Controls.SiteLabel lblCreatedName;
        protected global::System.Web.UI.WebControls.TextBox txtCreatedName;
        protected global::mojoPortal.Web.Controls.SiteLabel lblCreatedEmail;
        protected global::System.Web.UI.WebControls.TextBox txtCreatedEmail;
        protected global::mojoPortal.Web.Controls.SiteLabel lblCreatedPhone;
        protected global::System.Web.UI.WebControls.TextBox txtCreatedPhone;
        protected global::mojoPortal.Web.UI.mojoButton btnSave;
        protected global::mojoPortal.Web.UI.mojoButton btnBack;
        protected global::mojoPortal.Web.UI.mojoButton btnDelete;
        protected global::mojoPortal.Web.UI.mojoLabel lblError;
        protected global::mojoPortal.Web.Controls.CornerRounderBottom cbottom1;
    }
}
