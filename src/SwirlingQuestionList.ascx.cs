/*
 * Renders one page of published questions with a pager, plus an optional grid of the remaining
 * questions, for a host that first sets its ids, roots, edit flag and configuration through the
 * public properties. Hosts set these in their own Load handler, which ASP.NET raises before this
 * control's Load, so LoadSettings, PopulateLabels and PopulateControls see the final values.
 * BindQuestion fetches the current page and the total page count from the repository, while
 * PopulateOtherArticles fetches all published items for the secondary grid. The protected Format
 * helpers build the author, answer, date, link and title text for each item.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using mojoPortal.Web.Controls;
using mojoPortal.Business;
using mojoPortal.Business.WebHelpers;
using mojoPortal.Web;
using mojoPortal.Web.Framework;
using mojoPortal.Web.UI;
using garmeLia.Business;


namespace garmeLia
{
    /// <summary>
    /// Renders an editable question list
    /// </summary>
    public class SwirlingQuestionList : UserControl
    {
        
        protected Literal ltrAutoScrollCssSetup;
        protected Literal ltrScript;
        protected Panel pnlQA;
        protected Panel pnlScrollable;
        protected ListView lvQA;
        protected mojoCutePager pgr;
        protected Panel pnlOthersArticle;
        protected SiteLabel lblOtherHeader;
        protected UpdatePanel upOthersArticle;
        protected mojoGridView gvOthersArticle;
        protected Panel pnlPostQuestion;
        protected mojoButton btnPostQuestion;
        protected Label lblCopyright;

        #region Protected Property
        protected double TimeOffset = 0;
        private TimeZoneInfo timeZone;
        protected DateTime CalendarDate;
        protected bool EnableContentRating = false;
        #endregion

        #region Private
        /// <summary>
        /// Set in LoadSettings only when the host page is a mojoBasePage, and stays null otherwise.
        /// </summary>
        private mojoBasePage basePage;
        #endregion 

        #region Public Property
        public int PageId
        {
            get { return pageId; }
            set { pageId = value; }
        }

        public int ModuleId
        {
            get { return moduleId; }
            set { moduleId = value; }
        }

        public string SiteRoot
        {
            get { return siteRoot; }
            set { siteRoot = value; }
        }

        public string ImageSiteRoot
        {
            get { return imageSiteRoot; }
            set { imageSiteRoot = value; }
        }

        public SwirlingQuestionConfiguration Config
        {
            get { return config; }
            set { config = value; }
        }

        public bool IsEditable { get; set; }
        #endregion

        #region Protected Field
        /// <summary>
        /// One-based page number that defaults to 1 and is replaced in LoadSettings from the
        /// pagenumber query value.
        /// </summary>
        private int pageNumber = 1;
        /// <summary>
        /// Filled by the repository through the ref argument in BindQuestion and used for the
        /// pager's page count and visibility.
        /// </summary>
        private int totalPages = 1;
        protected string EditContentImage = WebConfigSettings.EditContentImage;
        protected string EditAltText = "Edit";
        protected bool ShowGoogleMap = true;
        protected string FeedBackLabel = string.Empty;
        protected string GmapApiKey = string.Empty;
        protected string IntenseDebateAccountId = string.Empty;
        protected bool ShowCommentCounts = true;
        protected string EditLinkText = Resources.SwirlingQuestionResource.EditLink;
        protected string EditLinkTooltip = Resources.SwirlingQuestionResource.EditLink;
        protected string EditLinkImageUrl = string.Empty;
        /// <summary>
        /// Holds defaults until a host assigns Config; every paging, excerpt and display decision
        /// below reads it.
        /// </summary>
        protected SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();
        #endregion

        #region Private Field
        private int pageId = -1;
        private int moduleId = -1;
        private string siteRoot = string.Empty;
        private string imageSiteRoot = string.Empty;

        /// <summary>
        /// Data access for questions, shared by the paged query for the main list and the full
        /// fetch for the secondary grid.
        /// </summary>
        private readonly DBSwirlingQuestion repository = new DBSwirlingQuestion();

        /// <summary>
        /// Holds the current page of questions after BindQuestion and is empty until then.
        /// </summary>
        private List<ud_QA> listQuestion = new List<ud_QA>();
        #endregion

        #region Page methods
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.Load += new System.EventHandler(this.Page_Load);
            // Wired here so that grid page clicks rebind the secondary grid at the new index.
            gvOthersArticle.PageIndexChanging += new GridViewPageEventHandler(gvOthersArticle_PageIndexChanging);

            SetJQueryScript();
        }

        protected virtual void Page_Load(Object sender, EventArgs e)
        {
            // Settings must load before labels and controls, because they set the grid page size,
            // the user's time data and the page number that BindQuestion uses.
            LoadSettings();
            PopulateLabels();
            PopulateControls();
        }

        #endregion

        #region Events
        /// <summary>
        /// Load all controls
        /// </summary>
        private void PopulateControls()
        {
            // Render question
            BindQuestion();

            // Render others articles
            PopulateOtherArticles();
        }

        /// <summary>
        /// Populate other qa with pagination
        /// </summary>
        private void PopulateOtherArticles()
        {
            // The secondary grid is only filled when others are enabled and the main list is
            // unpaged; any other combination hides its panel.
            if (config.ShowOthers && !config.UsePaging)
            {
                var others = repository.GetAllPublished(moduleId);

                // With at most PageSize items, nothing remains once the first PageSize are dropped
                // below, so the panel is hidden instead.
                if (others.Count <= config.PageSize)
                {
                    pnlOthersArticle.Visible = false;
                    return;
                }

                // Drops the first PageSize items, the same count the main list takes per page; for
                // example, PageSize 5 with 12 published items leaves 7 for the grid.
                others.RemoveRange(0, config.PageSize);

                gvOthersArticle.DataSource = others;
                gvOthersArticle.DataBind();

                // Paging is on only when the leftovers exceed one grid page: OthersPageSize 5 with
                // 7 left turns it on, while 10 with 7 left turns it off.
                gvOthersArticle.AllowPaging = config.OthersPageSize < others.Count;
            }
            else
            {
                pnlOthersArticle.Visible = false;
            }
        }

        /// <summary>
        /// Change grid view paging
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gvOthersArticle_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new index must be set before rebinding, since PopulateOtherArticles re-queries
            // and binds the grid from scratch.
            gvOthersArticle.PageIndex = e.NewPageIndex;
            PopulateOtherArticles();
        }

        /// <summary>
        /// Populate qa
        /// </summary>
        private void BindQuestion()
        {
            // Fetches PageSize items for pageNumber and updates totalPages by reference.
            listQuestion = repository.GetPage(moduleId, config.PageSize,pageNumber, ref totalPages);

            lvQA.DataSource = listQuestion;
            lvQA.DataBind();

            // {0} is filled with the page number by the pager; &amp; is used because the URL is
            // written into HTML.
            string pageUrl = SiteRoot + "/SwirlingQuestion/ViewList.aspx?pageid="
            + PageId.ToInvariantString() + "&amp;mid=" + ModuleId.ToInvariantString()
            + "&amp;pagenumber={0}";

            // Pager links come from the format above, so each page link reloads ViewList with its
            // own pagenumber.
            pgr.PageURLFormat = pageUrl;
            pgr.ShowFirstLast = true;
            pgr.PageSize = config.PageSize;
            pgr.PageCount = totalPages;
            pgr.CurrentIndex = pageNumber;
            // Hidden when there is only one page or paging is off, even though the list itself is
            // still bound.
            pgr.Visible = totalPages > 1 && config.UsePaging;
        }

        #endregion

        #region Labels
        protected virtual void PopulateLabels()
        {
            EditAltText = Resources.SwirlingQuestionResource.EditLink;
            FeedBackLabel = Resources.SwirlingQuestionResource.FeedbackLabel;

            // The panel and the button setup follow the same setting, so the button gets its text
            // and target only when it will be shown.
            pnlPostQuestion.Visible = config.UsePostQuestionInListSetting;

            if (config.UsePostQuestionInListSetting)
            {
                btnPostQuestion.Text = Resources.SwirlingQuestionResource.AddQuestionLabel;
                btnPostQuestion.PostBackUrl = SiteRoot + "/SwirlingQuestion/PostQuestion.aspx?pageid=" + PageId.ToInvariantString()
                + "&mid=" + ModuleId.ToInvariantString();
            }

            mojoBasePage p = Page as mojoBasePage;
            if (p != null)
            {
                if (!p.UseTextLinksForFeatureSettings)
                {
                    // Image edit links are used only when the host page does not ask for text
                    // links.
                    EditLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + EditContentImage;
                }

                // Fills in an analytics section only if the page has none yet, keeping any value
                // already set.
                if (p.AnalyticsSection.Length == 0)
                {
                    p.AnalyticsSection = ConfigHelper.GetStringProperty("AnalyticsBlogSection", "blog");
                }
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Format post author
        /// </summary>
        /// <param name="authorName">name of author</param>
        /// <returns></returns>
        protected string FormatPostAuthor(string authorName)
        {
            // Author text comes from the resource format with the name as its only argument;
            // turning the setting off blanks it.
            if (config.ShowQuestionAuthor)
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    Resources.SwirlingQuestionResource.QuestionAuthorFormat,
                    authorName);
            }

            return string.Empty;
        }

        /// <summary>
        /// Format answer excerpt
        /// </summary>
        /// <param name="blogHtml"></param>
        /// <param name="excerpt"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        protected string FormatAnswer(string blogHtml, string excerpt, string url, string guid)
        {
            // With excerpts off, the full HTML is returned unchanged.
            if (config.UseExcerpt)
            {
                // A stored excerpt wins when it is present and is not just the editor's empty
                // paragraph, and it always gets the suffix and a more link.
                if ((excerpt.Length > 0) && (excerpt != "<p>&#160;</p>")) // from FCK
                {
                    return excerpt + config.ExcerptSuffix
                        + " <a href='" + FormatQuestionUrl(url, guid) + "' class='morelink'>"
                        + config.MoreLinkText
                        + "</a><div>&nbsp;</div>";
                }

                // Without a usable excerpt, the body is cut to ExcerptLength with the suffix and a
                // wrapped more link only when it is longer than that; shorter bodies fall through
                // unchanged.
                if (blogHtml.Length > config.ExcerptLength) 
                {
                    blogHtml = UIHelper.CreateExcerpt(blogHtml, config.ExcerptLength, config.ExcerptSuffix)
                        + " <div class='morelink-wrapper'><div class='l'></div><div class='m'><a href='"
                        + FormatQuestionUrl(url, guid) + "' class='morelink'>" + config.MoreLinkText
                        + "</a></div><div class='r'></div></div><div class='clear'></div>";
                }
            }
            
            return blogHtml;
        }

        /// <summary>
        /// Format date
        /// </summary>
        /// <param name="startDate"></param>
        /// <returns></returns>
        protected string FormatBlogDate(DateTime startDate)
        {
            // An empty format setting hides dates; otherwise the format is applied with the
            // current culture.
            if (config.DateTimeFormat == string.Empty) return string.Empty;

            return startDate.ToString(config.DateTimeFormat);
        }

        protected string FormatQuestionUrl(string itemUrl, string guid)
        {
            // A stored item URL is used with every tilde stripped and the site root prefixed, so
            // ~/qa/item.aspx becomes SiteRoot/qa/item.aspx; otherwise a ViewAnswer link is built
            // from the ids and the guid.
            if (itemUrl.Length>0) return SiteRoot + itemUrl.Replace("~", string.Empty);
            
            return SiteRoot + "/SwirlingQuestion/ViewAnswer.aspx?pageid="
                + PageId.ToInvariantString() + "&mid=" + ModuleId.ToInvariantString()
                + "&item=" + guid;		
        }

        /// <summary>
        /// Format title
        /// </summary>
        /// <param name="title"></param>
        /// <param name="maxChars"></param>
        /// <returns></returns>
        protected string FormatBlogTitle(string title, int maxChars)
        {
            // Cuts the title to exactly maxChars and appends an ellipsis, so 'Hello world' with 5
            // gives 'Hello...'; a maxChars below zero makes String.Remove throw.
            if (title.Length > maxChars)
            {
                title = title.Remove(maxChars);
                title+="...";
            }

            return title;
        }

        /// <summary>
        /// Manage tooltip
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        protected string FormatTooltip(string title, string content)
        {
            return string.Empty;
        }

        #endregion
        
        #region JQuery
        private void SetJQueryScript()
        {
        }
        #endregion

        #region Private
        protected virtual void LoadSettings()
        {
            // These grid defaults apply on every request; PopulateOtherArticles later resets
            // AllowPaging from the remaining count.
            gvOthersArticle.PageSize = config.OthersPageSize;
            gvOthersArticle.AllowPaging = config.OthersUsePaging;

            // The offset and time zone come from the current user and are used for date display.
            TimeOffset = SiteUtils.GetUserTimeOffset();
            timeZone = SiteUtils.GetUserTimeZone();
            GmapApiKey = SiteUtils.GetGmapApiKey();

            // The query value replaces the default of 1, and the second argument is the fallback.
            pageNumber = WebUtils.ParseInt32FromQueryString("pagenumber", pageNumber);

            if (Page is mojoBasePage)
            {
                basePage = Page as mojoBasePage;

                basePage.GetModule(moduleId);
            }
        }
        #endregion
    }
}
