/*
 * Hosts a module's question list on a page of its own. OnInit reads pageid and mid from the query
 * string, builds a SwirlingQuestionConfiguration from that module's settings, and uses it to
 * choose which side panels the page loads. Page_Load then sets the browser title and module header
 * and hands the ids, configuration, site roots and the current user's edit right to the
 * SwirlingQuestionList control. Both ids stay -1 when the query string does not yield them.
 */
using System;
using System.Collections;
using mojoPortal.Business;
using mojoPortal.Web;
using mojoPortal.Web.Controls;
using mojoPortal.Web.Framework;
using mojoPortal.Web.UI;

namespace garmeLia {
    /// <summary>
    /// A page of a module's question list, where the list's pager points. The list reads
    /// pagenumber itself.
    /// </summary>
    public class ViewListPage : mojoBasePage {
        protected mojoPanel mp1;
        protected CornerRounderTop ctop1;
        protected System.Web.UI.WebControls.Panel pnlWrapper;
        protected ModuleTitleControlCustom moduleTitle;
        protected mojoPanel MojoPanel1;
        protected SwirlingQuestionList QuestionList;
        protected CornerRounderBottom cbottom1;
        private int pageId = -1;
        private int moduleId = -1;
        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();

        protected override void OnPreInit(EventArgs e) {
            // This is set before base.OnPreInit runs, so the base page already sees it during its
            // own PreInit work.
            this.AllowSkinOverride = true;
            base.OnPreInit(e);
        }

        protected override void OnInit(EventArgs e) {
            pageId = WebUtils.ParseInt32FromQueryString("pageid", pageId);
            moduleId = WebUtils.ParseInt32FromQueryString("mid", moduleId);
            Hashtable moduleSettings = ModuleSettings.GetModuleSettings(moduleId);
            config = new SwirlingQuestionConfiguration(moduleSettings);

            // The side content is chosen in OnInit, before base.OnInit, from the configuration
            // built just above, so the module's settings must be read first.
            LoadSideContent(
                 config.ShowLeftPanelSetting,
                 config.ShowRightPanelSetting,
                 config.ShowTopPanelSetting,
                 config.ShowBottomPanelSetting,
                 config.ShowNumberModuleSetting);
            Load += new EventHandler(this.Page_Load);
            base.OnInit(e);
        }

        private void Page_Load(object sender, EventArgs e) {
            Page.Title = SiteUtils.FormatPageTitle(siteSettings, Resources.SwirlingQuestionResource.SwirlingQuestionFeatureName);
            moduleTitle.ModuleInstance = this.GetModule(moduleId);

            QuestionList.ModuleId = moduleId;
            QuestionList.PageId = pageId;
            QuestionList.Config = config;
            QuestionList.SiteRoot = SiteRoot;
            QuestionList.ImageSiteRoot = ImageSiteRoot;
            // Editing is decided per request for the current user, from the module id taken from
            // the query string.
            QuestionList.IsEditable = UserCanEditModule(moduleId);
        }
    }
}
