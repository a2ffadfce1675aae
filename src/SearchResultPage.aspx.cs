/*
 * Shows a page of question search results. During Init it reads the page id, module id and page
 * number from the query string, takes the search term from session state, builds the module
 * configuration from the module's stored settings and loads the side panels from it. On Load it
 * checks that the user may view the page and redirects to the access-denied page if not. Otherwise
 * it decides edit rights, adds the configured result CSS class and hands ids, roots,
 * configuration, search term and page number to the search box and result list, whose own Load
 * runs after the page's.
 */
using System;
using System.Collections;
using mojoPortal.Business;
using mojoPortal.Web;
using mojoPortal.Web.Controls;
using mojoPortal.Web.Framework;
using mojoPortal.Web.UI;
using garmeLia.SwirlingQuestion.Controls;

namespace garmeLia {
    public class SearchResultPage : mojoBasePage {
        protected mojoPanel mp1;
        protected CornerRounderTop ctop1;
        protected System.Web.UI.WebControls.Panel pnlWrapper;
        protected ModuleTitleControlCustom moduleTitle;
        protected mojoPanel MojoPanel1;
        protected SearchResult qaList;
        protected SearchControl SearchPlace;
        protected CornerRounderBottom cbottom1;
        protected int pageId = -1;
        protected int moduleId = -1;

        protected override void OnPreInit(EventArgs e) {
            this.AllowSkinOverride = true;
            base.OnPreInit(e);
        }
        private string searchTerm = string.Empty;
        private int pageNumber = 1;

        protected override void OnInit(EventArgs e) {
            // LoadParams must run first, because LoadPanels reads config, which is only built from
            // the module settings here and holds default values before that.
            LoadParams();
            LoadPanels();
            Load += new EventHandler(this.Page_Load);

            base.OnInit(e);
        }

        private void LoadPanels() {
            LoadSideContent(
                 config.ShowLeftPanelSetting,
                 config.ShowRightPanelSetting,
                 config.ShowTopPanelSetting,
                 config.ShowBottomPanelSetting,
                 config.ShowNumberModuleSetting
                 );
        }

        protected void Page_Load(Object sender,EventArgs e) {
            if (!this.UserCanViewPage(moduleId))
            {
                SiteUtils.RedirectToAccessDeniedPage();
           } else {
                LoadSettings();
                PopulateControls();
            }
        }

        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();
        private bool userCanEdit;

        private void PopulateControls()  {
            Page.Title = SiteUtils.FormatPageTitle(siteSettings, Resources.SwirlingQuestionResource.SwirlingQuestionFeatureName);
            moduleTitle.ModuleInstance = this.GetModule(moduleId);

            // search control
            SearchPlace.Config = config;
            SearchPlace.PageId = pageId;
            SearchPlace.ModuleId = moduleId;
            SearchPlace.SiteRoot = SiteRoot;

            // qa list
            qaList.ModuleId = moduleId;
            qaList.PageId = pageId;
            qaList.IsEditable = userCanEdit;
            qaList.SiteRoot = SiteRoot;
            qaList.ImageSiteRoot = ImageSiteRoot;
            qaList.Config = config;
            qaList.SearchTerm = searchTerm;
            qaList.PageNumber = pageNumber;
        }

        private void LoadSettings() {
            userCanEdit = UserCanEditModule(moduleId);

            // Appended with a leading space so it joins any class already set in markup.
            pnlWrapper.CssClass += " " + config.ResultCss;
        }

        private void LoadParams() {
            pageId = WebUtils.ParseInt32FromQueryString("pageid", pageId);
            moduleId = WebUtils.ParseInt32FromQueryString("mid", moduleId);

            pageNumber = WebUtils.ParseInt32FromQueryString("pagenumber", pageNumber);
            // A missing session entry gives an empty term, and writing it back leaves an empty
            // string stored rather than null.
            searchTerm = Session["qasearchterm"] == null ? string.Empty : Session["qasearchterm"].ToString();
            Session["qasearchterm"] = searchTerm;

            Hashtable moduleSettings = ModuleSettings.GetModuleSettings(moduleId);
            config = new SwirlingQuestionConfiguration(moduleSettings);
        }
    }
}
