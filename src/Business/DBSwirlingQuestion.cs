/*
 * Keeps question-and-answer items in the SQLite table ud_QA through Mono.Data.Sqlite. Each public
 * method builds one SQL string and passes alternating parameter names and values to Execute or
 * Read. Both of those open their own connection from the SiteDatabase connection string and
 * dispose it before returning, so no connection or transaction spans two calls. Read maps result
 * columns by position in the order SelectColumns lists them, and dates travel as invariant text in
 * DateFormat both ways. DBSwirlingQuestionComment reuses the same Execute, so both tables live in
 * the same database.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using Mono.Data.Sqlite;

namespace garmeLia.Business
{
    /// <summary>
    /// The questions of the question-and-answer modules, in the site database (table ud_QA of
    /// App_Data/SwirlingQuestion.sql). Lists are newest first.
    /// </summary>
    public class DBSwirlingQuestion
    {
        /// <summary>
        /// Internal so the comment class can share the same database; if the name is missing from
        /// configuration, ConnectionStrings returns null and OpenConnection throws before any SQL
        /// runs.
        /// </summary>
        internal const string ConnectionStringName = "SiteDatabase";
        /// <summary>
        /// Dates are stored as text in this fixed-width, largest-unit-first form, so ordering the
        /// text also orders by time, which NewestFirst relies on. Read parses with exactly this
        /// pattern, so a row holding any other form makes ParseExact throw a FormatException.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        /// <summary>
        /// The column order here is the contract with the ordinal reads in Read; inserting a column
        /// anywhere but the end shifts every index after it. The trailing space lets a WHERE clause
        /// be appended directly.
        /// </summary>
        private const string SelectColumns = "SELECT Guid, ModuleID, Title, Question, Answer, IsPublished, IsHot, CreatedByName, "
            + "CreatedByEmail, CreatedByPhone, CreatedByUserID, ItemUrl, LastModified FROM ud_QA ";
        /// <summary>
        /// rowid breaks ties between rows with the same LastModified text, so the order is the same
        /// on every call; paging with LIMIT and OFFSET needs that, or a row could appear on two
        /// pages or on none.
        /// </summary>
        private const string NewestFirst = " ORDER BY LastModified DESC, rowid DESC";

        /// <summary>
        /// Returns an open connection that the caller owns and must dispose; every helper below
        /// wraps it in using.
        /// </summary>
        internal static SqliteConnection OpenConnection()
        {
            var connection = new SqliteConnection(ConfigurationManager.ConnectionStrings[ConnectionStringName].ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Returns the number of rows the statement changed; the public methods discard it, so an
        /// update or delete that matches nothing passes silently.
        /// </summary>
        internal static int Execute(string sql, params object[] nameValues)
        {
            using (SqliteConnection connection = OpenConnection())
            using (SqliteCommand command = CreateCommand(connection, sql, nameValues))
            {
                return command.ExecuteNonQuery();
            }
        }

        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, object[] nameValues)
        {
            var command = new SqliteCommand(sql, connection);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>
        /// Builds a fresh list per call and reads every row before the connection closes, so
        /// callers get detached objects. Only column 6 is checked for NULL; every other column is
        /// read as if always set.
        /// </summary>
        private static List<ud_QA> Read(string sql, params object[] nameValues)
        {
            var items = new List<ud_QA>();
            using (SqliteConnection connection = OpenConnection())
            using (SqliteCommand command = CreateCommand(connection, sql, nameValues))
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // SQLite returns integers as 64-bit values, hence Convert rather than a direct
                    // cast; any nonzero flag counts as true. LastModified has no zone in the text
                    // and is marked UTC, matching the DateTime.UtcNow that the short Create and
                    // Update overloads write.
                    items.Add(new ud_QA
                    {
                        Guid = new Guid(reader.GetString(0)),
                        ModuleId = Convert.ToInt32(reader.GetValue(1)),
                        Title = reader.GetString(2),
                        Question = reader.GetString(3),
                        Answer = reader.GetString(4),
                        IsPublished = Convert.ToInt64(reader.GetValue(5)) != 0,
                        IsHot = reader.IsDBNull(6) ? (bool?)null : Convert.ToInt64(reader.GetValue(6)) != 0,
                        CreatedByName = reader.GetString(7),
                        CreatedByEmail = reader.GetString(8),
                        CreatedByPhone = reader.GetString(9),
                        CreatedByUserId = Convert.ToInt32(reader.GetValue(10)),
                        ItemUrl = reader.GetString(11),
                        LastModified = DateTime.SpecifyKind(
                            DateTime.ParseExact(reader.GetString(12), DateFormat, CultureInfo.InvariantCulture), DateTimeKind.Utc)
                    });
                }
            }
            return items;
        }

        /// <summary>The item, or null when there is none.</summary>
        public ud_QA GetOne(Guid itemGuid)
        {
            // Guids are stored as Guid.ToString() text, lowercase with hyphens, and SQLite
            // compares text case-sensitively by default, so a row must hold that exact form to be
            // found.
            List<ud_QA> items = Read(SelectColumns + "WHERE Guid = @Guid", "@Guid", itemGuid.ToString());
            return items.Count > 0 ? items[0] : null;
        }

        public List<ud_QA> GetAll(int moduleId)
        {
            // Returns published and unpublished items together; the two methods below split them
            // by the stored 1 or 0.
            return Read(SelectColumns + "WHERE ModuleID = @ModuleID" + NewestFirst, "@ModuleID", moduleId);
        }

        public List<ud_QA> GetAllPublished(int moduleId)
        {
            return Read(SelectColumns + "WHERE ModuleID = @ModuleID AND IsPublished = 1" + NewestFirst, "@ModuleID", moduleId);
        }

        public List<ud_QA> GetAllUnpublished(int moduleId)
        {
            return Read(SelectColumns + "WHERE ModuleID = @ModuleID AND IsPublished = 0" + NewestFirst, "@ModuleID", moduleId);
        }

        /// <summary>Page pageNumber (from 1) of the module's published items; totalPages gets the number of pages.</summary>
        public List<ud_QA> GetPage(int moduleId, int pageSize, int pageNumber, ref int totalPages)
        {
            using (SqliteConnection connection = OpenConnection())
            using (SqliteCommand command = CreateCommand(connection,
                "SELECT COUNT(*) FROM ud_QA WHERE ModuleID = @ModuleID AND IsPublished = 1", new object[] { "@ModuleID", moduleId }))
            {
                // The count and the page are two separate queries on two connections.
                int count = Convert.ToInt32(command.ExecuteScalar());
                // Rounds up: 25 items at pageSize 10 gives (25 + 9) / 10 = 3 pages, and 0 items
                // gives 0 pages. pageSize must be positive, since 0 throws DivideByZeroException.
                totalPages = (count + pageSize - 1) / pageSize;
            }
            // Skips the earlier pages: pageNumber 3 at pageSize 10 gives offset 20 and returns
            // items 21 to 25 of 25. A page past the last returns an empty list.
            return Read(SelectColumns + "WHERE ModuleID = @ModuleID AND IsPublished = 1" + NewestFirst + " LIMIT @PageSize OFFSET @Offset",
                "@ModuleID", moduleId, "@PageSize", pageSize, "@Offset", (pageNumber - 1) * pageSize);
        }

        /// <summary>The module's published items whose title, question or answer holds the term, whatever its case.</summary>
        public List<ud_QA> Search(int siteId, int moduleId, string term)
        {
            // Filtering happens in memory after loading every published item of the module, using
            // a case-insensitive, culture-invariant substring test on each of the three texts; a
            // null term makes IndexOf throw.
            CompareInfo compare = CultureInfo.InvariantCulture.CompareInfo;
            return GetAllPublished(moduleId).FindAll(item =>
                compare.IndexOf(item.Title, term, CompareOptions.IgnoreCase) >= 0
                || compare.IndexOf(item.Question, term, CompareOptions.IgnoreCase) >= 0
                || compare.IndexOf(item.Answer, term, CompareOptions.IgnoreCase) >= 0);
        }

        public void Create(int moduleId, string title, string question, string answer, bool isPublished,
            string createdByName, string createdByEmail, string createdByPhone, int createdByUserId, string itemUrl,
            bool isHot, out Guid itemGuid)
        {
            // Stamps the new item with the current UTC time.
            Create(moduleId, title, question, answer, isPublished, createdByName, createdByEmail, createdByPhone,
                createdByUserId, itemUrl, isHot, out itemGuid, DateTime.UtcNow);
        }

        /// <summary>Creates the item with lastModified as its date; itemGuid gets its new key.</summary>
        public void Create(int moduleId, string title, string question, string answer, bool isPublished,
            string createdByName, string createdByEmail, string createdByPhone, int createdByUserId, string itemUrl,
            bool isHot, out Guid itemGuid, DateTime lastModified)
        {
            // The key is generated here rather than by the database and handed back through
            // itemGuid. lastModified is written as given, without conversion, and Read marks it
            // UTC, so callers must pass a UTC time. Create and Update always write IsHot as 0 or
            // 1, so Read sees a NULL IsHot only in rows not written through this class.
            itemGuid = Guid.NewGuid();
            Execute("INSERT INTO ud_QA (Guid, ModuleID, Title, Question, Answer, IsPublished, IsHot, CreatedByName, "
                + "CreatedByEmail, CreatedByPhone, CreatedByUserID, ItemUrl, LastModified) VALUES (@Guid, @ModuleID, @Title, "
                + "@Question, @Answer, @IsPublished, @IsHot, @CreatedByName, @CreatedByEmail, @CreatedByPhone, @CreatedByUserID, "
                + "@ItemUrl, @LastModified)",
                "@Guid", itemGuid.ToString(), "@ModuleID", moduleId, "@Title", title, "@Question", question, "@Answer", answer,
                "@IsPublished", isPublished ? 1 : 0, "@IsHot", isHot ? 1 : 0, "@CreatedByName", createdByName,
                "@CreatedByEmail", createdByEmail, "@CreatedByPhone", createdByPhone, "@CreatedByUserID", createdByUserId,
                "@ItemUrl", itemUrl, "@LastModified", lastModified.ToString(DateFormat, CultureInfo.InvariantCulture));
        }

        public void Update(Guid itemGuid, string title, string question, string answer, bool isPublished,
            string createdByName, string createdByEmail, string createdByPhone, int createdByUserId, string itemUrl,
            bool isHot)
        {
            // Moves the item's date to now, which also moves it to the front of the newest-first
            // lists.
            Update(itemGuid, title, question, answer, isPublished, createdByName, createdByEmail, createdByPhone,
                createdByUserId, itemUrl, isHot, DateTime.UtcNow);
        }

        /// <summary>Updates the item's fields, with lastModified as its date.</summary>
        public void Update(Guid itemGuid, string title, string question, string answer, bool isPublished,
            string createdByName, string createdByEmail, string createdByPhone, int createdByUserId, string itemUrl,
            bool isHot, DateTime lastModified)
        {
            // ModuleID and Guid are never changed; an unknown itemGuid updates nothing and raises
            // no error.
            Execute("UPDATE ud_QA SET Title = @Title, Question = @Question, Answer = @Answer, IsPublished = @IsPublished, "
                + "IsHot = @IsHot, CreatedByName = @CreatedByName, CreatedByEmail = @CreatedByEmail, CreatedByPhone = @CreatedByPhone, "
                + "CreatedByUserID = @CreatedByUserID, ItemUrl = @ItemUrl, LastModified = @LastModified WHERE Guid = @Guid",
                "@Guid", itemGuid.ToString(), "@Title", title, "@Question", question, "@Answer", answer,
                "@IsPublished", isPublished ? 1 : 0, "@IsHot", isHot ? 1 : 0, "@CreatedByName", createdByName,
                "@CreatedByEmail", createdByEmail, "@CreatedByPhone", createdByPhone, "@CreatedByUserID", createdByUserId,
                "@ItemUrl", itemUrl, "@LastModified", lastModified.ToString(DateFormat, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// An unknown key deletes nothing and raises no error.
        /// </summary>
        public void Delete(Guid itemGuid)
        {
            Execute("DELETE FROM ud_QA WHERE Guid = @Guid", "@Guid", itemGuid.ToString());
        }

        /// <summary>
        /// Removes only the questions; their comments in ud_QAComment are cleared separately
        /// through DBSwirlingQuestionComment.DeleteByModule.
        /// </summary>
        public void DeleteByModule(int moduleId)
        {
            Execute("DELETE FROM ud_QA WHERE ModuleID = @ModuleID", "@ModuleID", moduleId);
        }
    }

    /// <summary>The comments on the questions (table ud_QAComment).</summary>
    public class DBSwirlingQuestionComment
    {
        /// <summary>Removes the comments of the module's questions.</summary>
        public void DeleteByModule(int moduleId)
        {
            DBSwirlingQuestion.Execute("DELETE FROM ud_QAComment WHERE ModuleID = @ModuleID", "@ModuleID", moduleId);
        }
    }
}
