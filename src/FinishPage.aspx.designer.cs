namespace garmeLia
{
    public partial class FinishPage
    {
        protected global::mojoPortal.Web.UI.mojoPanel mp1;
        protected global::mojoPortal.Web.Controls.CornerRounderTop ctop1;
        protected global::System.Web.UI.WebControls.Panel pnlStoreManager;
        protected global::mojoPortal.Web.UI.ModuleTitleControlCustom moduleTitle;
        protected global::mojoPortal.Web.UI.mojoPanel MojoPanel1;
        protected global::mojoPortal.Web.Controls.SiteLabel lblInfo;
        protected global::mojoPortal.Web.Controls.SiteLabel lblInfo1;
        protected global::mojoPortal.Web.UI.mojoButton btnFinish;
        protected global::mojoPortal.Web.Controls.CornerRounderBottom cbottom1;
    }
}
