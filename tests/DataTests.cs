/*
 * Runs the SQLite data layer against a throwaway database built from the host and module schema
 * scripts. TestDatabase makes a temp folder, points the DataDirectory app-domain value at it and
 * runs both scripts into test.db. Each DataTests instance gets its own database and deletes it on
 * dispose. The helper Add creates items with a chosen module, publish flag and day, so the tests
 * can check ordering, paging, publish filtering, search and module deletion through
 * DBSwirlingQuestion and the content delete handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using garmeLia;
using garmeLia.Business;
using Mono.Data.Sqlite;
using Xunit;

/// <summary>A fresh database file from the shipped schemas, where the data layer's connection string points.</summary>
public sealed class TestDatabase : IDisposable
{
    /// <summary>
    /// A GUID in the folder name gives each instance its own folder, so repeated runs don't share a
    /// database file.
    /// </summary>
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "sq-data-" + Guid.NewGuid().ToString("N"));

    public TestDatabase()
    {
        Directory.CreateDirectory(Folder);
        // This is set before the schemas run, so that the repository and these helpers use the
        // same folder.
        AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
        // Three levels up from the test binaries' folder is taken as the repository root that
        // holds the schema scripts.
        string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../.."));
        // Both scripts run as one batch, with the host schema placed first.
        Execute(File.ReadAllText(Path.Combine(root, "stubs/site/App_Data/host.sql"))
            + File.ReadAllText(Path.Combine(root, "src/App_Data/SwirlingQuestion.sql")));
    }

    public void Execute(string sql)
    {
        // Each call opens its own connection to test.db, which SQLite creates on first open.
        using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Folder, "test.db")))
        {
            connection.Open();
            using (var command = new SqliteCommand(sql, connection)) command.ExecuteNonQuery();
        }
    }

    public long Count(string sql)
    {
        using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Folder, "test.db")))
        {
            connection.Open();
            // COUNT(*) comes back from SQLite as a boxed long, hence the cast; a query returning
            // text would throw here.
            using (var command = new SqliteCommand(sql, connection)) return (long)command.ExecuteScalar();
        }
    }

    public void Dispose()
    {
        // The recursive delete removes test.db too. Every helper has disposed its connection by
        // then.
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// The database collection keeps these tests from running in parallel with others in it, because
/// the DataDirectory value is shared by the whole app domain.
/// </summary>
[Collection("database")]
public class DataTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for every test, so every test starts from an empty database.
    /// </summary>
    private readonly TestDatabase database = new TestDatabase();
    private readonly DBSwirlingQuestion repository = new DBSwirlingQuestion();

    public void Dispose()
    {
        database.Dispose();
    }

    /// <summary>
    /// day becomes the day of month of a UTC timestamp, so a higher day means a newer item. The
    /// title also serves as the friendly URL after a tilde, and the hot flag is always false.
    /// </summary>
    private Guid Add(int moduleId, string title, bool published, int day, string answer = "")
    {
        Guid guid;
        repository.Create(moduleId, title, "Question of " + title, answer, published, "Ann", "ann@example.org", "1",
            1, "~/" + title, false, out guid, new DateTime(2026, 1, day, 8, 0, 0, DateTimeKind.Utc));
        return guid;
    }

    [Fact]
    public void PagesHoldThePublishedItemsNewestFirst()
    {
        for (int day = 1; day <= 5; day++) Add(1, "q" + day, true, day);
        Add(1, "hidden", false, 9);
        Add(2, "other", true, 9);

        int totalPages = 0;
        // Only the five published items of module 1 count: ceil(5 / 2) = 3 pages, newest first, so
        // page 1 holds q5 and q4.
        List<ud_QA> first = repository.GetPage(1, 2, 1, ref totalPages);
        Assert.Equal(3, totalPages);
        Assert.Equal(new[] { "q5", "q4" }, first.Select(q => q.Title));
        // Page 3 holds the single leftover item, q1.
        Assert.Equal(new[] { "q1" }, repository.GetPage(1, 2, 3, ref totalPages).Select(q => q.Title));
        // The others grid drops the first page of GetAllPublished, so both keep one order.
        Assert.Equal(new[] { "q5", "q4", "q3", "q2", "q1" }, repository.GetAllPublished(1).Select(q => q.Title));
    }

    [Fact]
    public void PublishedAndUnpublishedSplitTheModule()
    {
        Add(1, "shown", true, 1);
        Add(1, "waiting", false, 2);
        Add(2, "elsewhere", false, 3);
        // GetAll returns both published and unpublished items of module 1, newest first: waiting
        // (day 2) comes before shown (day 1).
        Assert.Equal(new[] { "waiting", "shown" }, repository.GetAll(1).Select(q => q.Title));
        Assert.Equal(new[] { "shown" }, repository.GetAllPublished(1).Select(q => q.Title));
        Assert.Equal(new[] { "waiting" }, repository.GetAllUnpublished(1).Select(q => q.Title));
    }

    [Fact]
    public void SearchFindsTheTermInTitleQuestionOrAnswerWhateverItsCase()
    {
        Add(1, "Cats", true, 1);
        Add(1, "dogs", true, 2, "<p>Most DOGS like walks.</p>");
        Add(1, "birds", true, 3, "<p>Birds like seeds.</p>");
        Add(1, "cats unpublished", false, 4);
        Add(2, "cats elsewhere", true, 5);
        // The search ignores case and covers the title, the question and the answer. Unpublished
        // items and items of module 2 stay out even when they match.
        Assert.Equal(new[] { "Cats" }, repository.Search(1, 1, "cAtS").Select(q => q.Title));
        // "like" occurs only in two answers. The results come newest first: birds (day 3), then
        // dogs (day 2).
        Assert.Equal(new[] { "birds", "dogs" }, repository.Search(1, 1, "LIKE").Select(q => q.Title));
        // This term matches only the question text that Add generates from the title.
        Assert.Equal(new[] { "dogs" }, repository.Search(1, 1, "question of dogs").Select(q => q.Title));
    }

    [Fact]
    public void CreateUpdateAndDeleteKeepTheFields()
    {
        Guid guid = Add(1, "first", false, 1);
        ud_QA item = repository.GetOne(guid);
        Assert.Equal("first", item.Title);
        Assert.False(item.IsPublished);
        // Add passes false for the hot flag, so IsHot reads back as a non-null false.
        Assert.False(item.IsHot.Value);
        // DateTime equality ignores Kind, so the stored UTC time matches an unspecified-kind value
        // as long as it comes back unconverted.
        Assert.Equal(new DateTime(2026, 1, 1, 8, 0, 0), item.LastModified);

        DateTime date = new DateTime(2026, 2, 3, 4, 5, 6);
        repository.Update(guid, "second", "Why?", "<p>Because.</p>", true, "Bob", "bob@example.org", "2", 7, "~/second", true, date);
        item = repository.GetOne(guid);
        // Every field written by Update is read back in one comparison, including the LastModified
        // date that was passed in.
        Assert.Equal(new object[] { "second", "Why?", "<p>Because.</p>", true, true, "Bob", "bob@example.org", "2", 7, "~/second", date },
            new object[] { item.Title, item.Question, item.Answer, item.IsPublished, item.IsHot.Value, item.CreatedByName,
                item.CreatedByEmail, item.CreatedByPhone, item.CreatedByUserId, item.ItemUrl, item.LastModified });

        DateTime before = DateTime.UtcNow.AddSeconds(-1);
        // Without the trailing date argument, Update stamps the current time. The one-second
        // margin allows for clock and storage resolution.
        repository.Update(guid, "third", "Why?", "", true, "Bob", "", "", 7, "~/second", false);
        Assert.True(repository.GetOne(guid).LastModified >= before);

        repository.Delete(guid);
        // GetOne returns null for a guid that has no row.
        Assert.Null(repository.GetOne(guid));
    }

    [Fact]
    public void DeletingAModuleRemovesItsQuestionsCommentsAndMetaOnly()
    {
        Guid mine = Add(1, "mine", true, 1);
        Guid other = Add(2, "other", true, 1);
        // Comments and meta rows are inserted raw, one for each module, so the test can show that
        // only rows of the given module are removed.
        database.Execute("INSERT INTO ud_QAComment VALUES ('c1', '" + mine + "', 1, 'hi', '2026-01-01');"
            + "INSERT INTO ud_QAComment VALUES ('c2', '" + other + "', 2, 'hi', '2026-01-01');"
            + "INSERT INTO mp_ContentMeta VALUES ('m1', 'a1b2c3d4-0000-4000-8000-000000000001', 'keywords', 'q');"
            + "INSERT INTO mp_ContentMeta VALUES ('m2', 'a1b2c3d4-0000-4000-8000-000000000002', 'keywords', 'q');");

        // The handler receives the module id and that module's guid. Comments are removed by
        // module id, and the meta row is removed by the matching guid.
        new SwirlingQuestionContentDeleteHandler().DeleteContent(1, new Guid("a1b2c3d4-0000-4000-8000-000000000001"));

        Assert.Null(repository.GetOne(mine));
        Assert.NotNull(repository.GetOne(other));
        Assert.Equal(1, database.Count("SELECT COUNT(*) FROM ud_QAComment WHERE ModuleID = 2"));
        Assert.Equal(0, database.Count("SELECT COUNT(*) FROM ud_QAComment WHERE ModuleID = 1"));
        Assert.Equal(1, database.Count("SELECT COUNT(*) FROM mp_ContentMeta"));
    }
}
