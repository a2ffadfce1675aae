/*
 * Renders the module's closing page and sends the user back to the site root when Finish is
 * clicked. During init it reads "pageid" and "mid" from the query string, loads that module's
 * settings and uses them to choose which side panels appear. On the first request it sets the page
 * title, header and button text from resources.
 */
using System;
using System.Collections;
using System.Web.UI;
using mojoPortal.Business;
using mojoPortal.Web;
using mojoPortal.Web.Framework;
using Resources;

namespace garmeLia
{
    public partial class FinishPage : mojoBasePage
    {
        private int pageId = -1;
        private int moduleId = -1;
        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();

        

        #region OnInit

        /// <summary>
        /// Skin override is enabled before base.OnPreInit runs, and Page_Load is attached here so
        /// it runs in the Load phase.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            this.AllowSkinOverride = true;
            base.OnPreInit(e);
            Load += new EventHandler(Page_Load);
        }

        protected override void OnInit(EventArgs e)
        {
            // LoadParams must come first: LoadPanels reads the settings of the moduleId it sets,
            // which stays -1 when "mid" is absent.
            LoadParams();
            LoadPanels();

            base.OnInit(e);

            btnFinish.Click += new EventHandler(btnFinish_Click);

            SuppressPageMenu();

        }

        void btnFinish_Click(object sender, EventArgs e)
        {
            WebUtils.SetupRedirect(this, SiteRoot);
        }

        private void LoadParams()
        {
            pageId = WebUtils.ParseInt32FromQueryString("pageid", pageId);
            moduleId = WebUtils.ParseInt32FromQueryString("mid", true, moduleId);

        }
        private void LoadPanels()
        {
            Hashtable moduleSettings = ModuleSettings.GetModuleSettings(moduleId);
            config = new SwirlingQuestionConfiguration(moduleSettings);

            LoadSideContent(
                config.ShowLeftPanelSetting,
                config.ShowRightPanelSetting,
                config.ShowTopPanelSetting,
                config.ShowBottomPanelSetting,
                config.ShowNumberModuleSetting);
        }

        #endregion
        #region Page Events

        private void Page_Load(object sender, EventArgs e)
        {
            // The Finish button's postback only redirects, so labels are filled on the first
            // request alone.
            if (!Page.IsPostBack)
            {
                PopulateLabels();
            }

        }

        private void PopulateLabels()
        {
            Page.Title = SiteUtils.FormatPageTitle(siteSettings, SwirlingQuestionResource.LabelFinishPage);

            moduleTitle.Header = SwirlingQuestionResource.LabelFinishPage;
            btnFinish.Text = SwirlingQuestionResource.ButtonFinish;
        }
        #endregion



    }
}
