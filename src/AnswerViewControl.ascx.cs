/*
 * Loads one question-and-answer item for display on its own page. Page_Load, wired up in OnInit,
 * takes the item key from the query string and fetches the row through DBSwirlingQuestion.GetOne.
 * It then either hides pnlAnswer or fills the page title and the five literals. Title, question
 * and author are HTML-encoded, while the answer text is assigned as stored.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using mojoPortal.Business.WebHelpers;
using mojoPortal.Web;
using mojoPortal.Web.Framework;
using garmeLia.Business;

namespace garmeLia
{
    /// <summary>
    /// Shows the published question named by the page's item query value, with its answer.
    /// </summary>
    public class AnswerViewControl : UserControl
    {
        protected Panel pnlAnswer;
        protected Literal litTitle;
        protected Literal litQuestion;
        protected Literal litAnswer;
        protected Literal litAuthor;
        protected Literal litDate;

        private readonly DBSwirlingQuestion repository = new DBSwirlingQuestion();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.Load += new EventHandler(this.Page_Load);
        }

        private void Page_Load(object sender, EventArgs e)
        {
            Guid itemGuid = WebUtils.ParseGuidFromQueryString("item", Guid.Empty);
            // When the parse falls back to Guid.Empty, the database is never queried and item
            // stays null, so the check below treats it as not found.
            ud_QA item = itemGuid.Equals(Guid.Empty) ? null : repository.GetOne(itemGuid);
            // An unknown or unpublished question shows nothing.
            if (item == null || !item.IsPublished)
            {
                pnlAnswer.Visible = false;
                return;
            }

            Page.Title = SiteUtils.FormatPageTitle(CacheHelper.GetCurrentSiteSettings(), item.Title);
            litTitle.Text = HttpUtility.HtmlEncode(item.Title);
            litQuestion.Text = HttpUtility.HtmlEncode(item.Question);
            litAnswer.Text = item.Answer;
            litAuthor.Text = HttpUtility.HtmlEncode(item.CreatedByName);
            // LastModified is read back as UTC, and the user's offset is added in hours before
            // formatting with the short "g" pattern of the current culture; for example, 14:00 UTC
            // with an offset of -5 shows as 09:00.
            litDate.Text = item.LastModified.AddHours(SiteUtils.GetUserTimeOffset()).ToString("g");
        }
    }
}
