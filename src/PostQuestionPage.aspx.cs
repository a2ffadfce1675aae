/*
 * Serves a form on which a visitor posts a question to a module, and on which an editor of that
 * module opens a stored question to change or delete it. OnInit reads the page, module and item
 * ids from the query string, then the module's settings. On the first request, Page_Load fills the
 * labels and copies the stored question into the form. Saving checks the math captcha, derives and
 * checks a friendly URL, creates or updates the question, then records the URL mapping and a
 * redirect from a changed URL. A successful save or delete always ends with a redirect to the
 * Finish page for the same page and module.
 */
namespace garmeLia
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using mojoPortal.Business;
    using mojoPortal.Business.WebHelpers;
    using mojoPortal.Web;
    using mojoPortal.Web.UI;
    using mojoPortal.Web.Framework;
    using ud_Utilities;
    using garmeLia.Business;
    using mojoPortal.Web.Controls;

    public partial class PostQuestionPage : mojoBasePage
    {
        #region Variables
        /// <summary>
        /// LoadParams passes these initial values to the query-string parsers as the defaults.
        /// </summary>
        private int pageId = -1;
        private int moduleId = -1;
        //Returns the Item ID
        private Guid itemGuid = Guid.Empty;
        private readonly SiteSettings siteSettings = CacheHelper.GetCurrentSiteSettings();
        /// <summary>
        /// Every read and write of a question on this page goes through this store.
        /// </summary>
        private readonly DBSwirlingQuestion repository = new DBSwirlingQuestion();
        /// <summary>
        /// Holds default settings until LoadPanels replaces it with the module's settings during
        /// OnInit, so code that runs at Load reads the module's values.
        /// </summary>
        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();
        /// <summary>
        /// Holds the last question read from the store; btnSave_Click creates a new question when
        /// this is null and updates the stored one otherwise.
        /// </summary>
        private ud_QA item = new ud_QA();

        /// <summary>
        /// LoadSettings reads both values again, but only on the first request; on postbacks
        /// SuggestUrl uses the values set by these initializers.
        /// </summary>
        protected double timeOffset = SiteUtils.GetUserTimeOffset();
        private TimeZoneInfo timeZone = SiteUtils.GetUserTimeZone();

        protected string EditContentImage = WebConfigSettings.EditContentImage;
        protected string DeleteLinkImage = WebConfigSettings.DeleteLinkImage;

        //Delete button text
        protected string DeleteLinkText = Resources.SwirlingQuestionResource.ButtonDelete;
        protected string DeleteLinkImageUrl = string.Empty;

        //Edit button text
        protected string EditLinkText = Resources.SwirlingQuestionResource.ButtonEdit;
        protected string EditLinkImageUrl = string.Empty;
        /// <summary>
        /// Null for an anonymous visitor, and btnSave_Click then records the question under user id
        /// 0.
        /// </summary>
        private readonly SiteUser user = SiteUtils.GetCurrentSiteUser();
        #endregion

        #region OnInit

        /// <summary>
        /// AllowSkinOverride is set before the base call so that it is in place when the base runs,
        /// and Page_Load is hooked before init begins.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            AllowSkinOverride = true;
            base.OnPreInit(e);
            Load += new EventHandler(this.Page_Load);
        }

        /// <summary>
        /// LoadParams must run before LoadPanels, because LoadPanels reads settings by the moduleId
        /// that LoadParams parses; both finish before the base init and before any button handler
        /// runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.LoadParams();
            this.LoadPanels();

            base.OnInit(e);
            SuppressPageMenu();
            btnSave.Click += new EventHandler(btnSave_Click);
            btnBack.Click += new EventHandler(btnBack_Click);
            btnDelete.Click += new EventHandler(btnDelete_Click);
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Scripts are registered on every request, postbacks included, while settings and labels
        /// are set only on the first request.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            this.Page.EnableViewState = true;

            SetupScripts();

            if (!Page.IsPostBack)
            {
                LoadSettings();
                PopulateLabels();
            }

            PopulateControls();
        }

        private void PopulateControls()
        {
            BindEdit();
        }

        /// <summary>
        /// Binding Item to edit
        /// </summary>
        private void BindEdit()
        {
            // Only the first request copies the stored question into the form; on a postback the
            // boxes keep what the user typed, and that is what btnSave_Click saves.
            if (!Page.IsPostBack)
            {
                // An empty itemGuid means a new question, so the form stays blank; LoadParams has
                // already emptied itemGuid for anyone who may not edit this module.
                if (!itemGuid.Equals(Guid.Empty))
                {
                    item = repository.GetOne(itemGuid);
                    if (item != null)
                    {
                        txtItemUrl.Text = item.ItemUrl;
                        txtCreatedPhone.Text = item.CreatedByPhone;
                        txtCreatedName.Text = item.CreatedByName;
                        txtCreatedEmail.Text = item.CreatedByEmail;

                        txtQuestion.Text = item.Question;
                        txtTitle.Text = item.Title;
                        // The hidden field holds the stored title, and SetupScripts hands it to
                        // the URL suggestion script.
                        hdnQuestion.Value = txtTitle.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Loading settings
        /// </summary>
        private void LoadSettings()
        {
            timeOffset = SiteUtils.GetUserTimeOffset();
            timeZone = SiteUtils.GetUserTimeZone();
            // config already holds the module settings here, because LoadPanels ran in OnInit; the
            // custom class is appended to the panel's existing CssClass.
            mp1.CssClass += config.CustomCssClass;
        }

        /// <summary>
        /// Localizing labels
        /// </summary>
        private void PopulateLabels()
        {
            PageTitle = SiteUtils.FormatPageTitle(siteSettings, Resources.SwirlingQuestionResource.SwirlingQuestionEditPage);
            moduleTitle.Header = Resources.SwirlingQuestionResource.SwirlingQuestionEditPage;
            
            btnBack.Text = Resources.SwirlingQuestionResource.ButtonBack;
            btnDelete.Text = Resources.SwirlingQuestionResource.ButtonDelete;
            btnSave.Text = Resources.SwirlingQuestionResource.ButtonSave;

            // Each image URL is ImageSiteRoot, then /Data/SiteImages/, then the configured file
            // name.
            EditLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + EditContentImage;
            DeleteLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + DeleteLinkImage;

            // add confirmation dialog
            if (itemGuid.Equals(Guid.Empty))
            {
                // There is nothing stored to remove while a new question is being posted, so
                // Delete is hidden.
                btnDelete.Visible = false;
            }
            Utilities.AddConfirmButton(btnDelete, Resources.SwirlingQuestionResource.DeleteConfirmWarning);
        }
        #endregion

        #region Base Event
        /// <summary>
        /// Delete Item
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // itemGuid names a question only when LoadParams kept it for an editor of this module;
            // after the delete the user goes to the Finish page.
            repository.Delete(itemGuid);
            Refresh();
        }
        /// <summary>
        /// Back
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            WebUtils.SetupRedirect(this, SiteUtils.GetCurrentPageUrl());
        }
        /// <summary>
        /// Btn Save
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // A wrong captcha answer stops the save before anything is read or written; the
            // message UpdatePanel is updated explicitly so that the error also shows on a partial
            // postback.
            if (!captcha.IsValid)
            {
                lblError.Text = Resources.SwirlingQuestionResource.WrongAnswer;
                updatePanelMessage.Update();
                return;
            }
            string oldFurl = string.Empty;
            Guid pageGuid = Guid.Empty;

            // When no stored question comes back, oldFurl stays empty and pageGuid stays
            // Guid.Empty.
            item = repository.GetOne(itemGuid);
            if (item != null)
            {
                oldFurl = item.ItemUrl;
                pageGuid = item.Guid;
            }

            if (txtItemUrl.Text.Length == 0)
            {
                // An empty URL box is filled from the title through SuggestUrl, so every later
                // step has a URL to check.
                txtItemUrl.Text = SuggestUrl();
            }

            // furlOnly is the typed URL without its ~/ prefix and with invalid characters removed;
            // for example, ~/my-question becomes my-question, the form in which mappings are
            // looked up and saved.
            string furlOnly = SiteUtils.RemoveInvalidUrlChars(
                txtItemUrl.Text.Replace("~/", string.Empty));

            FriendlyUrl furl = new FriendlyUrl(siteSettings.SiteId, furlOnly);
            // The URL counts as taken when it already maps to another page and differs from this
            // question's saved URL; for a new question pageGuid is Guid.Empty, so a mapping that
            // already exists blocks the save.
            if ((furl.FoundFriendlyUrl) && (furl.PageGuid != pageGuid) && (oldFurl != txtItemUrl.Text))
            {
                lblError.Text = Resources.SwirlingQuestionResource.PageUrlInUseBlogErrorMessage;
                return;
            }

            // A URL that has no mapping is still refused when a physical page of that name exists
            // under the site root.
            if (!furl.FoundFriendlyUrl)
            {
                // see if a file with same name exists
                if (WebPageInfo.IsPhysicalWebPage("~/" + furlOnly))
                {
                    lblError.Text = Resources.SwirlingQuestionResource.PageUrlInUseBlogErrorMessage;
                    return;
                }
            }

            // Both URLs lose their ~/ prefix so that they can be compared and stored in redirect
            // entries; the text box is then reset to ~/ plus the cleaned URL, and that is the form
            // saved with the question.
            string oldBlogUrl = oldFurl.Replace("~/", string.Empty);
            string newBlogUrl = SiteUtils.RemoveInvalidUrlChars(txtItemUrl.Text.Replace("~/", string.Empty));

            txtItemUrl.Text = "~/" + newBlogUrl;


            int userId = user == null ? 0 : user.UserId;
            // Create fills itemGuid through its out parameter, so the GetOne call below returns
            // the stored question in both branches.
            if (item == null)
            {
                repository.Create(moduleId, txtTitle.Text, txtQuestion.Text, string.Empty,
                    false, txtCreatedName.Text, txtCreatedEmail.Text, txtCreatedPhone.Text, userId, txtItemUrl.Text, false, out itemGuid);
            }
            else
            {
                repository.Update(itemGuid, txtTitle.Text, txtQuestion.Text, string.Empty,
                    false, txtCreatedName.Text, txtCreatedEmail.Text, txtCreatedPhone.Text, userId, txtItemUrl.Text, false);
            }
            // The question is read again so that item.Guid is available for the URL mapping and
            // for the check on the old mapping.
            item = repository.GetOne(itemGuid);
            // take care of updating friendly url and redirect etc
            if (!furl.FoundFriendlyUrl)
            {
                // A mapping is written only when furlOnly had none; a mapping that was found has
                // passed the checks above and is left unchanged.
                if ((furlOnly.Length > 0) && (!WebPageInfo.IsPhysicalWebPage("~/" + furlOnly)))
                {
                    // RealUrl points at ViewAnswer.aspx with this page, module and question; for
                    // pageId 5 and moduleId 12 it reads
                    // ~/SwirlingQuestion/ViewAnswer.aspx?pageid=5&mid=12&item= followed by the
                    // question's Guid.
                    FriendlyUrl newFriendlyUrl = new FriendlyUrl
                    {
                        SiteId = siteSettings.SiteId,
                        SiteGuid = siteSettings.SiteGuid,
                        PageGuid = item.Guid,
                        Url = furlOnly,
                        RealUrl = "~/SwirlingQuestion/ViewAnswer.aspx?pageid=" + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId) + "&item=" + item.Guid
                    };
                    newFriendlyUrl.Save();
                }

                // This block runs only when the new URL had no mapping and differs from a
                // non-empty old URL; it adds a redirect from old to new only when neither URL
                // already has a redirect entry.
                if ((oldBlogUrl.Length > 0) && (newBlogUrl.Length > 0) && (!SiteUtils.UrlsMatch(oldBlogUrl, newBlogUrl)))
                {

                    if (!RedirectInfo.Exists(siteSettings.SiteId, oldBlogUrl))
                    {
                        if (!RedirectInfo.Exists(siteSettings.SiteId, newBlogUrl))
                        {
                            RedirectInfo redirect = new RedirectInfo
                            {
                                SiteGuid = siteSettings.SiteGuid,
                                SiteId = siteSettings.SiteId,
                                OldUrl = oldBlogUrl,
                                NewUrl = newBlogUrl
                            };

                            redirect.Save();
                        }
                    }
                    // check for old friendly url
                    FriendlyUrl oldFriendlyUrl = new FriendlyUrl(siteSettings.SiteId, oldBlogUrl);
                    // The old mapping is removed only when it still points at this question, so
                    // another page's mapping of that URL is kept.
                    if (oldFriendlyUrl.FoundFriendlyUrl)
                    {
                        if (oldFriendlyUrl.PageGuid == item.Guid)
                        {
                            FriendlyUrl.DeleteUrl(oldFriendlyUrl.UrlId);
                        }
                    }
                }

            }

            // A successful save ends at the Finish page, the same as a delete, so the form is not
            // shown again.
            Refresh();
        }

        /// <summary>
        /// Suggesting Url
        /// </summary>
        /// <returns></returns>
        private string SuggestUrl()
        {
            // The title seeds the URL; when AppendDateToBlogUrls is on, the user's local date is
            // appended as -yyyy-MM-dd, taken from the time zone if there is one and from the hour
            // offset otherwise.
            string suggestedUrl = txtTitle.Text;
            if (WebConfigSettings.AppendDateToBlogUrls)
            {
                if (timeZone != null)
                {
                    suggestedUrl += "-" + DateTimeHelper.ToLocalTime(DateTime.UtcNow, timeZone).ToString("yyyy-MM-dd");
                }
                else
                {
                    suggestedUrl += "-" + DateTime.UtcNow.AddHours(timeOffset).ToString("yyyy-MM-dd");
                }
            }

            return SiteUtils.SuggestFriendlyUrl(suggestedUrl, siteSettings);
        }

        /// <summary>
        /// Refreshing Page
        /// </summary>
        private void Refresh()
        {
            // The Finish page receives the page and module ids but not the question's Guid.
            WebUtils.SetupRedirect(this, SiteRoot + "/SwirlingQuestion/Finish.aspx?pageid=" + UIHelper.ToInvariantString(pageId) + "&mid=" + UIHelper.ToInvariantString(moduleId));
        }

        /// <summary>
        /// Setup external scripts for url suggest.
        /// </summary>
        private void SetupScripts()
        {
            // Each include is registered once per page under its key, so repeated calls do not
            // emit the script tag twice.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("sarissa"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                               this.GetType(),
                               "sarissa",
                               "<script src=\"" + ResolveUrl("~/ClientScript/sarissa/sarissa.js") + "\" type=\"text/javascript\"></script>");
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("sarissa_ieemu_xpath"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                               this.GetType(),
                               "sarissa_ieemu_xpath",
                               "<script src=\"" + ResolveUrl("~/ClientScript/sarissa/sarissa_ieemu_xpath.js") + "\" type=\"text/javascript\"></script>");
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("friendlyurlsuggest"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                               this.GetType(),
                               "friendlyurlsuggest",
                               "<script src=\"" + ResolveUrl("~/ClientScript/friendlyurlsuggest_v2.js") + "\" type=\"text/javascript\"></script>");
            }

            string scriptFocus = string.Empty;
            if (itemGuid == Guid.Empty)
            {
                // Focus goes to the title box only when a new question is being posted.
                scriptFocus = "document.getElementById('" + txtTitle.ClientID + "').focus();";
            }
            // UrlHelper receives the title box, the URL box, the hidden title, the warning span
            // and the address of the URL suggestion service, in that order.
            string script = "<script type=\"text/javascript\">"
                  + "new UrlHelper( document.getElementById('" + txtTitle.ClientID
                  + "'),  document.getElementById('" + txtItemUrl.ClientID
                  + "'), document.getElementById('" + hdnQuestion.ClientID
                  + "'), document.getElementById('" + spnUrlWarning.ClientID
                  + "'), \"" + SiteRoot + "/Article/BlogUrlSuggestService.ashx\"); "
                  + scriptFocus
                  + "</script>";

            // ASP.NET renders startup scripts at the end of the form, after the elements that the
            // script looks up by ClientID.
            if (!Page.ClientScript.IsStartupScriptRegistered(this.UniqueID + "urlscript"))
            {
                Page.ClientScript.RegisterStartupScript(
                    this.GetType(),
                    this.UniqueID + "urlscript",
                    script);
            }

        }

        #endregion

        #region Private Method
        /// <summary>
        /// Loading Params from Url
        /// </summary>
        private void LoadParams()
        {
            // The query-string keys are pageid, mid and itemid, while the ViewAnswer mapping built
            // in btnSave_Click uses the key item for the Guid.
            pageId = WebUtils.ParseInt32FromQueryString("pageid", pageId);
            moduleId = WebUtils.ParseInt32FromQueryString("mid", true, moduleId);
            itemGuid = WebUtils.ParseGuidFromQueryString("itemid", itemGuid);
            // Only an editor of the module opens one of its questions here; for anyone else, or a
            // question of another module, the form is for a new question.
            ud_QA named = repository.GetOne(itemGuid);
            if (!UserCanEditModule(moduleId) || (named != null && named.ModuleId != moduleId)) { itemGuid = Guid.Empty; }
        }
        /// <summary>
        /// Loading Panel
        /// </summary>
        private void LoadPanels()
        {
            // Settings are read by moduleId, so LoadParams must already have run; LoadSideContent
            // gets the module's choices of side panels.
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
    }
}
