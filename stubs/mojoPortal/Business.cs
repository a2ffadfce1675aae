// Stand-in for the mojoPortal host: its business objects (site, user, module, module settings,
// friendly URLs, redirects, content meta), kept as rows in the site's SQLite database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace mojoPortal.Data
{
    /// <summary>Opens the site database named by the "SiteDatabase" connection string.</summary>
    internal static class Db
    {
        public static SqliteConnection Open()
        {
            var connection = new SqliteConnection(
                ConfigurationManager.ConnectionStrings["SiteDatabase"].ConnectionString);
            connection.Open();
            return connection;
        }

        public static SqliteCommand Command(SqliteConnection connection, string sql, params object[] nameValues)
        {
            var command = new SqliteCommand(sql, connection);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            }
            return command;
        }

        public static int Execute(string sql, params object[] nameValues)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, nameValues))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of a query, each as a column-name to value table.</summary>
        public static List<Hashtable> Rows(string sql, params object[] nameValues)
        {
            var rows = new List<Hashtable>();
            using (var connection = Open())
            using (var command = Command(connection, sql, nameValues))
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}

namespace mojoPortal.Business
{
    using mojoPortal.Data;

    public class SiteSettings
    {
        public int SiteId { get; set; }
        public Guid SiteGuid { get; set; }
        public string SiteName { get; set; }

        /// <summary>The site of this installation: the first row of mp_Sites.</summary>
        public static SiteSettings Load()
        {
            // This stub always takes the site with the lowest SiteID, whatever the request;
            // mojoPortal itself can run several sites and picks the one that the request's host
            // name or folder maps to.
            Hashtable row = Db.Rows("SELECT SiteID, SiteGuid, SiteName FROM mp_Sites ORDER BY SiteID LIMIT 1")[0];
            return new SiteSettings
            {
                SiteId = Convert.ToInt32(row["SiteID"]),
                SiteGuid = new Guid((string)row["SiteGuid"]),
                SiteName = (string)row["SiteName"]
            };
        }
    }

    public class SiteUser
    {
        public int UserId { get; set; }
        public string LoginName { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }

        /// <summary>The user with this login name, or null.</summary>
        public static SiteUser GetByLoginName(string loginName)
        {
            foreach (Hashtable row in Db.Rows(
                "SELECT UserID, LoginName, Name, Email FROM mp_Users WHERE LoginName = @LoginName", "@LoginName", loginName))
            {
                return new SiteUser
                {
                    UserId = Convert.ToInt32(row["UserID"]),
                    LoginName = (string)row["LoginName"],
                    Name = (string)row["Name"],
                    Email = (string)row["Email"]
                };
            }
            return null;
        }

        /// <summary>True when the login name and password are those of a user.</summary>
        public static bool Login(string loginName, string password)
        {
            // This stub matches the password against the stored column as plain text; mojoPortal
            // itself can keep passwords hashed or encrypted, according to the site's password
            // format, and compares accordingly.
            return Db.Rows("SELECT UserID FROM mp_Users WHERE LoginName = @LoginName AND Pwd = @Pwd",
                "@LoginName", loginName, "@Pwd", password).Count > 0;
        }
    }

    public class Module
    {
        public int ModuleId { get; set; }
        public Guid ModuleGuid { get; set; }
        public int PageId { get; set; }
        public string ModuleTitle { get; set; }
        /// <summary>The module's user control, relative to the site root.</summary>
        public string ControlSource { get; set; }

        private const string Columns = "SELECT ModuleID, ModuleGuid, PageID, ModuleTitle, ControlSrc FROM mp_Modules ";

        /// <summary>The module, or null when there is none.</summary>
        public static Module GetModule(int moduleId)
        {
            List<Module> modules = Read(Columns + "WHERE ModuleID = @ModuleID", "@ModuleID", moduleId);
            return modules.Count > 0 ? modules[0] : null;
        }

        /// <summary>The modules placed on a page, in their order.</summary>
        public static List<Module> GetPageModules(int pageId)
        {
            return Read(Columns + "WHERE PageID = @PageID ORDER BY SortOrder, ModuleID", "@PageID", pageId);
        }

        private static List<Module> Read(string sql, params object[] nameValues)
        {
            var modules = new List<Module>();
            foreach (Hashtable row in Db.Rows(sql, nameValues))
            {
                modules.Add(new Module
                {
                    ModuleId = Convert.ToInt32(row["ModuleID"]),
                    ModuleGuid = new Guid((string)row["ModuleGuid"]),
                    PageId = Convert.ToInt32(row["PageID"]),
                    ModuleTitle = (string)row["ModuleTitle"],
                    ControlSource = (string)row["ControlSrc"]
                });
            }
            return modules;
        }
    }

    public static class ModuleSettings
    {
        /// <summary>The module's settings, name to value; empty for an unknown module.</summary>
        public static Hashtable GetModuleSettings(int moduleId)
        {
            var settings = new Hashtable();
            foreach (Hashtable row in Db.Rows(
                "SELECT SettingName, SettingValue FROM mp_ModuleSettings WHERE ModuleID = @ModuleID", "@ModuleID", moduleId))
            {
                settings[row["SettingName"]] = row["SettingValue"] ?? string.Empty;
            }
            return settings;
        }
    }

    public class FriendlyUrl
    {
        public int UrlId { get; set; }
        public int SiteId { get; set; }
        public Guid SiteGuid { get; set; }
        public Guid PageGuid { get; set; }
        public string Url { get; set; }
        public string RealUrl { get; set; }
        public bool FoundFriendlyUrl { get; private set; }

        public FriendlyUrl() { }

        /// <summary>Looks the URL up in the site; FoundFriendlyUrl tells whether it is there.</summary>
        public FriendlyUrl(int siteId, string url)
        {
            foreach (Hashtable row in Db.Rows(
                "SELECT UrlID, SiteID, SiteGuid, PageGuid, FriendlyUrl, RealUrl FROM mp_FriendlyUrls "
                + "WHERE SiteID = @SiteID AND lower(FriendlyUrl) = lower(@Url)", "@SiteID", siteId, "@Url", url))
            {
                UrlId = Convert.ToInt32(row["UrlID"]);
                SiteId = Convert.ToInt32(row["SiteID"]);
                SiteGuid = new Guid((string)row["SiteGuid"]);
                PageGuid = new Guid((string)row["PageGuid"]);
                Url = (string)row["FriendlyUrl"];
                RealUrl = (string)row["RealUrl"];
                FoundFriendlyUrl = true;
            }
        }

        public void Save()
        {
            object[] values = { "@SiteID", SiteId, "@SiteGuid", SiteGuid.ToString(), "@PageGuid", PageGuid.ToString(),
                "@Url", Url, "@RealUrl", RealUrl, "@UrlID", UrlId };
            if (UrlId > 0)
            {
                Db.Execute("UPDATE mp_FriendlyUrls SET SiteID = @SiteID, SiteGuid = @SiteGuid, PageGuid = @PageGuid, "
                    + "FriendlyUrl = @Url, RealUrl = @RealUrl WHERE UrlID = @UrlID", values);
                return;
            }
            Db.Execute("INSERT INTO mp_FriendlyUrls (SiteID, SiteGuid, PageGuid, FriendlyUrl, RealUrl) "
                + "VALUES (@SiteID, @SiteGuid, @PageGuid, @Url, @RealUrl)", values);
        }

        public static void DeleteUrl(int urlId)
        {
            Db.Execute("DELETE FROM mp_FriendlyUrls WHERE UrlID = @UrlID", "@UrlID", urlId);
        }

        public static void DeleteByPageGuid(Guid pageGuid)
        {
            Db.Execute("DELETE FROM mp_FriendlyUrls WHERE PageGuid = @PageGuid", "@PageGuid", pageGuid.ToString());
        }
    }

    public class RedirectInfo
    {
        public int SiteId { get; set; }
        public Guid SiteGuid { get; set; }
        public string OldUrl { get; set; }
        public string NewUrl { get; set; }

        public static bool Exists(int siteId, string oldUrl)
        {
            return GetNewUrl(siteId, oldUrl) != null;
        }

        /// <summary>Where an old URL now lives, or null when it has no redirect.</summary>
        public static string GetNewUrl(int siteId, string oldUrl)
        {
            foreach (Hashtable row in Db.Rows(
                "SELECT NewUrl FROM mp_RedirectList WHERE SiteID = @SiteID AND lower(OldUrl) = lower(@OldUrl)",
                "@SiteID", siteId, "@OldUrl", oldUrl))
            {
                return (string)row["NewUrl"];
            }
            return null;
        }

        public void Save()
        {
            Db.Execute("INSERT INTO mp_RedirectList (SiteID, SiteGuid, OldUrl, NewUrl) VALUES (@SiteID, @SiteGuid, @OldUrl, @NewUrl)",
                "@SiteID", SiteId, "@SiteGuid", SiteGuid.ToString(), "@OldUrl", OldUrl, "@NewUrl", NewUrl);
        }
    }

    public class ContentMetaRespository
    {
        /// <summary>Removes the meta entries (keywords, descriptions) of a module's content.</summary>
        public void DeleteByModule(Guid moduleGuid)
        {
            Db.Execute("DELETE FROM mp_ContentMeta WHERE ModuleGuid = @ModuleGuid", "@ModuleGuid", moduleGuid.ToString());
        }
    }
}

namespace mojoPortal.Business.WebHelpers
{
    using System.Web;

    public static class CacheHelper
    {
        /// <summary>The site's settings, read once a request.</summary>
        public static SiteSettings GetCurrentSiteSettings()
        {
            HttpContext context = HttpContext.Current;
            if (context == null) return SiteSettings.Load();
            var settings = context.Items["SiteSettings"] as SiteSettings;
            if (settings == null)
            {
                settings = SiteSettings.Load();
                context.Items["SiteSettings"] = settings;
            }
            return settings;
        }
    }

    /// <summary>A feature's clean-up, which the host calls when one of the feature's modules is deleted.</summary>
    public abstract class ContentDeleteHandlerProvider
    {
        public abstract void DeleteContent(int moduleId, Guid moduleGuid);
    }
}
