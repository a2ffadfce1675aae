// Stand-in for the mojoPortal host: the web controls the feature's pages and controls use,
// each in its plainest working form.
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using mojoPortal.Business;
using mojoPortal.Web.Framework;

namespace mojoPortal.Web.UI
{
    public class mojoPanel : Panel { }

    public class ModulePanel : Panel
    {
        public int ModuleId { get; set; }
    }

    public class mojoButton : Button { }

    public class mojoLabel : Label { }

    /// <summary>The title of a module: its header, an optional edit link, and extra markup.</summary>
    public class ModuleTitleControlCustom : WebControl
    {
        public string Header { get; set; }
        public string EditText { get; set; }
        public string EditUrl { get; set; }
        public bool ShowEditLinkOverride { get; set; }
        public string LiteralExtraMarkup { get; set; }
        public Module ModuleInstance { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            SiteModuleControl module = null;
            for (Control parent = Parent; parent != null && module == null; parent = parent.Parent)
            {
                module = parent as SiteModuleControl;
            }
            Module instance = ModuleInstance ?? (module == null ? null : module.ModuleConfiguration);
            string title = Header ?? (instance == null ? string.Empty : instance.ModuleTitle);

            writer.Write("<h2 class=\"moduletitle\">" + HttpUtility.HtmlEncode(title));
            if (ShowEditLinkOverride && module != null && module.IsEditable && !string.IsNullOrEmpty(EditUrl))
            {
                writer.Write("&nbsp;<a class=\"ModuleEditLink\" href=\"" + HttpUtility.HtmlAttributeEncode(EditUrl
                    + "?pageid=" + module.PageId.ToInvariantString() + "&mid=" + module.ModuleId.ToInvariantString())
                    + "\">" + HttpUtility.HtmlEncode(EditText) + "</a>");
            }
            writer.Write(LiteralExtraMarkup + "</h2>");
        }
    }

    /// <summary>Links to the pages of a list; PageURLFormat takes the page number as {0}.</summary>
    public class mojoCutePager : WebControl
    {
        public string PageURLFormat { get; set; }
        public bool ShowFirstLast { get; set; }
        public int PageSize { get; set; }
        public int PageCount { get; set; }
        public int CurrentIndex { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"modulepager\">");
            if (ShowFirstLast) WriteLink(writer, 1, "&laquo;");
            for (int page = 1; page <= PageCount; page++)
            {
                if (page == CurrentIndex)
                {
                    writer.Write(" <span class=\"SelectedPage\">" + page.ToInvariantString() + "</span>");
                }
                else
                {
                    WriteLink(writer, page, page.ToInvariantString());
                }
            }
            if (ShowFirstLast) WriteLink(writer, PageCount, "&raquo;");
            writer.Write("</div>");
        }

        private void WriteLink(HtmlTextWriter writer, int page, string text)
        {
            writer.Write(" <a class=\"ModulePager\" href=\"" + string.Format(CultureInfo.InvariantCulture, PageURLFormat, page) + "\">" + text + "</a>");
        }
    }
}

namespace mojoPortal.Web.Controls
{
    /// <summary>The rounded corners of the host's skins; the stand-in's plain skin draws none.</summary>
    public class CornerRounderTop : Control { }

    public class CornerRounderBottom : Control { }

    public class mojoGridView : GridView { }

    public class jsCalendarDatePicker : TextBox
    {
        /// <summary>
        /// ShowTime is stored but never used, and the control renders as a plain text box;
        /// mojoPortal's date picker adds a script calendar, with a time selector when ShowTime is
        /// set.
        /// </summary>
        public bool ShowTime { get; set; }
    }

    /// <summary>A label whose text is the global resource named by ResourceFile and ConfigKey.</summary>
    public class SiteLabel : Label
    {
        public string ResourceFile { get; set; }
        public string ConfigKey { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!string.IsNullOrEmpty(ConfigKey))
            {
                Text = Convert.ToString(HttpContext.GetGlobalResourceObject(ResourceFile, ConfigKey), CultureInfo.CurrentCulture);
            }
        }
    }

    public class WatermarkTextBox : TextBox
    {
        public string Watermark { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (!string.IsNullOrEmpty(Watermark)) writer.AddAttribute("placeholder", Watermark);
        }
    }

    /// <summary>
    /// Asks the sum of two small numbers; IsValid tells whether the answer posted back is the sum
    /// that was asked. The sum asked is kept in the session.
    /// </summary>
    public class SimpleMathCaptchaControl : CompositeControl
    {
        private static readonly Random random = new Random();
        private readonly Literal question = new Literal();
        private readonly TextBox answer = new TextBox { ID = "answer" };

        private string SessionKey { get { return "captcha:" + UniqueID; } }

        public bool IsValid
        {
            get
            {
                EnsureChildControls();
                object expected = Page.Session[SessionKey];
                int typed;
                return expected != null
                    && int.TryParse(answer.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out typed)
                    && typed == (int)expected;
            }
        }

        protected override void CreateChildControls()
        {
            Controls.Add(question);
            Controls.Add(answer);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            int first, second;
            lock (random)
            {
                first = random.Next(1, 10);
                second = random.Next(1, 10);
            }
            Page.Session[SessionKey] = first + second;
            answer.Text = string.Empty;
            question.Text = "<label for=\"" + answer.ClientID + "\">What is " + first.ToInvariantString()
                + " + " + second.ToInvariantString() + "?</label> ";
        }
    }
}

namespace mojoPortal.Web.Editor
{
    public enum ToolBar { Full, FullWithTemplates }

    /// <summary>The editor's settings; the plain text area shows no tool bar.</summary>
    public class WebEditor
    {
        public ToolBar ToolBar { get; set; }
    }

    /// <summary>The host's HTML editor, here a plain text area.</summary>
    public class EditorControl : CompositeControl
    {
        private readonly TextBox textArea = new TextBox { ID = "text", TextMode = TextBoxMode.MultiLine, Rows = 10, Columns = 60 };
        private readonly WebEditor webEditor = new WebEditor();

        public WebEditor WebEditor { get { return webEditor; } }

        public string Text
        {
            get { EnsureChildControls(); return textArea.Text; }
            set { EnsureChildControls(); textArea.Text = value; }
        }

        protected override void CreateChildControls()
        {
            Controls.Add(textArea);
        }
    }
}
