namespace garmeLia {
    public partial class SearchResult {
        protected global::System.Web.UI.WebControls.Literal ltrAutoScrollCssSetup;
        protected global::System.Web.UI.WebControls.Literal ltrScript;
        protected global::System.Web.UI.WebControls.Panel pnlQA;
        protected global::System.Web.UI.WebControls.Panel pnlScrollable;
        protected global::System.Web.UI.WebControls.ListView lvQA;
        protected global::System.Web.UI.WebControls.Panel pnlAnswerPager;
        protected global::mojoPortal.Web.UI.mojoCutePager pgr;
        protected global::System.Web.UI.WebControls.Panel pnlPostQuestion;
        protected global::mojoPortal.Web.UI.mojoButton btnPostQuestion;
        protected global::System.Web.UI.WebControls.Label lblCopyright;
    }
}
