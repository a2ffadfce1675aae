/*
 * Shows a search box and button, and passes the entered term to the search results page through
 * session state rather than the URL. The host sets SiteRoot, PageId, ModuleId and Config before
 * Load, because the labels and the redirect use them. On click the term is trimmed and emptied if
 * it equals the watermark, then stored under the session key qasearchterm. The user is then
 * redirected to SearchResult.aspx for the same page and module.
 */
namespace garmeLia.SwirlingQuestion.Controls {
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using mojoPortal.Web;
    using mojoPortal.Web.Framework;
    /// <summary>
    /// Search QA
    /// </summary>
    public partial class SearchControl : UserControl {
        #region Variables
        private string siteRoot;
        private int pageId;
        private int moduleId;
        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();

        /// <summary>
        /// Setting for Site Root
        /// </summary>
        public string SiteRoot {
            get { return siteRoot; }
            set { siteRoot = value; }
        }
        /// <summary>
        /// Setting for Page Id
        /// </summary>
        public int PageId {
            get { return pageId; }
            set { pageId = value; }
        }
        /// <summary>
        /// Setting for Module Id
        /// </summary>
        public int ModuleId {
            get { return moduleId; }
            set { moduleId = value; }
        }

        /// <summary>
        /// Module Settings
        /// </summary>
        public SwirlingQuestionConfiguration Config {
            get { return config; }
            set { config = value; }
        }
        #endregion

        #region Event Handler
        protected override void OnInit(EventArgs e) {

            base.OnInit(e);
            this.Load += new EventHandler(this.Page_Load);
            btnSearch.Click += btnSearch_Click;
        }

        private void btnSearch_Click(object sender, EventArgs e) {
            // A box submitted with the watermark text itself counts as an empty search.
            if (txtSearchInput.Text.Trim() == Config.SearchWatermarkTextSettings) {
                txtSearchInput.Text = string.Empty;
            }

            // An empty term is stored as well, so it replaces any earlier term in the session.
            Session["qasearchterm"] = txtSearchInput.Text.Trim();

            WebUtils.SetupRedirect(this, SiteRoot + "/SwirlingQuestion/SearchResult.aspx?pageid=" + UIHelper.ToInvariantString(PageId) + "&mid=" + UIHelper.ToInvariantString(ModuleId));
        }
        #endregion

        void Page_Load(object sender, EventArgs e) {
            // Labels are set on every load, postbacks included, from Config as it stands when Load
            // fires.
            PopulateLabels();
        }

        private void PopulateLabels() {
            btnSearch.Text = config.SearchButtonTextSettings;
            txtSearchInput.Watermark = config.SearchWatermarkTextSettings;
        }
    }
}
