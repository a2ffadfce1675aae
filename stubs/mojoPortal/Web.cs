// Stand-in for the mojoPortal host: its base page and module control, site helpers, and the
// host's own part: the CMS page that loads modules, the sign-in page and the friendly URL module.
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using mojoPortal.Business;
using mojoPortal.Business.WebHelpers;
using mojoPortal.Web.Editor;
using mojoPortal.Web.Framework;

namespace mojoPortal.Web
{
    public class mojoBasePage : Page
    {
        protected SiteSettings siteSettings = CacheHelper.GetCurrentSiteSettings();
        private string analyticsSection = string.Empty;

        /// <summary>The stand-in has one skin, so there is nothing to override.</summary>
        public bool AllowSkinOverride { get; set; }
        public string SiteRoot { get { return SiteUtils.GetSiteRoot(); } }
        public string ImageSiteRoot { get { return SiteRoot; } }
        public string PageTitle { get { return Title; } set { Title = value; } }
        public string AnalyticsSection { get { return analyticsSection; } set { analyticsSection = value; } }

        public bool UseTextLinksForFeatureSettings
        {
            get { return ConfigHelper.GetBoolProperty("UseTextLinksForFeatureSettings", false); }
        }

        /// <summary>The stand-in's layout has only the center column, so no side content is loaded.</summary>
        public void LoadSideContent(bool showLeft, bool showRight, bool showTop, bool showBottom, int showCenter) { }

        /// <summary>The stand-in's layout has no page menu to suppress.</summary>
        public void SuppressPageMenu() { }

        /// <summary>A signed-in user is an editor of every module; anonymous users are not.</summary>
        public bool UserCanEditModule(int moduleId)
        {
            return Request.IsAuthenticated;
        }

        /// <summary>The stand-in's pages are all public.</summary>
        public bool UserCanViewPage(int id)
        {
            return true;
        }

        public Module GetModule(int moduleId)
        {
            return Module.GetModule(moduleId);
        }
    }

    /// <summary>A feature's module, as the CMS page places it.</summary>
    public class SiteModuleControl : UserControl
    {
        public Module ModuleConfiguration { get; set; }
        public int ModuleId { get; set; }
        public int PageId { get; set; }
        public Hashtable Settings { get; set; }
        public bool IsEditable { get; set; }
        public string SiteRoot { get { return SiteUtils.GetSiteRoot(); } }
        public string ImageSiteRoot { get { return SiteRoot; } }
    }

    public static class WebConfigSettings
    {
        public static string EditContentImage { get { return ConfigHelper.GetStringProperty("EditContentImage", "pencil.gif"); } }
        public static string DeleteLinkImage { get { return ConfigHelper.GetStringProperty("DeleteLinkImage", "trash.gif"); } }
        public static bool AppendDateToBlogUrls { get { return ConfigHelper.GetBoolProperty("AppendDateToBlogUrls", false); } }
    }

    public static class SiteUtils
    {
        /// <summary>The absolute URL of the site, with no trailing slash.</summary>
        public static string GetSiteRoot()
        {
            HttpRequest request = HttpContext.Current.Request;
            return request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
        }

        public static string FormatPageTitle(SiteSettings siteSettings, string topic)
        {
            return topic + " - " + siteSettings.SiteName;
        }

        /// <summary>The CMS page named by the request's pageid.</summary>
        public static string GetCurrentPageUrl()
        {
            int pageId = WebUtils.ParseInt32FromQueryString("pageid", -1);
            return GetSiteRoot() + "/Default.aspx" + (pageId > -1 ? "?pageid=" + pageId.ToInvariantString() : string.Empty);
        }

        public static SiteUser GetCurrentSiteUser()
        {
            HttpContext context = HttpContext.Current;
            if (!context.Request.IsAuthenticated) return null;
            return SiteUser.GetByLoginName(context.User.Identity.Name);
        }

        public static string GetGmapApiKey()
        {
            return ConfigHelper.GetStringProperty("GoogleMapsAPIKey", string.Empty);
        }

        /// <summary>The stand-in's users keep no time zone; times are shown at the site's offset.</summary>
        public static double GetUserTimeOffset()
        {
            return ConfigHelper.GetIntProperty("DefaultTimeOffsetHours", 0);
        }

        public static TimeZoneInfo GetUserTimeZone()
        {
            return null;
        }

        public static void RedirectToAccessDeniedPage()
        {
            HttpContext context = HttpContext.Current;
            WebUtils.SetupRedirect(context.Handler as Page, GetSiteRoot() + "/AccessDenied.aspx");
        }

        /// <summary>Keeps letters, digits and - _ . / ~; white space becomes a dash.</summary>
        public static string RemoveInvalidUrlChars(string url)
        {
            return Regex.Replace(Regex.Replace(url, @"\s+", "-"), @"[^\w\-\./~]", string.Empty);
        }

        /// <summary>The stand-in has one editor, a plain text area, so there is no provider to choose.</summary>
        public static void SetupEditor(EditorControl editor) { }

        /// <summary>A lower-case slug of the text, made unique among the site's URLs and files.</summary>
        public static string SuggestFriendlyUrl(string text, SiteSettings siteSettings)
        {
            string slug = Regex.Replace(RemoveInvalidUrlChars(text.ToLowerInvariant()), @"[^\w\-]+", "-");
            slug = Regex.Replace(slug, "-{2,}", "-").Trim('-');
            string url = slug;
            for (int i = 1; new FriendlyUrl(siteSettings.SiteId, url).FoundFriendlyUrl
                || WebPageInfo.IsPhysicalWebPage("~/" + url); i++)
            {
                url = slug + "-" + i.ToInvariantString();
            }
            return url;
        }

        public static bool UrlsMatch(string url1, string url2)
        {
            return string.Equals(url1.TrimStart('~', '/'), url2.TrimStart('~', '/'), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Answers a friendly URL with the page it stands for, and an old URL that was moved with a
    /// redirect to its new one.
    /// </summary>
    public class FriendlyUrlModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, e) => Rewrite(((HttpApplication)sender).Context);
        }

        public void Dispose() { }

        private static void Rewrite(HttpContext context)
        {
            string url = context.Request.AppRelativeCurrentExecutionFilePath.Substring(2);
            if (url.Length == 0 || File.Exists(context.Request.PhysicalPath) || Directory.Exists(context.Request.PhysicalPath)) return;

            int siteId = CacheHelper.GetCurrentSiteSettings().SiteId;
            FriendlyUrl friendlyUrl = new FriendlyUrl(siteId, url);
            if (friendlyUrl.FoundFriendlyUrl)
            {
                context.RewritePath(friendlyUrl.RealUrl, false);
                return;
            }

            string newUrl = RedirectInfo.GetNewUrl(siteId, url);
            if (newUrl != null)
            {
                context.Response.RedirectPermanent(SiteUtils.GetSiteRoot() + "/" + newUrl, false);
                context.ApplicationInstance.CompleteRequest();
            }
        }
    }

    /// <summary>Default.aspx?pageid=N: loads each module placed on page N.</summary>
    public class CmsPage : mojoBasePage
    {
        protected PlaceHolder phMain;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            int pageId = WebUtils.ParseInt32FromQueryString("pageid", 1);
            Title = siteSettings.SiteName;
            foreach (Module module in Module.GetPageModules(pageId))
            {
                var control = (SiteModuleControl)LoadControl("~/" + module.ControlSource);
                control.ModuleConfiguration = module;
                control.ModuleId = module.ModuleId;
                control.PageId = pageId;
                control.Settings = ModuleSettings.GetModuleSettings(module.ModuleId);
                control.IsEditable = UserCanEditModule(module.ModuleId);
                phMain.Controls.Add(control);
            }
        }
    }

    /// <summary>Login.aspx: signs a user of mp_Users in with forms authentication.</summary>
    public class LoginPage : Page
    {
        protected TextBox txtLoginName;
        protected TextBox txtPassword;
        protected Button btnLogin;
        protected Label lblMessage;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            btnLogin.Click += (sender, args) =>
            {
                if (SiteUser.Login(txtLoginName.Text, txtPassword.Text))
                {
                    FormsAuthentication.RedirectFromLoginPage(txtLoginName.Text, false);
                    return;
                }
                lblMessage.Text = "Wrong login name or password.";
            };
        }
    }
}
