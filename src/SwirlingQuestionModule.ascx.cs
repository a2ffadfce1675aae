/*
 * Hosts the question list as a site module. It builds its configuration from the module's stored
 * settings, adds any custom CSS class to the container and shows or hides the search box. It then
 * sets up the title's edit link and an optional post-question link. During its own Load, which
 * runs before theirs, it passes ids, roots, the edit flag and the configuration to the search box
 * and the question list.
 */
using System;
using System.Web.UI.WebControls;
using mojoPortal.Business;
using mojoPortal.Web;
using mojoPortal.Web.Controls;
using mojoPortal.Web.Framework;
using mojoPortal.Web.UI;
using garmeLia.SwirlingQuestion.Controls;

namespace garmeLia
{
	/// <summary>
	/// Renders the question module
	/// </summary>
	public class SwirlingQuestionModule : SiteModuleControl
	{
    protected ModulePanel pnlContainer;
    protected mojoPanel mp1;
    protected CornerRounderTop ctop1;
    protected Panel pnlWrapper;
    protected ModuleTitleControlCustom Title1;
    protected mojoPanel MojoPanel1;
    protected SwirlingQuestionList QuestionList;
    protected SearchControl SearchPlace;
    protected CornerRounderBottom cbottom1;


		private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();

		#region Event Handlers
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);

			this.Load += new System.EventHandler(this.Page_Load);
            // Switching view state off here means neither the module nor its child controls keep
            // view state between postbacks.
            this.EnableViewState = false;
		}

		#endregion

		protected virtual void Page_Load(Object sender, EventArgs e)
        {
            LoadSettings();
            PopulateLabels();
            PopulateControls();
        }

    private void PopulateControls()
    {
            // The search box gets its values only when it is shown, since LoadSettings has already
            // hidden it otherwise.
            if (config.ShowSearchPlace)
            {
            SearchPlace.Config = config;
            SearchPlace.PageId = PageId;
            SearchPlace.ModuleId = ModuleId;
            SearchPlace.SiteRoot = SiteRoot;
            }

        QuestionList.ModuleId = ModuleId;
        QuestionList.PageId = PageId;
        QuestionList.Config = config;
        QuestionList.SiteRoot = SiteRoot;
        QuestionList.ImageSiteRoot = ImageSiteRoot;
        QuestionList.IsEditable = IsEditable;
    }

        protected virtual void PopulateLabels()
        {
            Title1.EditText = Resources.SwirlingQuestionResource.ButtonEdit;
            Title1.EditUrl = string.Concat(SiteRoot, "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx");
            Title1.ShowEditLinkOverride = false;

            if (config.UsePostQuestionInTitleControlSetting)
            {
                Title1.LiteralExtraMarkup = "&nbsp;<a href='" + SiteRoot
                    + "/SwirlingQuestion/PostQuestion.aspx?pageid=" + UIHelper.ToInvariantString(PageId)
                    + "&amp;mid=" + UIHelper.ToInvariantString(ModuleId)
                    + "' class='PostQuestionLink' title='" + Resources.SwirlingQuestionResource.AddQuestionLabel + "'>"
                    + "<img src='/Data/Icon16x16/Modify.png' alt='" + Resources.SwirlingQuestionResource.AddQuestionLabel + " |'</img></a>";
            }
        }

        protected virtual void LoadSettings()
        {
            pnlContainer.ModuleId = ModuleId;

            // Must run before PopulateLabels and PopulateControls, which read the config built
            // here from the module's settings.
            config = new SwirlingQuestionConfiguration(Settings);

            // Added only when non-empty, with a leading space so it joins the existing class list.
            if (!config.CustomCssClass.Equals(string.Empty))
            {
                pnlContainer.CssClass += " " + config.CustomCssClass;
            }

            SearchPlace.Visible = config.ShowSearchPlace;
        }
    }
}
