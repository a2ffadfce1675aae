/*
 * Admin page that lists a module's unpublished questions in a grid and holds a form to create or
 * edit one question. OnInit reads the page, module and item ids from the query string and builds
 * the configuration from the module's settings. Page_Load checks edit rights, then on the first
 * request only reads time settings, sets labels and binds the grid and form. Saving validates the
 * date, checks the friendly URL for conflicts, converts the entered time to UTC, creates or
 * updates the item, records friendly URL and redirect entries, and then sends the user to the edit
 * page. Grid commands redirect to that page too, with or without an item.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using mojoPortal.Business;
using mojoPortal.Web;
using mojoPortal.Web.Framework;
using mojoPortal.Web.UI;
using System.IO;
using ud_Utilities;
using garmeLia.Business;
using System.Collections.Generic;

namespace garmeLia
{
    public partial class SwirlingQuestionUnpublished : mojoBasePage
    {
        #region Fields

        /// <summary>
        /// These defaults stay when the query string lacks pageid, mid or item. An empty itemGuid
        /// means the form is for a new question.
        /// </summary>
        private int pageId = -1;
        private int moduleId = -1;
        private Guid itemGuid = Guid.Empty;
        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();

        private readonly DBSwirlingQuestion repository = new DBSwirlingQuestion();
        /// <summary>
        /// Holds the last item read from the repository. btnSave_Click reads it again, so nothing
        /// carries over from an earlier request.
        /// </summary>
        private ud_QA item = new ud_QA();

        /// <summary>
        /// Hours added to UTC to get the user's local time. Wherever the code converts, a non-null
        /// timeZone is used instead of this offset.
        /// </summary>
        protected double timeOffset = SiteUtils.GetUserTimeOffset();
        private TimeZoneInfo timeZone = SiteUtils.GetUserTimeZone();

        protected string EditContentImage = WebConfigSettings.EditContentImage;
        protected string DeleteLinkImage = WebConfigSettings.DeleteLinkImage;

        protected string DeleteLinkText = Resources.SwirlingQuestionResource.ButtonDelete;
        /// <summary>
        /// Filled in PopulateLabels from ImageSiteRoot and the configured image names.
        /// </summary>
        protected string DeleteLinkImageUrl = string.Empty;
        protected string EditLinkText = Resources.SwirlingQuestionResource.ButtonEdit;
        protected string EditLinkImageUrl = string.Empty;
        #endregion

        #region Event handlers

        private void Page_Load(object sender, EventArgs e)
        {
            // View state is turned on so the grid and form keep their state across postbacks,
            // because data is bound only on the first request.
            this.Page.EnableViewState = true;
            // Scripts are registered on every request, before the rights check.
            SetupScripts();

            // SetupRedirect is used for denied users and the page's events still run, so the save
            // and delete handlers check the edit rights again.
            if (!UserCanEditModule(moduleId))
            {
                WebUtils.SetupRedirect(this, SiteRoot + "/AccessDenied.aspx");
                return;
            }

            // Settings and labels are loaded only on the first request. timeZone and timeOffset
            // are read with the page, so the date handling in btnSave_Click has them on postback
            // too.
            if (!this.Page.IsPostBack)
            {
                LoadSettings();
                PopulateLabels();
                PopulateControls();
            }
        }

        #endregion

        #region Bind Methods

        private void PopulateControls()
        {
            BindData();
            BindEdit();
        }

        private void BindEdit()
        {
            // Keeps posted form values from being overwritten on a postback.
            if (this.Page.IsPostBack) return;
            // A new item's date is set to the current time as well, as below.
            if (this.itemGuid == Guid.Empty) { dpBeginDate.Text = DateTimeHelper.LocalizeToCalendar((DateTime.UtcNow.AddHours(timeOffset)).ToString("g")); return; }
            // LoadParams has already cleared a guid that belongs to another module, so this reads
            // only this module's item or nothing.
            this.item = this.repository.GetOne(this.itemGuid);
            if (item == null)
            {
                dpBeginDate.Text = DateTimeHelper.LocalizeToCalendar((DateTime.UtcNow.AddHours(timeOffset)).ToString("g"));
                return;
            }
            this.txtItemUrl.Text = this.item.ItemUrl;
            this.txtCreatedPhone.Text = this.item.CreatedByPhone;
            this.txtCreatedName.Text = this.item.CreatedByName;
            this.txtCreatedEmail.Text = this.item.CreatedByEmail;
            this.ecAnswer.Text= this.item.Answer;
            this.txtQuestion.Text= this.item.Question;
            this.dpBeginDate.ShowTime = true;
            // With no time zone, a LastModified of 15:00 UTC and a timeOffset of -5 shows 10:00.
            // btnSave_Click reverses this by subtracting the offset.
            this.dpBeginDate.Text = (timeZone == null) ? DateTimeHelper.LocalizeToCalendar(item.LastModified.AddHours(timeOffset).ToString("g")) : item.LastModified.ToLocalTime(timeZone).ToString("g");
            // IsHot is nullable. When it is null the checkbox is not set here.
            if(item.IsHot != null) 
                this.chkIsHot.Checked = this.item.IsHot.Value;
            this.txtTitle.Text = this.item.Title;
            this.chkIsPublished.Checked = this.item.IsPublished;
            // The hidden field is given the title and is one of the elements handed to the URL
            // script in SetupScripts.
            this.hdnQuestion.Value = txtTitle.Text;
        }

        private void BindData()
        {
            List<ud_QA> items = repository.GetAllUnpublished(this.moduleId);
            gvItems.DataSource = items;
            // Paging is turned on only when there are more than 10 unpublished items, before
            // DataBind so that the first page has its pager.
            this.gvItems.AllowPaging = (items.Count > 10);
            gvItems.DataBind();
          }

        #endregion

        #region OnInit

        /// <summary>
        /// Runs before OnInit. It sets the skin override flag before the base call, then attaches
        /// Page_Load and sets up the answer editor.
        /// </summary>
        override protected void OnPreInit(EventArgs e)
        {
            AllowSkinOverride = true;
            base.OnPreInit(e);
            this.Load += new System.EventHandler(Page_Load);
            SiteUtils.SetupEditor(ecAnswer);
        }

        override protected void OnInit(EventArgs e)
        {
            // LoadParams must come before LoadPanels, which reads settings by the moduleId it
            // parses. Both run before base.OnInit.
            LoadParams();
            LoadPanels();
            base.OnInit(e);
            this.SuppressPageMenu();
            // Handlers are attached in OnInit so their postback events are raised later in the
            // page cycle.
            btnSave.Click += new EventHandler(btnSave_Click);
            btnBack.Click += new EventHandler(btnBack_Click);
            btnDelete.Click += new EventHandler(btnDelete_Click);
            this.gvItems.RowCommand += new GridViewCommandEventHandler(gvItems_RowCommand);
            this.gvItems.RowDataBound += new GridViewRowEventHandler(gvItems_RowDataBound);
            this.gvItems.PageIndexChanging += new GridViewPageEventHandler(gvItems_PageIndexChanging);
        }

        #endregion

        #region LoadParams

        private void LoadParams()
        {
            pageId = WebUtils.ParseInt32FromQueryString("pageid", pageId);
            moduleId = WebUtils.ParseInt32FromQueryString("mid", true, moduleId);
            itemGuid = WebUtils.ParseGuidFromQueryString("item", itemGuid);
            // An item of another module is not this module's to edit: the form is for a new item.
            ud_QA named = this.repository.GetOne(this.itemGuid);
            // Clearing the guid also hides the delete button and adds the title focus script, as
            // for a new item.
            if (named != null && named.ModuleId != this.moduleId) { itemGuid = Guid.Empty; }
        }

        #endregion

        #region LoadSettings

        private void LoadSettings()
        {
            // Read again on the first request, replacing the values from the field initializers.
            timeOffset = SiteUtils.GetUserTimeOffset();
            timeZone = SiteUtils.GetUserTimeZone();
            // The config used here is the one LoadPanels built in OnInit.
            mp1.CssClass += config.CustomCssClass;
        }

        #endregion

        #region Scripts

        private void SetupScripts()
        {
            // Each block is registered once per key, so a second registration of the same key on
            // the page is skipped.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("sarissa"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(
                    GetType(),
                    "sarissa",
                    "<script src=\"" + this.ResolveUrl("~/ClientScript/sarissa/sarissa.js") + "\" type=\"text/javascript\"></script>");
            }

            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("sarissa_ieemu_xpath"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(
                    GetType(),
                    "sarissa_ieemu_xpath",
                    "<script src=\"" + this.ResolveUrl("~/ClientScript/sarissa/sarissa_ieemu_xpath.js") + "\" type=\"text/javascript\"></script>");
            }

            if (!this.Page.ClientScript.IsClientScriptBlockRegistered("friendlyurlsuggest"))
            {
                this.Page.ClientScript.RegisterClientScriptBlock(
                    GetType(),
                    "friendlyurlsuggest",
                    "<script src=\"" + this.ResolveUrl("~/ClientScript/friendlyurlsuggest_v2.js") + "\" type=\"text/javascript\"></script>");
            }

            string focusScript = string.Empty;

            // Focus goes to the title box only when the form is for a new item.
            if (itemGuid == Guid.Empty)
            {
                focusScript = "document.getElementById('" + txtTitle.ClientID + "').focus();";
            }

            // A UrlHelper is created with the title, URL box, hidden field and warning span
            // elements plus the URL-suggestion service address. It is keyed by this page's
            // UniqueID so it is registered once.
            string startupScript = @"<script type=""text/javascript"">new UrlHelper( document.getElementById('" + txtTitle.ClientID + "'),  document.getElementById('" + txtItemUrl.ClientID
                + "'), document.getElementById('" + hdnQuestion.ClientID + "'), document.getElementById('" + spnUrlWarning.ClientID + "'), \""
                + SiteRoot + "/Article/BlogUrlSuggestService.ashx\"); " + focusScript + "</script>";

            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.UniqueID + "urlscript"))
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), this.UniqueID + "urlscript", startupScript);
            }

        }
        #endregion

        #region PopulateLabel

        private void PopulateLabels()
        {
            PageTitle = SiteUtils.FormatPageTitle(siteSettings, Resources.SwirlingQuestionResource.SwirlingQuestionEditPage);
            lblHeader.Text = Resources.SwirlingQuestionResource.SwirlingQuestionEditPage;

            btnBack.Text = Resources.SwirlingQuestionResource.ButtonBack;
            btnDelete.Text = Resources.SwirlingQuestionResource.ButtonDelete;
            btnSave.Text = Resources.SwirlingQuestionResource.ButtonSave;

            // The first two grid columns are taken as title and question, so these indexes must
            // match the grid's column order.
            this.gvItems.Columns[0].HeaderText = Resources.SwirlingQuestionResource.SwirlingQuestionTitle;
            this.gvItems.Columns[1].HeaderText = Resources.SwirlingQuestionResource.SwirlingQuestionQuestion;


            EditLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + EditContentImage;
            DeleteLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + DeleteLinkImage;


            // A new item has nothing to delete, so the button is hidden.
            if (itemGuid.Equals(Guid.Empty))
            {
                btnDelete.Visible = false;
            }

            Utilities.AddConfirmButton(btnDelete, Resources.SwirlingQuestionResource.DeleteConfirmWarning);

            ecAnswer.WebEditor.ToolBar = mojoPortal.Web.Editor.ToolBar.FullWithTemplates;

            btnPublished.Text = Resources.SwirlingQuestionResource.PublishedQuestion;
            // Both buttons post to sibling admin pages for the same page and module ids.
            btnPublished.PostBackUrl = SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionPublished.aspx?pageid="
                + pageId.ToInvariantString() + "&mid=" + moduleId.ToInvariantString();

            btnAll.Text = Resources.SwirlingQuestionResource.AllQuestion;
            btnAll.PostBackUrl = SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid="
                + pageId.ToInvariantString() + "&mid=" + moduleId.ToInvariantString();
        }
        #endregion

        #region Load Panels

        private void LoadPanels()
        {
            // The config is built during OnInit, so it is ready for Page_Load and for the postback
            // handlers.
            Hashtable settings = ModuleSettings.GetModuleSettings(moduleId);
            this.config = new SwirlingQuestionConfiguration(settings);

            bool showLeftColumn = ConfigHelper.GetBoolProperty("ShowLeftColumnAdmin", false);
            bool showRightColumn = ConfigHelper.GetBoolProperty("ShowRightColumnAdmin", false);
            bool showTopColumn = ConfigHelper.GetBoolProperty("ShowTopColumnAdmin", false);
            bool showBottomColumn = ConfigHelper.GetBoolProperty("ShowBottomColumnAdmin", false);
            int showCenterColumn = ConfigHelper.GetIntProperty("ShowCenterColumnAdmin", 0);
            LoadSideContent(showLeftColumn, showRightColumn, showTopColumn, showBottomColumn, showCenterColumn);
        }
        #endregion

        #region Events Controller
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            // Deletes the item named by itemGuid, then redirects to the edit page.
            this.repository.Delete(this.itemGuid);
            this.Refresh();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            WebUtils.SetupRedirect(this,
                SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + pageId.ToInvariantString()
                + "&mid=" + moduleId.ToInvariantString());
        }

        /// <summary>
        /// Checks only that the date text parses. FormatException for bad text and
        /// ArgumentNullException for null both show the same message and stop the save.
        /// </summary>
        private bool ParamsAreValid()
        {
            try
            {
                DateTime.Parse(dpBeginDate.Text);
            }
            catch (System.FormatException)
            {
                lblError.Text = Resources.SwirlingQuestionResource.ParseDateFailureMessage;
                return false;
            }
            catch (System.ArgumentNullException)
            {
                lblError.Text = Resources.SwirlingQuestionResource.ParseDateFailureMessage;
                return false;
            }
            return true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            if (!ParamsAreValid()) return;

            // For a new item or a missing one, oldUrl stays empty and existingGuid stays
            // Guid.Empty.
            string oldUrl = string.Empty;
            Guid existingGuid = Guid.Empty;

            this.item = repository.GetOne(this.itemGuid);
            if (this.item != null)
            {
                oldUrl = item.ItemUrl;
                existingGuid = item.Guid;
            }

            // An empty URL box gets a URL suggested from the title.
            if (txtItemUrl.Text.Length == 0)
            {
                txtItemUrl.Text = SuggestUrl();
            }

            // The lookup key has "~/" removed and invalid characters stripped.
            string cleanUrl = SiteUtils.RemoveInvalidUrlChars(txtItemUrl.Text.Replace("~/", string.Empty));
            FriendlyUrl friendlyUrl = new FriendlyUrl(siteSettings.SiteId, cleanUrl);

            // A conflict needs all three: the URL is taken, it belongs to a different page guid,
            // and the box text differs from the stored URL. The comparison with oldUrl is on the
            // raw box text, before "~/" is added below.
            if ((friendlyUrl.FoundFriendlyUrl) && (friendlyUrl.PageGuid != existingGuid) && (oldUrl != txtItemUrl.Text))
            {
                lblError.Text = Resources.SwirlingQuestionResource.PageUrlInUseBlogErrorMessage;
                return;
            }



            // A URL that is not in the friendly URL table is still refused when a physical page
            // exists at that path.
            if (!friendlyUrl.FoundFriendlyUrl)
            {
                if (WebPageInfo.IsPhysicalWebPage("~/" + cleanUrl))
                {
                    lblError.Text = Resources.SwirlingQuestionResource.PageUrlInUseBlogErrorMessage;
                    return;
                }
            }

            string oldCleanUrl = oldUrl.Replace("~/", string.Empty);
            string newCleanUrl = SiteUtils.RemoveInvalidUrlChars(txtItemUrl.Text.Replace("~/", string.Empty));
            // The box becomes "~/" plus the cleaned URL, and this form is what Create and Update
            // store.
            txtItemUrl.Text = "~/" + newCleanUrl;

            

            // Parsed with the current culture, then moved to UTC. Entering 10:00 with timeOffset
            // -5 and no time zone stores 15:00.
            DateTime startDate = DateTime.Parse(dpBeginDate.Text, System.Globalization.CultureInfo.CurrentCulture);
            startDate = (timeZone != null) ? startDate.ToUtc(timeZone) : startDate.AddHours(-timeOffset);
           
            // For a new item, or one that is not stored, Create returns the new guid through
            // itemGuid, and that guid is then used to reload the item.
            if (this.item == null)
            {
                repository.Create(this.moduleId, this.txtTitle.Text, this.txtQuestion.Text, this.ecAnswer.Text, this.chkIsPublished.Checked,
                    this.txtCreatedName.Text, this.txtCreatedEmail.Text, this.txtCreatedPhone.Text, SiteUtils.GetCurrentSiteUser().UserId, txtItemUrl.Text, chkIsHot.Checked,
                    out this.itemGuid, startDate);
            }
            else
            {
                repository.Update(this.itemGuid, this.txtTitle.Text, this.txtQuestion.Text, this.ecAnswer.Text, this.chkIsPublished.Checked,
                    this.txtCreatedName.Text, this.txtCreatedEmail.Text, this.txtCreatedPhone.Text, SiteUtils.GetCurrentSiteUser().UserId, txtItemUrl.Text, chkIsHot.Checked, startDate);
            }

            // Read again so that item.Guid is available for the friendly URL entry. After Create,
            // itemGuid holds the new guid.
            item = repository.GetOne(this.itemGuid);

            // The URL and redirect entries are written only when the cleaned URL had no friendly
            // URL entry. A URL that is already mapped skips this block.
            if (!friendlyUrl.FoundFriendlyUrl)
            {
                if ((cleanUrl.Length > 0) && (!WebPageInfo.IsPhysicalWebPage("~/" + cleanUrl)))
                {

                    // The new entry maps the cleaned URL to the answer view page for this item,
                    // page and module.
                    friendlyUrl = new FriendlyUrl();
                    friendlyUrl.SiteId = this.siteSettings.SiteId;
                    friendlyUrl.SiteGuid = siteSettings.SiteGuid;
                    friendlyUrl.PageGuid = item.Guid;
                    friendlyUrl.Url = cleanUrl;
                    friendlyUrl.RealUrl = "~/SwirlingQuestion/ViewAnswer.aspx?pageid="
                        + pageId.ToInvariantString() + "&mid=" + moduleId.ToInvariantString()
                        + "&item=" + item.Guid;
                    friendlyUrl.Save();
                }

                // A redirect from the old URL to the new one is added only when both are
                // non-empty, differ by SiteUtils.UrlsMatch, and neither already has a redirect
                // entry.
                if ((oldCleanUrl.Length > 0) && (newCleanUrl.Length > 0) && (!SiteUtils.UrlsMatch(oldCleanUrl, newCleanUrl)))
                {
                    if (!RedirectInfo.Exists(siteSettings.SiteId, oldCleanUrl)
                        && !RedirectInfo.Exists(siteSettings.SiteId, newCleanUrl))
                    {
                        RedirectInfo redirect = new RedirectInfo();
                        redirect.SiteGuid = siteSettings.SiteGuid;
                        redirect.SiteId = siteSettings.SiteId;
                        redirect.OldUrl = oldCleanUrl;
                        redirect.NewUrl = newCleanUrl;
                        redirect.Save();
                    }

                    // check for existing FriendlyURL entry for the old url and delete it
                    FriendlyUrl oldFriendlyUrl = new FriendlyUrl(siteSettings.SiteId, oldCleanUrl);
                    // Only an old entry that points at this item is deleted, so a URL held by
                    // another page is kept.
                    if ((oldFriendlyUrl.FoundFriendlyUrl) && (oldFriendlyUrl.PageGuid == item.Guid))
                    {
                        FriendlyUrl.DeleteUrl(oldFriendlyUrl.UrlId);

                    }
                }
            }

            // Sends the user back to the edit page for this page and module.
            Refresh();
        }

        private string SuggestUrl()
        {
            string suggestedTitle = txtTitle.Text;
            // When the setting is on, the user's current date is appended after a hyphen in
            // yyyy-MM-dd form, using timeZone when set and the offset otherwise.
            if (WebConfigSettings.AppendDateToBlogUrls)
            {
                suggestedTitle += (timeZone != null) ? "-" + DateTime.UtcNow.ToLocalTime(timeZone).ToString("yyyy-MM-dd") : "-" + (DateTime.UtcNow.AddHours(timeOffset)).ToString("yyyy-MM-dd");
            }

            // The title, with any date suffix, is turned into a friendly URL for the current site.
            return SiteUtils.SuggestFriendlyUrl(suggestedTitle, siteSettings);

        }

        private void Refresh()
        {
            WebUtils.SetupRedirect(this,
                SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + pageId.ToInvariantString()
                + "&mid=" + moduleId.ToInvariantString());
        }

        void gvItems_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Both commands build the item guid from the row's CommandArgument, and new Guid
            // throws if that text is not a guid.
            if (!UserCanEditModule(moduleId)) { return; }
            if (e.CommandName.Equals("EditItem"))
            {
                itemGuid = new Guid(e.CommandArgument.ToString());
                WebUtils.SetupRedirect(this,
                    SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + pageId.ToInvariantString()
                    + "&mid=" + moduleId.ToInvariantString() + "&item=" + itemGuid);
            }
            else if (e.CommandName.Equals("DeleteItem"))
            {
                itemGuid = new Guid(e.CommandArgument.ToString());
                // The row's item is deleted, and the user is redirected to the edit page with no
                // item selected.
                repository.Delete(itemGuid);
                WebUtils.SetupRedirect(this,
                    SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + pageId.ToInvariantString()
                    + "&mid=" + moduleId.ToInvariantString());
            }
        }

        void gvItems_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The grid is bound only on the first request, so paging sets the new index and binds
            // again.
            gvItems.PageIndex = e.NewPageIndex;
            this.BindData();
        }

        void gvItems_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ImageButton ibtnDelete = e.Row.FindControl("ibtnDelete") as ImageButton;

                // Each data row's delete image button gets the same confirmation prompt as
                // btnDelete.
                Utilities.AddConfirmButton(ibtnDelete, Resources.SwirlingQuestionResource.DeleteConfirmWarning);
            }
        }

        #endregion
    }
}
