/*
 * Serves an admin page for one module's questions and answers: it lists the module's published
 * items in a paged grid and holds a form that creates or edits one item, with its answer text,
 * publish and hot flags, a date and a friendly URL. OnInit reads the page, module and item keys
 * from the query string and loads module settings before Page_Load runs. Page_Load checks edit
 * rights and, on the first request only, fills labels, the grid and the form. Save, delete and
 * grid commands each check edit rights again, write through the DBSwirlingQuestion repository and
 * end with a redirect to the edit list. A second class removes a module's items, comments,
 * metadata and friendly URLs when the module is deleted.
 */
namespace garmeLia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    using mojoPortal.Business;
    using garmeLia.Business;
    using mojoPortal.Business.WebHelpers;
    using mojoPortal.Web;
    using mojoPortal.Web.Controls;
    using mojoPortal.Web.Framework;
    using mojoPortal.Web.UI;

    public partial class SwirlingQuestionPublished : mojoBasePage
    {
        /// <summary>
        /// Stays -1 when the query string has no pageid; it is only passed on in the URLs this page
        /// builds.
        /// </summary>
        private int pageId = -1;
        /// <summary>
        /// Read in OnInit, so it is set before Page_Load and every click handler run their
        /// edit-rights check with it.
        /// </summary>
        private int moduleId = -1;
        /// <summary>
        /// Guid.Empty means the form is for a new item: the delete button is hidden, the title gets
        /// focus, and a save calls Create instead of Update.
        /// </summary>
        private Guid itemGuid = Guid.Empty;
        /// <summary>
        /// Replaced in LoadPanels with a configuration built from the module's settings, so
        /// LoadSettings reads the module's CSS class and not the defaults.
        /// </summary>
        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();
        protected string EditContentImage = mojoPortal.Web.WebConfigSettings.EditContentImage;
        protected string DeleteLinkImage = mojoPortal.Web.WebConfigSettings.DeleteLinkImage;
        protected string DeleteLinkText = Resources.SwirlingQuestionResource.ButtonDelete;
        /// <summary>
        /// Filled in PopulateLabels from ImageSiteRoot and DeleteLinkImage; protected so the page
        /// markup can read it.
        /// </summary>
        protected string DeleteLinkImageUrl = string.Empty;
        protected string EditLinkText = Resources.SwirlingQuestionResource.ButtonEdit;
        /// <summary>
        /// Built the same way from EditContentImage; it stays empty on postbacks, because
        /// PopulateLabels runs only on the first request.
        /// </summary>
        protected string EditLinkImageUrl = string.Empty;

        private readonly DBSwirlingQuestion repository = new DBSwirlingQuestion();
        /// <summary>
        /// Holds the record being edited. BindEdit and btnSave_Click each replace it with a fresh
        /// read, so no value carries over between requests.
        /// </summary>
        private ud_QA item = new ud_QA();

        /// <summary>
        /// Wired to Load in OnPreInit. By then OnInit has already read moduleId, so the rights
        /// check sees the module named in the query string.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            Page.EnableViewState = true;
            // Runs on every request, postbacks included, so the URL helper script is registered
            // again after a save that fails validation.
            SetupScripts();

            if (!UserCanEditModule(moduleId))
            {
                // The return stops the form and grid from being filled for a user who may not edit
                // this module.
                WebUtils.SetupRedirect(this, SiteRoot + "/AccessDenied.aspx");
                return;
            }

            // On postbacks the controls keep their values from view state, which is turned on
            // above; binding them again would overwrite what the user typed.
            if (!Page.IsPostBack)
            {
                LoadSettings();
                PopulateLabels();
                PopulateControls();
            }
        }
        private void PopulateControls()
        {

            // The grid is bound before the form, but the two are independent: the grid shows every
            // published item of the module, and the form shows only itemGuid's item.
            BindData();
            BindEdit();
        }

        // Read with the page, so that a save, which is a postback, converts the date too.
        protected double timeOffset = SiteUtils.GetUserTimeOffset();
        TimeZoneInfo timeZone = SiteUtils.GetUserTimeZone();
        /// <summary>
        /// Fills the form from the stored item. The stored date is UTC; it is shown in user time
        /// with the short "g" pattern of the current culture, and ParamsAreValid and btnSave_Click
        /// later parse that text with the same culture.
        /// </summary>
        private void BindEdit()
        {
            if (Page.IsPostBack) { return; }
            // A new item's date picker starts at the current time as well, as below.
            if (itemGuid.Equals(Guid.Empty)) { dpBeginDate.Text = DateTimeHelper.LocalizeToCalendar(DateTime.UtcNow.AddHours(timeOffset).ToString("g")); return; }
            item = repository.GetOne(itemGuid);
            // A guid that matches no record is treated like a new item: only the date is filled.
            if (item == null) { dpBeginDate.Text = DateTimeHelper.LocalizeToCalendar(DateTime.UtcNow.AddHours(timeOffset).ToString("g")); }
            else
            {
                txtItemUrl.Text = item.ItemUrl;
                txtCreatedPhone.Text = item.CreatedByPhone;
                txtCreatedName.Text = item.CreatedByName;
                txtCreatedEmail.Text = item.CreatedByEmail;
                ecAnswer.Text = item.Answer;
                txtQuestion.Text = item.Question; 
                dpBeginDate.ShowTime = true;
                // With a time zone the zone's rules convert the date. Without one a fixed offset
                // is added: a stored 14:00 UTC with timeOffset 2 shows as 16:00.
                dpBeginDate.Text = timeZone == null
                    ? DateTimeHelper.LocalizeToCalendar(item.LastModified.AddHours(timeOffset).ToString("g"))
                    : DateTimeHelper.ToLocalTime(item.LastModified, timeZone).ToString("g");

                // A null IsHot leaves the checkbox at its markup default.
                if (item.IsHot.HasValue) chkIsHot.Checked = item.IsHot.Value;

                txtTitle.Text = item.Title;
                chkIsPublished.Checked = item.IsPublished;
                // The hidden field keeps the title as loaded; the URL helper script set up in
                // SetupScripts receives it together with the title box.
                hdnQuestion.Value = txtTitle.Text;
            }
        }


        private void BindData()
        {
            // Called again by gvItems_PageIndexChanging, because the grid keeps no data source
            // between requests.
            List<ud_QA> itemList = repository.GetAllPublished(moduleId);
            gvItems.DataSource = itemList;
            // Paging is turned on only for more than ten rows. This is set before DataBind, so the
            // first page already has its pager.
            gvItems.AllowPaging = (itemList.Count > 10);
            gvItems.DataBind();
        }


        private void LoadSettings()
        {

            // These repeat the field initializers for the first request; postbacks rely on the
            // initializers alone, since LoadSettings is not called then.
            timeOffset = SiteUtils.GetUserTimeOffset();
            timeZone = SiteUtils.GetUserTimeZone();

            // The module's class is appended to whatever CssClass the markup gave the panel.
            mp1.CssClass += config.CustomCssClass;
        }

        private void PopulateLabels()
        {
            PageTitle = SiteUtils.FormatPageTitle(siteSettings, Resources.SwirlingQuestionResource.SwirlingQuestionEditPage);
            lblHeader.Text = Resources.SwirlingQuestionResource.SwirlingQuestionEditPage;
            btnBack.Text = Resources.SwirlingQuestionResource.ButtonBack;
            btnDelete.Text = Resources.SwirlingQuestionResource.ButtonDelete;
            btnSave.Text = Resources.SwirlingQuestionResource.ButtonSave;
            // Column indexes refer to the grid's column order in the markup; the first two columns
            // are taken to be title and question.
            gvItems.Columns[0].HeaderText = Resources.SwirlingQuestionResource.SwirlingQuestionTitle;
            gvItems.Columns[1].HeaderText = Resources.SwirlingQuestionResource.SwirlingQuestionQuestion;
            EditLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + EditContentImage;
            DeleteLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + DeleteLinkImage;
            // With no item there is nothing to delete. btnDelete_Click also uses itemGuid, so the
            // button must never act on an empty key.
            if (itemGuid.Equals(System.Guid.Empty))
            {
                btnDelete.Visible = false;
            }
            ud_Utilities.Utilities.AddConfirmButton(btnDelete, Resources.SwirlingQuestionResource.DeleteConfirmWarning);
            ecAnswer.WebEditor.ToolBar = mojoPortal.Web.Editor.ToolBar.FullWithTemplates;

            btnUnpublished.Text = Resources.SwirlingQuestionResource.UnpublishedQuestion;
            // PostBackUrl posts the form across to the other admin page instead of raising a click
            // event here.
            btnUnpublished.PostBackUrl = SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionUnpublished.aspx?pageid="
               + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId) ;
            btnAll.Text = Resources.SwirlingQuestionResource.AllQuestion;
            btnAll.PostBackUrl = SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid="
               + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId) ;

           

        }

        /// <summary>
        /// Deletes the item named by the query string, then redirects to the edit list, so this
        /// page does not render again with a deleted item.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            repository.Delete(itemGuid);
            Refresh();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            WebUtils.SetupRedirect(this,
                 SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid="
                   + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId));
        }

        /// <summary>
        /// Only checks that the date text parses in the current culture; the parsed value is thrown
        /// away and btnSave_Click parses it again. Exceptions other than the two caught here are
        /// not handled.
        /// </summary>
        private bool ParamsAreValid()
        {
            try
            {
                DateTime.Parse(dpBeginDate.Text);
            }
            catch (FormatException)
            {
                lblError.Text = Resources.SwirlingQuestionResource.ParseDateFailureMessage;
                return false;
            }
            catch (ArgumentNullException)
            {
                lblError.Text = Resources.SwirlingQuestionResource.ParseDateFailureMessage;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Steps run in a set order: rights check, date check, URL conflict checks, write, re-read,
        /// then friendly URL and redirect upkeep. Any error sets lblError and returns before
        /// anything is written.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            if (!ParamsAreValid()) return;

            string oldUrl = string.Empty;
            Guid existingGuid = Guid.Empty;

            // The stored record decides both create versus update and the old URL, which lets the
            // item keep its own friendly URL without tripping the conflict check.
            item = repository.GetOne(itemGuid);
            if (item != null)
            {
                oldUrl = item.ItemUrl;
                existingGuid = item.Guid;
            }

            // An empty URL box is filled from the title, so a friendly URL is checked and saved
            // even when the user typed none.
            if (txtItemUrl.Text.Length == 0) txtItemUrl.Text = SuggestUrl();

            //remove illegal characters in url
            string cleanUrl = SiteUtils.RemoveInvalidUrlChars(txtItemUrl.Text.Replace("~/", string.Empty));
            FriendlyUrl friendlyUrl = new FriendlyUrl(siteSettings.SiteId, cleanUrl);
            // A match is an error only when it belongs to another page guid and the typed text
            // differs from the stored URL. Example: an item stored with "~/faq" whose box still
            // reads "~/faq" passes.
            if ((friendlyUrl.FoundFriendlyUrl) && (friendlyUrl.PageGuid != existingGuid) && (oldUrl != txtItemUrl.Text))
            {
                lblError.Text = Resources.SwirlingQuestionResource.PageUrlInUseBlogErrorMessage;
                return;
            }

            if (!friendlyUrl.FoundFriendlyUrl)
            {
                // With no friendly URL match, the clean URL must still not name a real file under
                // the site root.
                if (WebPageInfo.IsPhysicalWebPage("~/" + cleanUrl))
                {
                    lblError.Text = Resources.SwirlingQuestionResource.PageUrlInUseBlogErrorMessage;
                    return;
                }
            }

            string oldCleanUrl = oldUrl.Replace("~/", string.Empty);
            string newCleanUrl = SiteUtils.RemoveInvalidUrlChars(txtItemUrl.Text.Replace("~/", string.Empty));
            // The stored URL always starts with "~/" whether or not the user typed it; the
            // friendly URL records below use the form without it.
            txtItemUrl.Text = "~/" + newCleanUrl;
            DateTime beginDateUtc = DateTime.Parse(
                dpBeginDate.Text,
                CultureInfo.CurrentCulture);
            // This reverses the conversion in BindEdit. Example: text 16:00 with timeOffset 2 and
            // no time zone is stored as 14:00 UTC.
            beginDateUtc = timeZone != null
                ? beginDateUtc.ToUtc(timeZone)
                : beginDateUtc.AddHours(-timeOffset);

            // No stored item means the page was opened without an "item" query value, or with one
            // that names no item, so the save creates a new record.
            if (item == null)
            {
                repository.Create(
                    moduleId,
                    txtTitle.Text, txtQuestion.Text, ecAnswer.Text, chkIsPublished.Checked,
                    txtCreatedName.Text, txtCreatedEmail.Text, txtCreatedPhone.Text,
                    SiteUtils.GetCurrentSiteUser().UserId, txtItemUrl.Text, chkIsHot.Checked, out itemGuid, beginDateUtc);
            }
            else
            {
                repository.Update(
                    itemGuid,
                    txtTitle.Text, txtQuestion.Text, ecAnswer.Text, chkIsPublished.Checked,
                    txtCreatedName.Text, txtCreatedEmail.Text, txtCreatedPhone.Text,
                    SiteUtils.GetCurrentSiteUser().UserId, txtItemUrl.Text, chkIsHot.Checked, beginDateUtc);
            }

            // The item is read again after the write so that, on create, item.Guid holds the key
            // filled into itemGuid by the out parameter. The friendly URL and redirect below need
            // that key.
            item = repository.GetOne(itemGuid);

            // Friendly URL records are written only when the URL was free. If it already belongs
            // to this item, nothing here changes.
            if (!friendlyUrl.FoundFriendlyUrl)
            {
                if ((cleanUrl.Length > 0) && (!WebPageInfo.IsPhysicalWebPage("~/" + cleanUrl)))
                {
                    // The friendly URL maps the clean URL to the public answer page for this item,
                    // keyed by the item's guid so the delete handler can find it later.
                    FriendlyUrl f = new FriendlyUrl()
                    {
                        SiteId = siteSettings.SiteId,
                        SiteGuid = siteSettings.SiteGuid,
                        PageGuid = item.Guid,
                        Url = cleanUrl,
                        RealUrl = "~/SwirlingQuestion/ViewAnswer.aspx?pageid="
                           + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId) + "&item=" + item.Guid
                    };
                    f.Save();
                }

                // When an existing item's URL changes, a redirect from old to new is added, unless
                // either URL already has a redirect record.
                if ((oldCleanUrl.Length > 0) && (newCleanUrl.Length > 0) && (!SiteUtils.UrlsMatch(oldCleanUrl, newCleanUrl)))
                {
                    if (!RedirectInfo.Exists(siteSettings.SiteId, oldCleanUrl)
                        && !RedirectInfo.Exists(siteSettings.SiteId, newCleanUrl))
                    {
                        RedirectInfo redirect = new RedirectInfo()
                        {
                            SiteGuid = siteSettings.SiteGuid,
                            SiteId = siteSettings.SiteId,
                            OldUrl = oldCleanUrl,
                            NewUrl = newCleanUrl
                        };

                        redirect.Save();
                    }

                    FriendlyUrl existingFriendlyUrl = new FriendlyUrl(siteSettings.SiteId, oldCleanUrl);
                    // The old friendly URL is removed only if it still points at this item, so a
                    // URL another page has since taken is left alone.
                    if ((existingFriendlyUrl.FoundFriendlyUrl) && (existingFriendlyUrl.PageGuid == item.Guid))
                    {
                        FriendlyUrl.DeleteUrl(existingFriendlyUrl.UrlId);
                    }

                }

            }

            Refresh();

        }

        /// <summary>
        /// Example: title "How to pay", with date appending on, becomes "How to pay-yyyy-MM-dd" in
        /// user local time before SiteUtils turns it into a URL.
        /// </summary>
        private string SuggestUrl()
        {
            //format the title  to be used as filename
            string suggestedUrl = txtTitle.Text;

            if (WebConfigSettings.AppendDateToBlogUrls)
            {
                suggestedUrl += "-" + (timeZone == null ? DateTime.UtcNow.AddHours(timeOffset).ToString("yyyy-MM-dd") : DateTimeHelper.ToLocalTime(DateTime.UtcNow, timeZone).ToString("yyyy-MM-dd"));
            }

            return SiteUtils.SuggestFriendlyUrl(suggestedUrl, siteSettings);
        }

        /// <summary>
        /// Every successful save or delete ends here; the redirect drops the item key, so the edit
        /// list opens with no item selected.
        /// </summary>
        private void Refresh()
        {
            WebUtils.SetupRedirect(this,
                SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid="
                  + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId));
        }

        #region GridView Events

        /// <summary>
        /// CommandArgument must be a guid string; new Guid throws on any other text. Both commands
        /// end with a redirect, so this page does not render again after them.
        /// </summary>
        private void gvItems_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            if (e.CommandName.Equals("EditItem"))
            {
                itemGuid = new Guid(e.CommandArgument.ToString());

                WebUtils.SetupRedirect(this,
                 SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid="
                   + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId) + "&item=" + itemGuid);
            }
            else if (e.CommandName.Equals("DeleteItem"))
            {
                itemGuid = new Guid(e.CommandArgument.ToString());
                // The delete acts on the row's guid. It replaces itemGuid only for this request;
                // the key in the query string is not changed.
                repository.Delete(itemGuid);

                WebUtils.SetupRedirect(this,
                 SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid="
                   + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId));
            }
        }

        private void gvItems_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            // The new index must be set before BindData, or the grid would bind its old page
            // again.
            gvItems.PageIndex = e.NewPageIndex;
            BindData();
        }

        private void gvItems_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no delete button, so only data rows get the
            // confirm prompt.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ImageButton ibtnDelete = e.Row.FindControl("ibtnDelete") as ImageButton;
                
                // The template is taken to contain an ImageButton with the id ibtnDelete;
                // FindControl returns null for any other control type.
                ud_Utilities.Utilities.AddConfirmButton(ibtnDelete, Resources.SwirlingQuestionResource.DeleteConfirmWarning);
            }
        }

        #endregion

        private void SetupScripts()
        {
            // Each script is registered under a fixed key, so a second call in the same request
            // adds no duplicate tag.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("sarissa"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(),
                    "sarissa",
                    "<script src=\"" + ResolveUrl("~/ClientScript/sarissa/sarissa.js") + "\" type=\"text/javascript\"></script>");
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("sarissa_ieemu_xpath"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(),
                    "sarissa_ieemu_xpath",
                    "<script src=\"" + ResolveUrl("~/ClientScript/sarissa/sarissa_ieemu_xpath.js") + "\" type=\"text/javascript\"></script>");
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("friendlyurlsuggest"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(),
                    "friendlyurlsuggest",
                    "<script src=\"" + ResolveUrl("~/ClientScript/friendlyurlsuggest_v2.js") + "\" type=\"text/javascript\"></script>");
            }

            string focusScript = string.Empty;
            // Only a new item gets the focus script, so opening an existing item does not move the
            // cursor to the title.
            if (itemGuid == System.Guid.Empty)
            {
                focusScript = "document.getElementById('" + txtTitle.ClientID + "').focus();";
            }

            // Ties the title box, URL box, hidden field and warning span to the site's URL
            // suggestion service, using the controls' client ids.
            string urlScript = "<script type=\"text/javascript\">new UrlHelper( document.getElementById('"
                + txtTitle.ClientID + "'),  document.getElementById('"
                + txtItemUrl.ClientID + "'), document.getElementById('"
                + hdnQuestion.ClientID + "'), document.getElementById('"
                + spnUrlWarning.ClientID + "'), \""
                + SiteRoot + "/Article/BlogUrlSuggestService.ashx\"); "
                + focusScript
                + "</script>";

            // Keyed with UniqueID so the startup script is added only once per page.
            if (!Page.ClientScript.IsStartupScriptRegistered(UniqueID + "urlscript"))
            {
                Page.ClientScript.RegisterStartupScript(
                    GetType(),
                    UniqueID + "urlscript",
                    urlScript);
            }
        }

        #region OnInit

        /// <summary>
        /// AllowSkinOverride is set before base.OnPreInit, which runs during PreInit, the stage
        /// where a page's theme is applied.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            AllowSkinOverride = true;
            base.OnPreInit(e);

            Load += new EventHandler(Page_Load);
            // The editor is set up here, before OnInit, so PopulateLabels can later set its
            // toolbar.
            SiteUtils.SetupEditor(ecAnswer);

        }

        override protected void OnInit(EventArgs e)
        {
            // Query values and module settings are loaded before base.OnInit and so before
            // Page_Load, which needs moduleId for its rights check and config for its CSS class.
            LoadParams();
            LoadPanels();

            base.OnInit(e);

            SuppressPageMenu();

            // Handlers are wired in code, so the markup must not wire the same events again.
            btnSave.Click += new EventHandler(btnSave_Click);
            btnBack.Click += new EventHandler(btnBack_Click);
            btnDelete.Click += new EventHandler(btnDelete_Click);

            gvItems.RowCommand += new GridViewCommandEventHandler(gvItems_RowCommand);
            gvItems.RowDataBound += new GridViewRowEventHandler(gvItems_RowDataBound);
            gvItems.PageIndexChanging += new GridViewPageEventHandler(gvItems_PageIndexChanging);
        }

        private void LoadParams()
        {
            // The last argument is the default kept when the value is missing or does not parse:
            // -1 for the ids and Guid.Empty for the item.
            pageId = WebUtils.ParseInt32FromQueryString("pageid", pageId);
            moduleId = WebUtils.ParseInt32FromQueryString("mid", true, moduleId);
            itemGuid = WebUtils.ParseGuidFromQueryString("item", itemGuid);
            // An item of another module is not this module's to edit: the form is for a new item.
            ud_QA named = repository.GetOne(itemGuid);
            if (named != null && named.ModuleId != moduleId) { itemGuid = Guid.Empty; }
        }

        private void LoadPanels()
        {
            // Settings are read by module id; moduleId must already be set by LoadParams.
            Hashtable moduleSettings = ModuleSettings.GetModuleSettings(moduleId);
            config = new SwirlingQuestionConfiguration(moduleSettings);

            // Each side column is shown only when its config key says so; without a key the page
            // shows no side content and center setting 0.
            bool showLeftColumn = ConfigHelper.GetBoolProperty("ShowLeftColumnAdmin", false);
            bool showRightColumn = ConfigHelper.GetBoolProperty("ShowRightColumnAdmin", false);
            bool showTopColumn = ConfigHelper.GetBoolProperty("ShowTopColumnAdmin", false);
            bool showBottomColumn = ConfigHelper.GetBoolProperty("ShowBottomColumnAdmin", false);
            int showCenterColumn = ConfigHelper.GetIntProperty("ShowCenterColumnAdmin", 0);

            LoadSideContent(
                showLeftColumn,
                showRightColumn,
                showTopColumn,
                showBottomColumn,
                showCenterColumn);

        }
        #endregion
    }

    /// <summary>
    /// Called when the module is removed. It deletes the module's items with their friendly URLs,
    /// which are keyed by the item, their comments, the content metadata, and friendly URLs whose
    /// page key equals the module key.
    /// </summary>
    public class SwirlingQuestionContentDeleteHandler : ContentDeleteHandlerProvider
    {

        /// <summary>
        /// Friendly URLs are removed per item before DeleteByModule, because once the items are
        /// deleted GetAll can no longer list their guids.
        /// </summary>
        public override void DeleteContent(int moduleId, Guid moduleGuid)
        {
            DBSwirlingQuestion repository = new DBSwirlingQuestion();

            DBSwirlingQuestionComment commentRepository
              = new DBSwirlingQuestionComment();

            foreach (ud_QA item in repository.GetAll(moduleId)) { FriendlyUrl.DeleteByPageGuid(item.Guid); }
            repository.DeleteByModule(moduleId);
            
            // delete associated comments
            commentRepository.DeleteByModule(moduleId);

            ContentMetaRespository metaRepository = new ContentMetaRespository();
            metaRepository.DeleteByModule(moduleGuid);

            // This step uses the module guid as the page key, unlike the loop above, which uses
            // each item's guid.
            FriendlyUrl.DeleteByPageGuid(moduleGuid);
        }

    }
}
