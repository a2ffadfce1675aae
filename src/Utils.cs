/*
 * Returns an item's link: a stored URL "~/abc" becomes siteRoot + "/abc", and an empty URL gives
 * the ViewAnswer.aspx query-string address with pageid, item and mid.
 */
using System;
using System.Web.UI.WebControls;
using System.Security.Cryptography;

namespace garmeLia
{
    public static class Utils
    {
        public static string FormatBlogTitleUrl(
            string siteRoot,
            string itemUrl,
            string itemId,
            int pageId,
            int moduleId)
        {
            
            if (itemUrl.Length > 0) return siteRoot + itemUrl.Replace("~", string.Empty);
            

            return siteRoot
                + "/SwirlingQuestion/ViewAnswer.aspx?pageid="
                + pageId.ToString() + "&item="
                + itemId
                + "&mid=" + moduleId.ToString();
        }
    }
}
