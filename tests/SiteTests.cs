/*
 * Drives the running example site over HTTP to test the question-and-answer module end to end:
 * listing, paging, search, a loader on another page, visitor posting with a captcha, friendly
 * URLs, admin access, and the editor's create, edit, publish and delete flows. Every test in the
 * site collection uses one shared Site, so writes persist between tests. For that reason each test
 * uses its own titles, and any test that changes module settings restores them in a finally block.
 * Each test has its own Client, and so its own cookies, and signs in only when it needs editor
 * rights. Results are checked against the database through Site.Scalar, by title or guid.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Each use of the feature, through HTTP on the running site with the example data.</summary>
[Collection("site")]
public class SiteTests
{
    private const string ModulePage = "/Default.aspx?pageid=1";
    private const string Admin = "/SwirlingQuestion/Admin/";
    /// <summary>
    /// Appended to a page name, this addresses page 1 and module 1, for example
    /// SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=1&amp;mid=1.
    /// </summary>
    private const string Query = ".aspx?pageid=1&mid=1";
    private readonly Site site;
    private readonly Client client;

    public SiteTests(Site site)
    {
        this.site = site;
        client = new Client(site);
    }

    private long Count(string title)
    {
        // The title is spliced into the SQL, so it must not contain a single quote.
        return (long)site.Scalar("SELECT COUNT(*) FROM ud_QA WHERE Title = '" + title + "'");
    }

    private string GuidOf(string title)
    {
        // Guid is stored as text, hence the cast to string; an unknown title gives null.
        return (string)site.Scalar("SELECT Guid FROM ud_QA WHERE Title = '" + title + "'");
    }

    [Fact]
    public void ModulePageListsThePublishedQuestionsWithTheirLinks()
    {
        string html = client.Get(ModulePage).Html;
        // Friendly URLs are rendered absolute, starting from the site root.
        Assert.Contains("href='" + site.Root + "/how-do-i-post-a-question'>How do I post a question?</a>", html);
        Assert.Contains("Asked by Ann</span> <span class=\"date\">2026-01-05", html);
        Assert.Contains("/SwirlingQuestion/ViewList.aspx?pageid=1&amp;mid=1&amp;pagenumber=2", html);
        Assert.Contains("/SwirlingQuestion/PostQuestion.aspx?pageid=1&amp;mid=1", html);
        Assert.Contains("txtSearchInput", html);
        // "Is my email shown?" is unpublished and "How long does an answer take?" sits on page 2,
        // so anonymous visitors see neither, and they get no edit links.
        Assert.DoesNotContain("Is my email shown?", html);
        Assert.DoesNotContain("How long does an answer take?", html);
        Assert.DoesNotContain("SwirlingQuestionEdit.aspx", html);

        client.SignIn();
        // After sign-in, the same page gains edit links for each item.
        Assert.Contains("/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=1&amp;mid=1&amp;item=", client.Get(ModulePage).Html);
    }

    [Fact]
    public void SecondPageOfTheListShowsTheOlderQuestions()
    {
        // With the page size of 3 that the other tests rely on, page 2 holds only older items.
        string html = client.Get("/SwirlingQuestion/ViewList.aspx?pageid=1&mid=1&pagenumber=2").Html;
        Assert.Contains("How long does an answer take?", html);
        Assert.DoesNotContain("How do I post a question?", html);
    }

    [Fact]
    public void PagingTheOthersGridKeepsTheMainList()
    {
        // These settings turn off paging for the main list at a page size of 2 and turn on a paged
        // others grid of size 2. INSERT OR REPLACE overwrites rows that already exist.
        site.Scalar("INSERT OR REPLACE INTO mp_ModuleSettings VALUES (1, 'UsePagingSetting', 'false'), (1, 'PageSizeSetting', '2'), "
            + "(1, 'ShowOthersSetting', 'true'), (1, 'OthersPageSizeSetting', '2'), (1, 'OthersUsePagingSetting', 'true')");
        try
        {
            Page first = client.Get(ModulePage);
            // The grid's postback target is read from its Page$2 pager link, where the quotes are
            // HTML-encoded as &#39;.
            string grid = Regex.Match(first.Html, @"__doPostBack\(&#39;([^&]*gvOthersArticle)&#39;,&#39;Page\$2").Groups[1].Value;
            string html = client.Post(first, "__EVENTTARGET", grid, "__EVENTARGUMENT", "Page$2").Html;
            // The main list keeps its first two items, and the grid shows only its second page, so
            // the items from the grid's first page are absent.
            Assert.Contains("How do I post a question?", html);
            Assert.Contains("Can I search the questions?", html);
            Assert.Contains("Can I change my question?", html);
            Assert.DoesNotContain("Who answers the questions?", html);
            Assert.DoesNotContain("How long does an answer take?", html);
        }
        finally
        {
            // The added settings are deleted, and the two existing ones go back to a page size of
            // 3 with paging on, which the other tests expect.
            site.Scalar("DELETE FROM mp_ModuleSettings WHERE ModuleID = 1 "
                + "AND SettingName IN ('ShowOthersSetting', 'OthersPageSizeSetting', 'OthersUsePagingSetting')");
            site.Scalar("UPDATE mp_ModuleSettings SET SettingValue = CASE SettingName WHEN 'PageSizeSetting' THEN '3' ELSE 'true' END "
                + "WHERE ModuleID = 1 AND SettingName IN ('UsePagingSetting', 'PageSizeSetting')");
        }
    }

    [Fact]
    public void LoaderShowsTheNamedModuleAndManageLinkToEditors()
    {
        // Page 2 holds a loader that renders module 1's questions, without edit links for
        // anonymous visitors.
        string html = client.Get("/Default.aspx?pageid=2").Html;
        Assert.Contains("Questions from the home page", html);
        Assert.Contains("How do I post a question?", html);
        Assert.DoesNotContain("SwirlingQuestionEdit.aspx", html);

        client.SignIn();
        html = client.Get("/Default.aspx?pageid=2").Html;
        // For editors, the loader's manage and post links point to module 1's page and module, not
        // to the loader's.
        Assert.Contains("/SwirlingQuestion/Admin/SwirlingQuestionEdit.aspx?pageid=1&amp;mid=1' class='ModuleEditLink'", html);
        Assert.Contains("/SwirlingQuestion/PostQuestion.aspx?pageid=1&amp;mid=1' class='PostQuestionLink'", html);

        // Module 3 is a loader with no setting, and its page must still render its title. INSERT
        // OR IGNORE leaves the row alone if it already exists. Then a single module ID is set as
        // the setting.
        site.Scalar("INSERT OR IGNORE INTO mp_Modules VALUES (3, 'a1b2c3d4-0000-4000-8000-000000000003', 3, 'Nothing loaded', "
            + "'SwirlingQuestion/SwirlingQuestionLoaderModule.ascx', 0)");
        Page unset = client.Get("/Default.aspx?pageid=3");
        Assert.Equal(HttpStatusCode.OK, unset.Status);
        Assert.Contains("Nothing loaded", unset.Html);
        site.Scalar("INSERT OR REPLACE INTO mp_ModuleSettings VALUES (3, 'ModuleLoaderSetting', '1')");
        Assert.Equal(HttpStatusCode.OK, client.Get("/Default.aspx?pageid=3").Status);
    }

    [Fact]
    public void SearchListsTheMatchingPublishedQuestionsPaged()
    {
        // Search is a postback that redirects to the result page, and the result URL carries no
        // term.
        Page found = client.Post(client.Get(ModulePage), "txtSearchInput", "EDITORS", "btnSearch", "Search");
        Assert.Equal(site.Root + "/SwirlingQuestion/SearchResult.aspx?pageid=1&mid=1", found.Location);
        string html = client.Get("/SwirlingQuestion/SearchResult.aspx?pageid=1&mid=1").Html;
        // The upper-case term still matches, and an item without the word stays out.
        Assert.Contains("Who answers the questions?", html);
        Assert.Contains("Can I change my question?", html);
        Assert.DoesNotContain("How do I post a question?", html);

        // A common word matches enough items to need a second result page.
        client.Post(client.Get(ModulePage), "txtSearchInput", "the", "btnSearch", "Search");
        html = client.Get("/SwirlingQuestion/SearchResult.aspx?pageid=1&mid=1").Html;
        Assert.Contains("/SwirlingQuestion/SearchResult.aspx?pageid=1&amp;mid=1&amp;pagenumber=2", html);
        html = client.Get("/SwirlingQuestion/SearchResult.aspx?pageid=1&mid=1&pagenumber=2").Html;
        Assert.Contains("Can I change my question?", html);
        Assert.DoesNotContain("How long does an answer take?", html);
        // A page number past the last page still returns 200.
        Assert.Equal(HttpStatusCode.OK, client.Get("/SwirlingQuestion/SearchResult.aspx?pageid=1&mid=1&pagenumber=9").Status);
    }

    [Fact]
    public void PostingAQuestionNeedsTheCaptchaAndAFreeUrl()
    {
        const string path = "/SwirlingQuestion/PostQuestion" + Query;
        Page form = client.Get(path);
        int[] sum = Client.CaptchaQuestion(form.Html);
        // An answer one more than the correct sum is refused, and nothing is saved.
        Page wrong = client.Post(form, "txtTitle", "Visitor question", "txtQuestion", "Why?", "txtItemUrl", "",
            "captcha$answer", (sum[0] + sum[1] + 1).ToString(), "btnSave", "Save");
        Assert.Contains("That is not the right answer.", wrong.Html);
        Assert.Equal(0, Count("Visitor question"));

        form = client.Get(path);
        sum = Client.CaptchaQuestion(form.Html);
        // A correct answer with a friendly URL already used by an item is refused too.
        Page taken = client.Post(form, "txtTitle", "Visitor question", "txtQuestion", "Why?", "txtItemUrl", "how-do-i-post-a-question",
            "captcha$answer", (sum[0] + sum[1]).ToString(), "btnSave", "Save");
        Assert.Contains("This address is already in use.", taken.Html);
        Assert.Equal(0, Count("Visitor question"));

        form = client.Get(path);
        sum = Client.CaptchaQuestion(form.Html);
        // With the URL field empty, the server derives one from the title: "Visitor question"
        // becomes ~/visitor-question, and a friendly URL row points to the new item's guid.
        Page saved = client.Post(form, "txtTitle", "Visitor question", "txtQuestion", "Why?", "txtItemUrl", "",
            "txtCreatedName", "Gus", "captcha$answer", (sum[0] + sum[1]).ToString(), "btnSave", "Save");
        Assert.Equal(site.Root + "/SwirlingQuestion/Finish" + Query, saved.Location);
        // Visitor posts are stored unpublished, and SQLite returns the flag as a long.
        Assert.Equal(0L, site.Scalar("SELECT IsPublished FROM ud_QA WHERE Title = 'Visitor question'"));
        Assert.Equal("~/visitor-question", site.Scalar("SELECT ItemUrl FROM ud_QA WHERE Title = 'Visitor question'"));
        Assert.Equal(GuidOf("Visitor question"), site.Scalar("SELECT PageGuid FROM mp_FriendlyUrls WHERE FriendlyUrl = 'visitor-question'"));

        // Opening the form with another item's id must not load that item. Delete is posted by its
        // full name, so it is sent whether or not the form shows the button. After both Delete and
        // Save, the item still exists exactly once.
        string other = path + "&itemid=" + GuidOf("Is my email shown?");
        form = client.Get(other);
        Assert.DoesNotContain("Is my email shown?", form.Html);
        client.Post(form, "ctl00$mainContent$btnDelete", "Delete");
        form = client.Get(other);
        sum = Client.CaptchaQuestion(form.Html);
        client.Post(form, "txtTitle", "Visitor overwrite", "txtQuestion", "Mine?", "txtItemUrl", "",
            "captcha$answer", (sum[0] + sum[1]).ToString(), "btnSave", "Save");
        Assert.Equal(1, Count("Is my email shown?"));
    }

    [Fact]
    public void FinishPageThanksAndLeadsBackToTheSite()
    {
        Page finish = client.Get("/SwirlingQuestion/Finish" + Query);
        Assert.Contains("Thank you for your question.", finish.Html);
        Assert.Contains("It will be shown here once an editor has answered and published it.", finish.Html);
        // The Finish button redirects to the site root.
        Assert.Equal(site.Root + "/", client.Post(finish, "btnFinish", "Finish").Location);
    }

    [Fact]
    public void AnswerIsShownByItemAndByFriendlyUrlWhenPublished()
    {
        // An item opens both by guid on the view page and by its friendly URL.
        Page byItem = client.Get("/SwirlingQuestion/ViewAnswer" + Query + "&item=0e9c1f7a-1111-4c1e-9a11-000000000002");
        Assert.Contains("Can I search the questions?", byItem.Html);
        Assert.Contains("<p>Yes: type a word in the search box", byItem.Html);
        Assert.Contains("<p>Yes: type a word in the search box", client.Get("/can-i-search-the-questions").Html);

        // A row inserted without IsPublished is treated as unpublished, and the view page does not
        // show it.
        site.Scalar("INSERT INTO ud_QA (Guid, ModuleID, Title, Question, LastModified) VALUES "
            + "('0e9c1f7a-1111-4c1e-9a11-0000000000aa', 1, 'Still waiting', 'Unanswered?', '2020-01-01 00:00:00.000')");
        Assert.DoesNotContain("Still waiting", client.Get("/SwirlingQuestion/ViewAnswer" + Query + "&item=0e9c1f7a-1111-4c1e-9a11-0000000000aa").Html);
    }

    [Fact]
    public void AdminPagesAreForEditorsOnly()
    {
        foreach (string page in new[] { "SwirlingQuestionEdit", "SwirlingQuestionPublished", "SwirlingQuestionUnpublished" })
        {
            // An anonymous client asking for any admin page is redirected to the access-denied
            // page with a 302.
            Page denied = client.Get(Admin + page + Query);
            Assert.Equal(HttpStatusCode.Found, denied.Status);
            Assert.Equal(site.Root + "/AccessDenied.aspx", denied.Location);
        }
    }

    [Fact]
    public void EditorCreatesEditsMovesAndDeletesAQuestion()
    {
        client.SignIn();
        Page list = client.Get(Admin + "SwirlingQuestionEdit" + Query);
        Assert.Contains("Is my email shown?", list.Html);
        Assert.Contains("How do I post a question?", list.Html);

        // An unreadable date is refused with a message, and no row is created.
        Page badDate = client.Post(list, "txtTitle", "Admin made", "txtQuestion", "Made here?", "txtItemUrl", "admin-made",
            "ecAnswer$text", "<p>Yes.</p>", "chkIsPublished", "on", "dpBeginDate", "not a date", "btnSave", "Save");
        Assert.Contains("The date could not be read.", badDate.Html);
        Assert.Equal(0, Count("Admin made"));

        Page saved = client.Post(list, "txtTitle", "Admin made", "txtQuestion", "Made here?", "txtItemUrl", "admin-made",
            "ecAnswer$text", "<p>Yes.</p>", "chkIsPublished", "on", "dpBeginDate", "1/2/2020 10:00 AM", "btnSave", "Save");
        Assert.True(saved.Location != null, saved.Html);
        Assert.Equal(site.Root + Admin + "SwirlingQuestionEdit" + Query, saved.Location);
        // The edit page stores the date as typed: 10:00 stays 10:00 even though the site's display
        // offset is two hours.
        Assert.Equal("2020-01-02 10:00:00.000", site.Scalar("SELECT LastModified FROM ud_QA WHERE Title = 'Admin made'"));

        list = client.Get(Admin + "SwirlingQuestionEdit" + Query);
        // The row's image edit button is clicked by posting its .x coordinate, and it redirects to
        // the edit URL with the item guid.
        Page edit = client.Post(list, Client.RowControl(list.Html, "Admin made", "ibtnEdit") + ".x", "1");
        Assert.True(edit.Location != null, edit.Status + edit.Html);
        string editPath = Admin + "SwirlingQuestionEdit" + Query + "&item=" + GuidOf("Admin made");
        Assert.Equal(site.Root + editPath, edit.Location);
        Page form = client.Get(editPath);
        Assert.Contains("value=\"~/admin-made\"", form.Html);
        // A second client, not signed in, posts Delete from the editor's form and must leave the
        // item in place.
        new Client(site).Post(form, "btnDelete", "Delete");
        Assert.Equal(1, Count("Admin made"));

        // After the friendly URL changes, the old address answers with a 301 to the new one, which
        // serves the new answer.
        client.Post(form, "txtTitle", "Admin moved", "txtQuestion", "Made here?", "txtItemUrl", "admin-moved",
            "ecAnswer$text", "<p>Moved.</p>", "chkIsPublished", "on", "dpBeginDate", "1/2/2020 10:00 AM", "btnSave", "Save");
        Page old = client.Get("/admin-made");
        Assert.Equal(HttpStatusCode.MovedPermanently, old.Status);
        Assert.Equal(site.Root + "/admin-moved", old.Location);
        Assert.Contains("<p>Moved.</p>", client.Get("/admin-moved").Html);

        list = client.Get(Admin + "SwirlingQuestionEdit" + Query);
        string delete = Client.RowControl(list.Html, "Admin moved", "ibtnDelete");
        // Deleting from the grid redirects and removes the row.
        Assert.Equal(HttpStatusCode.Found, client.Post(list, delete + ".x", "1").Status);
        Assert.Equal(0, Count("Admin moved"));

        // A module 1 item opened under module 2's page and id can't be deleted from there.
        Page foreign = client.Get(Admin + "SwirlingQuestionEdit.aspx?pageid=2&mid=2&item=" + GuidOf("Who answers the questions?"));
        client.Post(foreign, "ctl00$mainContent$btnDelete", "Delete");
        Assert.Equal(1, Count("Who answers the questions?"));

        // Saving against a guid that has no row creates the item.
        Page unknown = client.Get(Admin + "SwirlingQuestionEdit" + Query + "&item=0e9c1f7a-1111-4c1e-9a11-0000000000ff");
        client.Post(unknown, "txtTitle", "Admin lost", "txtQuestion", "Kept?", "txtItemUrl", "admin-lost",
            "ecAnswer$text", "", "dpBeginDate", "1/2/2020 10:00 AM", "btnSave", "Save");
        Assert.Equal(1, Count("Admin lost"));
    }

    [Fact]
    public void PublishedPageManagesThePublishedQuestions()
    {
        client.SignIn();
        string path = Admin + "SwirlingQuestionPublished" + Query;
        // This page lists only published items.
        Page list = client.Get(path);
        Assert.Contains("Who answers the questions?", list.Html);
        Assert.DoesNotContain("Is my email shown?", list.Html);

        Page saved = client.Post(list, "txtTitle", "Made as published", "txtQuestion", "Seen?", "txtItemUrl", "made-as-published",
            "chkIsPublished", "on", "dpBeginDate", "1/3/2020 10:00 AM", "btnSave", "Save");
        Assert.Equal(HttpStatusCode.Found, saved.Status);
        Assert.Contains("Made as published", client.Get(path).Html);
        // Here, 10:00 entered on the form is stored as 08:00: the two-hour display offset added by
        // Site is taken off.
        Assert.Equal("2020-01-03 08:00:00.000", site.Scalar("SELECT LastModified FROM ud_QA WHERE Title = 'Made as published'"));
    }

    [Fact]
    public void UnpublishedPagePublishesAPostedQuestion()
    {
        client.SignIn();
        // A row with no answer and no publish flag, inserted directly, stands in for a question a
        // visitor posted.
        site.Scalar("INSERT INTO ud_QA (Guid, ModuleID, Title, Question, LastModified) VALUES "
            + "('0e9c1f7a-1111-4c1e-9a11-0000000000bb', 1, 'Posted earlier', 'Answer me?', '2020-01-01 00:00:00.000')");
        string path = Admin + "SwirlingQuestionUnpublished" + Query;
        Page list = client.Get(path);
        Assert.Contains("Posted earlier", list.Html);
        Assert.DoesNotContain("Who answers the questions?", list.Html);

        Page form = client.Get(path + "&item=0e9c1f7a-1111-4c1e-9a11-0000000000bb");
        Assert.Contains("Answer me?", form.Html);
        // As on the edit page, a client that isn't signed in can't delete through the editor's
        // form.
        new Client(site).Post(form, "btnDelete", "Delete");
        Assert.Equal(1, Count("Posted earlier"));
        client.Post(form, "txtTitle", "Posted earlier", "txtQuestion", "Answer me?", "txtItemUrl", "posted-earlier",
            "ecAnswer$text", "<p>Answered.</p>", "chkIsPublished", "on", "dpBeginDate", "1/1/2020 10:00 AM", "btnSave", "Save");
        // Saving with the box checked publishes the item and stores 10:00 as 08:00. The item then
        // leaves this list, and its new friendly URL serves the answer.
        Assert.Equal(1L, site.Scalar("SELECT IsPublished FROM ud_QA WHERE Title = 'Posted earlier'"));
        Assert.Equal("2020-01-01 08:00:00.000", site.Scalar("SELECT LastModified FROM ud_QA WHERE Title = 'Posted earlier'"));
        Assert.DoesNotContain("Posted earlier", client.Get(path).Html);
        Assert.Contains("<p>Answered.</p>", client.Get("/posted-earlier").Html);
    }
}
