/*
 * Administers a module's question-and-answer items: a grid lists every item of the module, and a
 * form creates a new item or edits the one named by "item" in the query string. Init reads the
 * query string, drops an item that belongs to another module and chooses the admin side panels.
 * Load rejects users without edit rights and binds the grid and form on the first request. Saving
 * checks the date, rejects a URL held by another friendly URL or a physical page, then creates or
 * updates through the repository and keeps friendly URLs and redirects in step. Every action ends
 * by redirecting back here, which rebinds from stored data.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using mojoPortal.Business;
using mojoPortal.Web;
using mojoPortal.Web.Controls;
using mojoPortal.Web.Editor;
using mojoPortal.Web.Framework;
using mojoPortal.Web.UI;
using garmeLia.Business;
using ud_Utilities;
using Resources;

namespace garmeLia
{
    public partial class SwirlingQuestionEdit : mojoBasePage
    {
        /// <summary>
        /// Set by LoadParams; an empty itemGuid means the form is for a new item.
        /// </summary>
        private int pageId = -1;
        private int moduleId = -1;
        private Guid itemGuid = Guid.Empty;
        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();
        
        /// <summary>
        /// Image file names from web config, joined to the site image folder in BindData.
        /// </summary>
        protected string EditContentImage = WebConfigSettings.EditContentImage;
        protected string DeleteLinkImage = WebConfigSettings.DeleteLinkImage;

        /// <summary>
        /// Protected so the page markup can bind grid links to them; the two URLs stay empty until
        /// BindData runs.
        /// </summary>
        protected string DeleteLinkText = SwirlingQuestionResource.ButtonDelete;
        protected string DeleteLinkImageUrl = string.Empty;
        protected string EditLinkText = SwirlingQuestionResource.ButtonEdit;
        protected string EditLinkImageUrl = string.Empty;
        
        /// <summary>
        /// timeOffset is used by SuggestUrl only when timeZone is null.
        /// </summary>
        protected double timeOffset = SiteUtils.GetUserTimeOffset();
        private TimeZoneInfo timeZone = SiteUtils.GetUserTimeZone();
        
        private readonly DBSwirlingQuestion repository = new DBSwirlingQuestion();
        /// <summary>
        /// Holds the item last read by GetOne; null means no stored item matches itemGuid, which
        /// makes a save create one.
        /// </summary>
        private ud_QA item = new ud_QA();



        private void Page_Load(object sender, EventArgs e)
        {
            Page.EnableViewState = true;

            // Runs on every request, postbacks included, so the URL helper script is always
            // present.
            SetupScripts();

            // Checked before anything is bound; the return stops the first-request binding after a
            // denied user is redirected.
            bool canEdit = UserCanEditModule(moduleId);

            if (!canEdit)
            {
                WebUtils.SetupRedirect(this, SiteRoot + "/AccessDenied.aspx");
                return;
            }
            

            if (!Page.IsPostBack)
            {
                // LoadSettings runs only on the first request; timeZone and timeOffset are also
                // read with the page, so SuggestUrl, called from btnSave_Click, dates a suggested
                // URL in the user's time on postbacks too.
                LoadSettings();
                PopulateLabels();
                // Bound on the first request only: a postback keeps the grid's rows from view
                // state, so the row that raised EditItem or DeleteItem is still there to raise it.
                PopulateControls();
            }
        }

        /// <summary>
        /// The grid is bound before the form; both read the repository directly.
        /// </summary>
        private void PopulateControls()
        {
            BindData();
            BindEdit();
        }

        private void BindEdit()
        {
            // Guard so posted form values are never replaced by stored ones.
            if (Page.IsPostBack) return;
            // With no item in the query string the form stays blank for a new entry, apart from a
            // default date of now.
            if (itemGuid.Equals(Guid.Empty)) { dpBeginDate.Text = DateTime.Now.ToString(); return; }
            
            item = repository.GetOne(itemGuid);
            if (item == null)
            {
                // The item in the query string was not found, so the form stays empty apart from a
                // default date of now. A later save creates the item, as no stored item is found.
                dpBeginDate.Text = DateTime.Now.ToString();
                return;
            }

            txtItemUrl.Text = item.ItemUrl;
            txtCreatedPhone.Text = item.CreatedByPhone;
            txtCreatedName.Text = item.CreatedByName;
            txtCreatedEmail.Text = item.CreatedByEmail;
            ecAnswer.Text = item.Answer;
            txtQuestion.Text = item.Question;
            // IsHot is nullable; null leaves the check box in its default state.
            if (item.IsHot.HasValue) chkIsHot.Checked = item.IsHot.Value;
            txtTitle.Text = item.Title;
            chkIsPublished.Checked = item.IsPublished;
            // The stored LastModified fills the date picker, and that value goes back as
            // publishDate on the next save.
            dpBeginDate.ShowTime = true;
            dpBeginDate.Text = item.LastModified.ToString();
            // The hidden field keeps the title the item was loaded with and is handed to the
            // UrlHelper script in SetupScripts.
            hdnQuestion.Value = txtTitle.Text;
        }

        private void BindData()
        {
            EditLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + EditContentImage;
            DeleteLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + DeleteLinkImage;
            // Header texts come from resources, so the grid needs at least two columns.
            gvItems.Columns[0].HeaderText = SwirlingQuestionResource.SwirlingQuestionTitle;
            gvItems.Columns[1].HeaderText = SwirlingQuestionResource.SwirlingQuestionQuestion;
            // Every item of the module is listed, published or not, as GetAll takes only the
            // moduleId.
            List<ud_QA> items = repository.GetAll(moduleId);
            gvItems.DataSource = items;
            // Paging is set before DataBind, so with more than 10 items the first page has its
            // pager. With 10 or fewer items the grid shows every item with no pager.
            gvItems.AllowPaging = items.Count > 10;
            gvItems.DataBind();
        }

        private void LoadSettings()
        {
            timeOffset = SiteUtils.GetUserTimeOffset();
            timeZone = SiteUtils.GetUserTimeZone();
            
            // CustomCssClass is appended to the panel's existing class string.
            mp1.CssClass += config.CustomCssClass;
        }


        private void PopulateLabels()
        {

            PageTitle = SiteUtils.FormatPageTitle(siteSettings, SwirlingQuestionResource.SwirlingQuestionEditPage);
            lblHeader.Text = SwirlingQuestionResource.SwirlingQuestionEditPage;
            btnBack.Text = SwirlingQuestionResource.ButtonBack;
            btnDelete.Text = SwirlingQuestionResource.ButtonDelete;
            btnSave.Text = SwirlingQuestionResource.ButtonSave;

            // A new item has nothing to delete, so its Delete button is hidden.
            if (itemGuid.Equals(Guid.Empty))
            {
                btnDelete.Visible = false;
            }
            
            // Adds a confirmation prompt to Delete before it posts back.
            Utilities.AddConfirmButton(btnDelete, SwirlingQuestionResource.DeleteConfirmWarning);

           

            ecAnswer.WebEditor.ToolBar = ToolBar.Full;

            btnUnpublished.Text = SwirlingQuestionResource.UnpublishedQuestion;
            btnPublished.Text = SwirlingQuestionResource.PublishedQuestion;
            // Both buttons post across to the Published and Unpublished admin pages, carrying the
            // same pageid and mid.
            btnUnpublished.PostBackUrl = SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionUnpublished.aspx?pageid=" + pageId.ToInvariantString()
                                 + "&mid=" + moduleId.ToInvariantString();
            btnPublished.PostBackUrl = SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionPublished.aspx?pageid=" + pageId.ToInvariantString()
                                 + "&mid=" + moduleId.ToInvariantString();
        }

        /// <summary>
        /// Edit rights are checked again because click handlers run after Page_Load on a postback.
        /// The item deleted is the one from the query string, and Refresh reloads the list with a
        /// blank form.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            repository.Delete(itemGuid);
            Refresh();
        }

        /// <summary>
        /// The redirect drops "item", so the page comes back with the full list and an empty form.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            WebUtils.SetupRedirect(this, SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + pageId.ToInvariantString()
                                 + "&mid=" + moduleId.ToInvariantString());
        }
        
        /// <summary>
        /// Only the date is checked, parsed with the current culture: empty text raises
        /// FormatException and null raises ArgumentNullException, and each sets the error label and
        /// returns false.
        /// </summary>
        private bool ParamsAreValid()
        {
            try
            {
                DateTime.Parse(dpBeginDate.Text);
            }
            catch (FormatException)
            {
                lblError.Text = SwirlingQuestionResource.ParseDateFailureMessage;
                return false;
            }
            catch (ArgumentNullException)
            {
                lblError.Text = SwirlingQuestionResource.ParseDateFailureMessage;
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Checks rights and the date, resolves URL conflicts, creates or updates the item, then
        /// adds its friendly URL and a redirect from a changed URL before reloading the page.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            if (!ParamsAreValid()) return;

            string itemPreviousUrl = string.Empty;
            Guid existingGuid = Guid.Empty;
            // Loads the stored item, if any, so its current URL and Guid can be compared with the
            // new URL. For a new item, or one that is not stored, both stay empty and the save
            // creates it.
            item = repository.GetOne(itemGuid);
            if (item != null)
            {
                itemPreviousUrl = item.ItemUrl;
                existingGuid = item.Guid;
            }

            if (txtItemUrl.Text.Length == 0)
            {
                // if they don't provide a url suggest one based on the title
                txtItemUrl.Text = SuggestUrl();
            }
            
            // For "~/abc" the lookup uses "abc", with characters that SiteUtils treats as invalid
            // removed.
            string fixedUrl = SiteUtils.RemoveInvalidUrlChars(txtItemUrl.Text.Replace("~/", string.Empty));
            FriendlyUrl f = new FriendlyUrl(siteSettings.SiteId, fixedUrl);
            // For a new item existingGuid is empty, so any friendly URL that already exists blocks
            // the save. For a stored item whose URL is "~/abc", leaving "~/abc" in the box passes,
            // because the text matches itemPreviousUrl.
            if ((f.FoundFriendlyUrl) && (f.PageGuid != existingGuid && itemPreviousUrl != txtItemUrl.Text))
            {
                // this check is needed because we already started to store the url after the title in the Item table
                // so the friendly url may be in use, no need to run the check if the item already had the url since it will obviously be found
                lblError.Text = SwirlingQuestionResource.PageUrlInUseBlogErrorMessage;
                return;
            }

            // When no friendly URL matches, a physical page at the same path also blocks the save.
            if (!f.FoundFriendlyUrl)
            {
                if (WebPageInfo.IsPhysicalWebPage("~/" + fixedUrl))
                {
                    lblError.Text = SwirlingQuestionResource.PageUrlInUseBlogErrorMessage;
                    return;
                }
            }

           

            // The stored URL without "~/" is used as the old end of the redirect and to find the
            // item's old friendly URL.
            string oldUrl = itemPreviousUrl.Replace("~/", string.Empty);

            string newUrl = SiteUtils.RemoveInvalidUrlChars(txtItemUrl.Text.Replace("~/", string.Empty));
            // The box is rewritten as "~/" plus the cleaned URL, the form that is stored on the
            // item; "abc" becomes "~/abc".
            txtItemUrl.Text = "~/" + newUrl;
            DateTime publishDate;
            // ParamsAreValid has already shown that this text parses.
            publishDate = DateTime.Parse(dpBeginDate.Text);
            if (dpBeginDate.Text == string.Empty) { publishDate = DateTime.Now; }
            // Create returns the new item's Guid through itemGuid, and Update writes to the item
            // named by itemGuid; both record the current site user's id.
            if (item == null)
            {
                repository.Create(
                        moduleId, 
                        txtTitle.Text, 
                        txtQuestion.Text, 
                        ecAnswer.Text, 
                        chkIsPublished.Checked, 
                        txtCreatedName.Text, 
                        txtCreatedEmail.Text, 
                        txtCreatedPhone.Text, 
                        SiteUtils.GetCurrentSiteUser().UserId, 
                        txtItemUrl.Text, 
                        chkIsHot.Checked, 
                        out itemGuid, 
                        publishDate);
            }
            else
            {
                repository.Update(
                        itemGuid, 
                        txtTitle.Text, 
                        txtQuestion.Text, 
                        ecAnswer.Text, 
                        chkIsPublished.Checked, 
                        txtCreatedName.Text, 
                        txtCreatedEmail.Text, 
                        txtCreatedPhone.Text, 
                        SiteUtils.GetCurrentSiteUser().UserId, 
                        txtItemUrl.Text, 
                        chkIsHot.Checked, 
                        publishDate);
            }

            // Reloaded so item.Guid is known after a create, for the friendly URL below.
            item = repository.GetOne(itemGuid);

            // create friendly url for item
            if (!f.FoundFriendlyUrl)
            {
                // Maps the URL to ViewAnswer.aspx with this page, module and item, unless the URL
                // is empty or a physical page uses it.
                if((fixedUrl.Length > 0)&&(!WebPageInfo.IsPhysicalWebPage("~/" + fixedUrl)))
                {
                    FriendlyUrl fu = new FriendlyUrl();
                    fu.SiteId = siteSettings.SiteId;
                    fu.SiteGuid = siteSettings.SiteGuid;
                    fu.PageGuid = item.Guid;
                    fu.Url = fixedUrl;
                    fu.RealUrl = "~/SwirlingQuestion/ViewAnswer.aspx?pageid="
                                 + pageId.ToInvariantString()
                                 + "&mid=" + moduleId.ToInvariantString()
                                 + "&item=" + item.Guid;

                    fu.Save();
                }

                // Runs only when the stored URL and the new URL are both non-empty and do not
                // match. A redirect is saved only if neither URL already has one, and the old
                // friendly URL is deleted only when it points at this item.
                if ((oldUrl.Length > 0) && (newUrl.Length > 0) && (!SiteUtils.UrlsMatch(oldUrl, newUrl)))
                {
                    if ((!RedirectInfo.Exists(siteSettings.SiteId, oldUrl)) && (!RedirectInfo.Exists(siteSettings.SiteId, newUrl)))
                    {
                        RedirectInfo redir = new RedirectInfo();
                        redir.SiteGuid = siteSettings.SiteGuid;
                        redir.SiteId = siteSettings.SiteId;
                        redir.OldUrl = oldUrl;
                        redir.NewUrl = newUrl;
                        redir.Save();

                    }

                    FriendlyUrl oldFu = new FriendlyUrl(siteSettings.SiteId, oldUrl);
                    if ((oldFu.FoundFriendlyUrl) && (oldFu.PageGuid == item.Guid))
                    {
                        FriendlyUrl.DeleteUrl(oldFu.UrlId);
                    }
                }
            }
            Refresh();
        }
        /// <summary>
        /// Builds a URL from the title, optionally followed by "-" and today's date as yyyy-MM-dd.
        /// The date comes from the user's time zone, or else from UTC moved by timeOffset hours; an
        /// offset of -5 gives the date five hours behind UTC. SiteUtils.SuggestFriendlyUrl then
        /// turns the text into a URL.
        /// </summary>
        private string SuggestUrl()
        {
            string url = txtTitle.Text;
            if (WebConfigSettings.AppendDateToBlogUrls)
            {
                if (timeZone != null)
                {
                    url = url + "-" + DateTimeHelper.ToLocalTime(DateTime.UtcNow, timeZone).ToString("yyyy-MM-dd");
                }
                else
                {
                    url = url + "-" + (DateTime.UtcNow.AddHours(timeOffset)).ToString("yyyy-MM-dd");
                }
            }

            return SiteUtils.SuggestFriendlyUrl(url, siteSettings);
        }

        private void Refresh()
        {
            WebUtils.SetupRedirect(this, SiteRoot + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + pageId.ToInvariantString()
                                 + "&mid=" + moduleId.ToInvariantString());
        }

        /// <summary>
        /// CommandArgument must be the item's Guid as a string, because new Guid throws on any
        /// other format. EditItem reloads the page with that item in the form, and DeleteItem
        /// deletes it and reloads the list.
        /// </summary>
        private void gvItems_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (!UserCanEditModule(moduleId)) { return; }
            if (e.CommandName.Equals("EditItem"))
            {
                itemGuid = new Guid(e.CommandArgument.ToString());
                
                WebUtils.SetupRedirect(this, SiteRoot
                + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + pageId.ToInvariantString()
                + "&mid=" + moduleId.ToInvariantString()
                + "&item=" + itemGuid);
            }

            if (e.CommandName.Equals("DeleteItem"))
            {
                itemGuid = new Guid(e.CommandArgument.ToString());
                repository.Delete(itemGuid);
                WebUtils.SetupRedirect(this, SiteRoot
                + "/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=" + pageId.ToInvariantString()
                + "&mid=" + moduleId.ToInvariantString());
            }
        }
        /// <summary>
        /// The page index is set before BindData so the rebind shows the requested page; BindData
        /// also sets AllowPaging again from the count.
        /// </summary>
        private void gvItems_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvItems.PageIndex = e.NewPageIndex;
            BindData();
        }
        /// <summary>
        /// Each data row's delete image button gets the same confirmation prompt as btnDelete.
        /// </summary>
        private void gvItems_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ImageButton ibtnDelete = e.Row.FindControl("ibtnDelete") as ImageButton;
                Utilities.AddConfirmButton(ibtnDelete, SwirlingQuestionResource.DeleteConfirmWarning);
            }
        }
        /// <summary>
        /// Each script is registered once per page under its key, in the order sarissa, its XPath
        /// emulation, then the friendly URL suggester.
        /// </summary>
        private void SetupScripts()
        {
            // sarissa should be loaded before the friendly url script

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

            string focusScript = string.Empty;
            // The title box gets focus only when a new item is being entered.
            if (itemGuid == Guid.Empty)
            {

                focusScript = "document.getElementById('" + txtTitle.ClientID + "').focus();";

            }

            // UrlHelper is given the title box, URL box, hidden title field, warning span and the
            // URL suggestion service address.
            String urlScriptBlock
                = "<script type=\"text/javascript\">new UrlHelper( document.getElementById('"
                + txtTitle.ClientID
                + "'),  document.getElementById('" + txtItemUrl.ClientID
                + "'), document.getElementById('" + hdnQuestion.ClientID
                + "'), document.getElementById('" + spnUrlWarning.ClientID
                + "'), \"" + SiteRoot + "/Article/BlogUrlSuggestService.ashx\"); " + focusScript + "</script>";

            // The key includes UniqueID, so the startup script is emitted only once for this page.
            if (!Page.ClientScript.IsStartupScriptRegistered(UniqueID + "urlscript"))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), UniqueID + "urlscript", urlScriptBlock);
            }
        }

        #region OnInit

        protected override void OnPreInit(EventArgs e)
        {
            this.AllowSkinOverride = true;
            base.OnPreInit(e);
            Load += new EventHandler(Page_Load);
            // The answer editor is set up in PreInit, before controls initialise.
            SiteUtils.SetupEditor(ecAnswer);
        }

        /// <summary>
        /// Parameters are read and panels chosen before base.OnInit, and the button and grid
        /// handlers are attached after it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            LoadParams();
            LoadPanels();

            base.OnInit(e);

            SuppressPageMenu();

            btnSave.Click += new EventHandler(btnSave_Click);
            btnBack.Click += new EventHandler(btnBack_Click);
            btnDelete.Click += new EventHandler(btnDelete_Click);
            gvItems.RowCommand += new GridViewCommandEventHandler(gvItems_RowCommand);
            gvItems.RowDataBound += new GridViewRowEventHandler(gvItems_RowDataBound);
            gvItems.PageIndexChanging += new GridViewPageEventHandler(gvItems_PageIndexChanging);
        }

        private void LoadParams()
        {
            pageId = WebUtils.ParseInt32FromQueryString("pageid", pageId);
            moduleId = WebUtils.ParseInt32FromQueryString("mid", true, moduleId);
            itemGuid = WebUtils.ParseGuidFromQueryString("item", itemGuid);
            // An item of another module is not this module's to edit: the form is for a new item.
            ud_QA named = repository.GetOne(itemGuid);
            // GetOne is called even for an empty itemGuid, and a null result leaves itemGuid as it
            // is.
            if (named != null && named.ModuleId != moduleId) { itemGuid = Guid.Empty; }
        }
        private void LoadPanels()
        {
            Hashtable moduleSettings = ModuleSettings.GetModuleSettings(moduleId);
            config = new SwirlingQuestionConfiguration(moduleSettings);

           
            // Admin side panels come from web config, defaulting to hidden and 0, not from module
            // settings; config is still loaded for the CSS class used in LoadSettings.
            bool showLeftColumnAdmin = ConfigHelper.GetBoolProperty("ShowLeftColumnAdmin", false);
            bool showRightColumnAdmin = ConfigHelper.GetBoolProperty("ShowRightColumnAdmin", false);
            bool showTopColumnAdmin = ConfigHelper.GetBoolProperty("ShowTopColumnAdmin", false);
            bool showBottomColumnAdmin = ConfigHelper.GetBoolProperty("ShowBottomColumnAdmin", false);
            int showCenterColumnAdmin = ConfigHelper.GetIntProperty("ShowCenterColumnAdmin", 0);

            LoadSideContent(showLeftColumnAdmin, showRightColumnAdmin, showTopColumnAdmin, showBottomColumnAdmin, showCenterColumnAdmin);

        }

        #endregion
    }
}
