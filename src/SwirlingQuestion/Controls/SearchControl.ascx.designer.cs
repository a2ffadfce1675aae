namespace garmeLia.SwirlingQuestion.Controls {
    public partial class SearchControl {
        protected global::System.Web.UI.WebControls.Panel pnlButton;
        protected global::System.Web.UI.WebControls.Label lblSearch;
        protected global::mojoPortal.Web.Controls.WatermarkTextBox txtSearchInput;
        protected global::mojoPortal.Web.UI.mojoButton btnSearch;
    }
}
