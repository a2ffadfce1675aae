// Stand-in for the mojoPortal host: its framework helpers (query strings, settings tables,
// redirects, invariant formatting, excerpts, dates, web.config settings).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.UI;

namespace mojoPortal.Web.Framework
{
    public static class WebUtils
    {
        public static int ParseInt32FromQueryString(string paramName, int defaultIfNotFound)
        {
            int value;
            return int.TryParse(HttpContext.Current.Request.QueryString[paramName], NumberStyles.Integer,
                CultureInfo.InvariantCulture, out value) ? value : defaultIfNotFound;
        }

        /// <summary>As above; a required parameter that is missing or not a number answers 400.</summary>
        public static int ParseInt32FromQueryString(string paramName, bool required, int defaultIfNotFound)
        {
            int value;
            if (int.TryParse(HttpContext.Current.Request.QueryString[paramName], NumberStyles.Integer,
                CultureInfo.InvariantCulture, out value)) return value;
            if (required) throw new HttpException(400, "The query string needs a number for " + paramName);
            return defaultIfNotFound;
        }

        public static Guid ParseGuidFromQueryString(string paramName, Guid defaultIfNotFound)
        {
            Guid value;
            return Guid.TryParse(HttpContext.Current.Request.QueryString[paramName], out value) ? value : defaultIfNotFound;
        }

        public static bool ParseBoolFromHashtable(Hashtable settings, string key, bool defaultIfNotFound)
        {
            bool value;
            return settings.Contains(key) && bool.TryParse(Convert.ToString(settings[key], CultureInfo.InvariantCulture), out value)
                ? value : defaultIfNotFound;
        }

        public static int ParseInt32FromHashtable(Hashtable settings, string key, int defaultIfNotFound)
        {
            int value;
            return settings.Contains(key) && int.TryParse(Convert.ToString(settings[key], CultureInfo.InvariantCulture),
                NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultIfNotFound;
        }

        /// <summary>
        /// Answers the request with a redirect to the URL. The page goes on to the end of its
        /// events, but what it renders is not sent.
        /// </summary>
        public static void SetupRedirect(Control control, string url)
        {
            HttpContext context = HttpContext.Current;
            context.Response.Redirect(url, false);
            if (control != null) control.Page.Visible = false;
            context.ApplicationInstance.CompleteRequest();
        }
    }

    public static class UIHelper
    {
        public static string ToInvariantString(this int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The text of the markup, cut to at most length characters, with the suffix when cut.</summary>
        public static string CreateExcerpt(string html, int length, string suffix)
        {
            string text = HttpUtility.HtmlDecode(Regex.Replace(html ?? string.Empty, "<[^>]*>", " "));
            text = Regex.Replace(text, @"\s+", " ").Trim();
            if (text.Length <= length) return HttpUtility.HtmlEncode(text);
            return HttpUtility.HtmlEncode(text.Substring(0, length).TrimEnd()) + suffix;
        }
    }

    public static class DateTimeHelper
    {
        /// <summary>Dates are shown in the Gregorian calendar of the culture, so the text stays as it is.</summary>
        public static string LocalizeToCalendar(string dateText)
        {
            return dateText;
        }

        public static DateTime ToLocalTime(this DateTime utcTime, TimeZoneInfo timeZone)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), timeZone);
        }

        public static DateTime ToUtc(this DateTime localTime, TimeZoneInfo timeZone)
        {
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localTime, DateTimeKind.Unspecified), timeZone);
        }
    }

    /// <summary>Reads the appSettings of web.config.</summary>
    public static class ConfigHelper
    {
        public static string GetStringProperty(string key, string defaultValue)
        {
            return WebConfigurationManager.AppSettings[key] ?? defaultValue;
        }

        public static bool GetBoolProperty(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(WebConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        public static int GetIntProperty(string key, int defaultValue)
        {
            int value;
            return int.TryParse(WebConfigurationManager.AppSettings[key], NumberStyles.Integer,
                CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }

    public static class WebPageInfo
    {
        /// <summary>True when a file of the site answers the virtual path, e.g. "~/Default.aspx".</summary>
        public static bool IsPhysicalWebPage(string virtualPath)
        {
            string path = HostingEnvironment.MapPath(virtualPath);
            return path != null && File.Exists(path);
        }
    }
}
