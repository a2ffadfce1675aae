using System.Web;
using System.Web.UI.WebControls;

namespace ud_Utilities
{
    /// <summary>
    /// The feature's own helpers for its pages.
    /// </summary>
    public static class Utilities
    {
        /// <summary>Makes the button ask the message in a confirm prompt before it posts.</summary>
        public static void AddConfirmButton(Button button, string message)
        {
            button.OnClientClick = ConfirmScript(message);
        }

        public static void AddConfirmButton(ImageButton button, string message)
        {
            button.OnClientClick = ConfirmScript(message);
        }

        private static string ConfirmScript(string message)
        {
            return "return confirm('" + HttpUtility.JavaScriptStringEncode(message) + "');";
        }
    }
}
