/*
 * Shows a list of questions, with an optional search box, for a module and page that can be set
 * apart from the one hosting this control. On every request LoadSettings builds the configuration
 * from the module's settings and splits the ModuleLoader setting into the ids to show.
 * PopulateLabels then adds an editor link and a post-question link to the title, and
 * PopulateControls passes the configuration and ids to the search and list child controls. Both
 * steps depend on the ids and configuration that LoadSettings sets first.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using mojoPortal.Business;
using mojoPortal.Web;
using mojoPortal.Web.Framework;
using mojoPortal.Web.Controls;
using mojoPortal.Web.UI;

namespace garmeLia
{
    public partial class SwirlingQuestionLoaderModule : SiteModuleControl
    {
        /// <summary>
        /// Ids of the module and page whose questions are listed. They stay -1 until LoadSettings
        /// parses ModuleLoader, and an empty ModuleLoader sets them to 0.
        /// </summary>
        private int loadedModuleId = -1;
        private int loadedPageId = -1;
        SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.Load += new System.EventHandler(this.Page_Load);
            // With view state off, Page_Load sets every child property again on each request,
            // postbacks included.
            this.EnableViewState = false;
        }

        protected virtual void Page_Load(object sender, EventArgs e)
        {
            // LoadSettings must run first, because the two populate steps read the config and the
            // loaded ids it sets.
            LoadSettings();
            PopulateLabels();
            PopulateControls();
        }

        private void PopulateControls()
        {
            // SearchPlace gets its values only when it is shown; LoadSettings has already hidden
            // it otherwise.
            if (config.ShowSearchPlace)
            {
                this.SearchPlace.Config = this.config;
                this.SearchPlace.PageId = this.loadedPageId;
                this.SearchPlace.ModuleId = this.loadedModuleId;
                this.SearchPlace.SiteRoot = this.SiteRoot;
            }
            // The list always gets the loaded ids, so with an empty ModuleLoader it is given
            // module 0 and page 0.
            this.QuestionList.ModuleId = this.loadedModuleId;
            this.QuestionList.PageId = this.loadedPageId;
            this.QuestionList.Config = config; 
            this.QuestionList.SiteRoot = this.SiteRoot;
            this.QuestionList.ImageSiteRoot = this.ImageSiteRoot;
            this.QuestionList.IsEditable = this.IsEditable;
        }

        protected virtual void PopulateLabels()
        {
            Title1.ShowEditLinkOverride = false;
            if (this.IsEditable)
            {
                // The editor link points at the loaded module and page, as does the post-question
                // link below, so that a question goes to the module whose list is shown.
                this.Title1.LiteralExtraMarkup =
                    this.Title1.LiteralExtraMarkup +
                 "&nbsp;<a href='" + SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + loadedPageId.ToInvariantString() + "&amp;mid=" + loadedModuleId.ToInvariantString() +
                 "' class='ModuleEditLink' title='" + Resources.SwirlingQuestionResource.ManageQuestion + "'>" +
                 "<img src='/Data/SiteImages/pencil.png' alt='" + Resources.SwirlingQuestionResource.ManageQuestion + " |'</img></a>";
            }

            // This link is appended after the editor link, so when both apply it comes second in
            // the title markup.
            if (this.config.UsePostQuestionInTitleControlSetting)
            {
                this.Title1.LiteralExtraMarkup =
                    this.Title1.LiteralExtraMarkup +
              "&nbsp;<a href='" + SiteRoot + "/SwirlingQuestion/PostQuestion.aspx?pageid=" + loadedPageId.ToInvariantString() + "&amp;mid=" + loadedModuleId.ToInvariantString() +
              "' class='PostQuestionLink' title='" + Resources.SwirlingQuestionResource.AddQuestionLabel +
              "'><img src='/Data/Icon16x16/Modify.png' alt='" + Resources.SwirlingQuestionResource.AddQuestionLabel +
              " |'</img></a>";
            }
        }

        protected virtual void LoadSettings()
        {
            pnlContainer.ModuleId = ModuleId;

            this.config = new SwirlingQuestionConfiguration(Settings);
            // The class is appended with a leading space so it adds to the panel's existing
            // classes instead of replacing them.
            if (!this.config.CustomCssClass.Equals(string.Empty))
            {
                this.pnlContainer.CssClass += " " + this.config.CustomCssClass;
            }
            String moduleLoader = this.config.ModuleLoader;
            if (!moduleLoader.Equals(string.Empty))
            {
                if (moduleLoader.Contains("-"))
                {
                    // ModuleLoader is read as "moduleId-pageId", for example "12-34" gives module
                    // 12 and page 34. A value with no "-" names no module, and both ids stay -1.
                    Int32.TryParse(moduleLoader.Remove(moduleLoader.IndexOf("-")), out this.loadedModuleId);
                    // TryParse writes 0 when a part fails, so "abc-5" gives module 0 and page 5,
                    // and "12-" gives module 12 and page 0. Only the first "-" splits the value,
                    // so "1-2-3" leaves "2-3" for the page, which fails and gives 0.
                    Int32.TryParse(moduleLoader.Remove(0, moduleLoader.IndexOf("-") + 1), out this.loadedPageId);
                }
            }
            else
            {
                this.loadedModuleId = 0;
                this.loadedPageId = 0;
            }

            // Hiding the search control here means PopulateControls can skip filling it.
            this.SearchPlace.Visible = this.config.ShowSearchPlace;
        }
    }
}
