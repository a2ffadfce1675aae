/*
 * Lists the questions of one module that match a search term, one page at a time, with a pager and
 * an optional button leading to the question form. The hosting page sets the page id, module id,
 * page number, search term and settings through the public properties, and must do so before Load,
 * because Page_Load reads them. On the first request only, LoadSettings reads the user's time
 * settings, PopulateLabels sets the texts and the post button, and BindQuestion searches, takes
 * out the current page and binds the list view. The protected Format methods return the display
 * strings for each question's author, answer, date, URL and title.
 */
namespace garmeLia {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using mojoPortal.Business;
    using mojoPortal.Business.WebHelpers;
    using mojoPortal.Web;
    using mojoPortal.Web.Framework;
    using garmeLia.Business;
    /// <summary>
    /// Search results
    /// </summary>
    public partial class SearchResult : UserControl {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SearchResult() {
        }

        #region Variables
        private DBSwirlingQuestion repository = new DBSwirlingQuestion();
        private readonly SiteSettings siteSettings = CacheHelper.GetCurrentSiteSettings();
        private int pageId = -1;
        private int moduleId = -1;
        private int pageNumber = 1;
        private int totalPages = 1;
        private string siteRoot = string.Empty;
        private string imageSiteRoot = string.Empty;

        protected string EditContentImage = WebConfigSettings.EditContentImage;
        /// <summary>
        /// LoadSettings sets both values; FormatBlogDate uses the time zone when there is one and
        /// falls back to the hour offset.
        /// </summary>
        protected double TimeOffset;
        private TimeZoneInfo timeZone;
        protected DateTime CalendarDate;
        protected string EditAltText = "Edit";
        protected bool ShowGoogleMap = true;
        protected bool EnableContentRating = false;
        protected string FeedBackLabel = string.Empty;
        protected string GmapApiKey = string.Empty;
        protected string IntenseDebateAccountId = string.Empty;
        protected bool ShowCommentCounts = true;

        protected string EditLinkText = Resources.SwirlingQuestionResource.EditLink;
        protected string EditLinkTooltip = Resources.SwirlingQuestionResource.EditLink;
        protected string EditLinkImageUrl = string.Empty;

        private mojoBasePage basePage;

        /// <summary>
        /// BindQuestion fills this list from the search and then cuts it down to the current page.
        /// </summary>
        private List<ud_QA> listQuestion = new List<ud_QA>();
        private string searchTerm = string.Empty;
        protected SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();

        /// <summary>
        /// Setting Page Number
        /// </summary>
        public int PageNumber {
            // Page numbers start at 1, because BindQuestion computes the first item as (pageNumber
            // - 1) times PageSize.
            get { return pageNumber; }
            set { pageNumber = value; }
        }
        /// <summary>
        /// Setting for Page Id
        /// </summary>
        public int PageId {
            get { return pageId; }
            set { pageId = value; }
        }
        /// <summary>
        /// Setting for Module Id
        /// </summary>
        public int ModuleId {
            get { return moduleId; }
            set { moduleId = value; }
        }
        /// <summary>
        /// Setting for Site Root
        /// </summary>
        public string SiteRoot {
            get { return siteRoot; }
            set { siteRoot = value; }
        }
        /// <summary>
        /// Setting for image site root
        /// </summary>
        public string ImageSiteRoot {
            get { return imageSiteRoot; }
            set { imageSiteRoot = value; }
        }
        /// <summary>
        /// Module Settings
        /// </summary>
        public SwirlingQuestionConfiguration Config {
            get { return config; }
            set { config = value; }
        }
        /// <summary>
        /// Search Term
        /// </summary>
        public string SearchTerm {
            get { return searchTerm; }
            set { searchTerm = value; }
        }

        private bool isEditable;
        /// <summary>
        /// Setting for editing
        /// </summary>
        public bool IsEditable {
            get { return isEditable; }
            set { isEditable = value; }
        }
        #endregion

        #region OnInit
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            this.Load += new EventHandler(this.Page_Load);
            SetJQueryScript();
        }

        #region Event Handler
        protected virtual void Page_Load(object sender, EventArgs e) {
            // On a postback neither the settings nor the binding is repeated.
            if (Page.IsPostBack) return;

            LoadSettings();
            PopulateLabels();
            PopulateControls();
        }
        #endregion
        #endregion
        #region Private Method
        private void PopulateControls() {
            BindQuestion();
        }

        private void BindQuestion() {
            listQuestion = repository.Search(siteSettings.SiteId, moduleId, searchTerm);
            // The division rounds up: 23 questions at a PageSize of 10 give (23 + 9) / 10 = 3
            // pages, and an empty result gives 0 pages.
            totalPages = (listQuestion.Count + config.PageSize - 1) / config.PageSize;

            // A result no longer than PageSize is shown whole, whatever the page number.
            if (listQuestion.Count > config.PageSize) {
                // A page past the last one, as from a stale link, starts at the end and is empty.
                int startIndex = Math.Min((pageNumber - 1) * config.PageSize, listQuestion.Count);
                // Page 3 of 23 questions at a PageSize of 10 starts at index 20 and takes min(10,
                // 3) = 3 items.
                listQuestion = listQuestion.GetRange(startIndex, Math.Min(config.PageSize, listQuestion.Count - startIndex));
            }

            lvQA.DataSource = listQuestion;
            lvQA.DataBind();

            // {0} is the placeholder for the page number, and the ampersands are written as &amp;
            // entities.
            string pageUrl = SiteRoot + "/SwirlingQuestion/SearchResult.aspx?pageid=" + UIHelper.ToInvariantString(pageId) + "&amp;mid=" + UIHelper.ToInvariantString(moduleId) + "&amp;pagenumber={0}";
            pgr.PageURLFormat = pageUrl;
            pgr.ShowFirstLast = true;
            pgr.PageSize = config.PageSize;
            pgr.PageCount = totalPages;
            pgr.CurrentIndex = pageNumber;
            // The pager shows only when there is more than one page and paging is switched on.
            pnlAnswerPager.Visible = totalPages > 1 && config.UsePaging;
        }
        /// <summary>
        /// Localization
        /// </summary>
        protected virtual void PopulateLabels() {
            EditAltText = Resources.SwirlingQuestionResource.EditLink;
            FeedBackLabel = Resources.SwirlingQuestionResource.FeedbackLabel;
            // The post button shows only when the module enables it, and it leads to the question
            // form for this page and module.
            pnlPostQuestion.Visible = config.UsePostQuestionInListSetting;
            if (config.UsePostQuestionInListSetting) {
                btnPostQuestion.Text = Resources.SwirlingQuestionResource.AddQuestionLabel;
                btnPostQuestion.PostBackUrl = SiteRoot + "/SwirlingQuestion/PostQuestion.aspx?pageid=" + UIHelper.ToInvariantString(this.PageId) + "&mid=" + UIHelper.ToInvariantString(this.ModuleId);
            }

            if (this.Page is mojoPortal.Web.mojoBasePage)
            {
               var basePage = this.Page as mojoPortal.Web.mojoBasePage;
            // The edit image URL is set only on a mojoBasePage that does not use text links for
            // feature settings.
            if (!basePage.UseTextLinksForFeatureSettings)
            {
                EditLinkImageUrl = ImageSiteRoot + "/Data/SiteImages/" + EditContentImage;
            }
        }
        }

        #region Format Custom Template
        protected string FormatPostAuthor(string authorName) {
            string retVal = string.Empty;

            // Returns an empty string unless the author is shown; otherwise the name is placed
            // into the resource format string.
            if (config.ShowQuestionAuthor) {
                retVal = string.Format(CultureInfo.InvariantCulture, Resources.SwirlingQuestionResource.QuestionAuthorFormat, authorName);
            }

            return retVal;
        }

        protected string FormatAnswer(string blogHtml, string excerpt, string url, string guid) {
            //check for excerpt
            if (config.UseExcerpt) {
                // An explicit excerpt is used unless it is only an empty paragraph holding a
                // non-breaking space; it gets the suffix and a more link to the question.
                if (excerpt.Length > 0 && excerpt != "<p>&#160;</p>") {
                    return excerpt + config.ExcerptSuffix + " <a href='" + FormatQuestionUrl(url, guid) + "' class='morelink'>" + config.MoreLinkText + "</a><div>&nbsp;</div>";
                }
                else if (blogHtml.Length > config.ExcerptLength && config.MoreLinkText.Length > 0) {
                    string retVal = UIHelper.CreateExcerpt(blogHtml, config.ExcerptLength, config.ExcerptSuffix);
                    retVal += " <div class='morelink-wrapper'><div class='l'></div><div class='m'><a href='" + FormatQuestionUrl(url, guid) + "' class='morelink'>" + config.MoreLinkText + "</a></div><div class='r'></div></div><div class='clear'></div>";
                    return retVal;
                }
            }

            return blogHtml;
        }

        protected string FormatBlogDate(DateTime startDate) {
            if (timeZone != null) {
                // startDate is taken as UTC; without a time zone the offset is added, so 15:00
                // with an offset of -5 shows as 10:00, in config.DateTimeFormat.
                return TimeZoneInfo.ConvertTimeFromUtc(startDate, timeZone).ToString(config.DateTimeFormat);
            }
            else { return startDate.AddHours(TimeOffset).ToString(config.DateTimeFormat);}
        }

        protected string FormatQuestionUrl(string itemUrl, string guid) {
            // A stored URL such as ~/my-question becomes SiteRoot followed by /my-question, and
            // every ~ is removed, not only the first; without a stored URL the ViewAnswer page is
            // addressed by page, module and item Guid.
            if (itemUrl.Length > 0) return SiteRoot + itemUrl.Replace("~", string.Empty);
            else return SiteRoot + "/SwirlingQuestion/ViewAnswer.aspx?pageid=" + UIHelper.ToInvariantString(PageId) + "&mid=" + UIHelper.ToInvariantString(ModuleId) + "&item=" + guid;
        }

        protected string FormatBlogTitle(string title, int maxChars) {
            // A title longer than maxChars is cut to maxChars and gets "...", so "Question" with a
            // maxChars of 5 gives "Quest..."; a title of exactly maxChars is unchanged.
            if (title.Length > maxChars) {
                title = title.Remove(maxChars);
                title += "...";
            }

            return title;
        }

        protected string FormatTooltip(string title, string content) {
            return string.Empty;
        }

        private void SetJQueryScript() 
        { }

        protected virtual void LoadSettings() {
            TimeOffset = SiteUtils.GetUserTimeOffset();
            timeZone = SiteUtils.GetUserTimeZone();
            GmapApiKey = SiteUtils.GetGmapApiKey();


            if (this.Page is mojoBasePage) {
                basePage = this.Page as mojoBasePage;
                basePage.GetModule(moduleId);
            }
        }
        #endregion
        #endregion
    }
}
