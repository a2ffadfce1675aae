/*
 * Hosts the answer view for a module. At init it attaches Page_Load, reads "mid" and loads the
 * module settings that decide which side panels are shown. Load reads "mid" again. OnError catches
 * a postback NullReferenceException whose stack trace mentions Recaptcha, clears it and redirects
 * to the same raw URL.
 */
using System;
using System.Web;
using System.Collections;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Xsl;
using System.Xml.XPath;
using mojoPortal.Business;
using mojoPortal.Web;
using garmeLia.Business;
using mojoPortal.Web.Framework;

namespace garmeLia
{
    public partial class ViewAnswerPage : mojoBasePage
    {
        private int moduleId = -1;
        private SwirlingQuestionConfiguration config = new SwirlingQuestionConfiguration();


        protected override void OnPreInit(EventArgs e)
        {
            this.AllowSkinOverride = true;
            base.OnPreInit(e);
        }

        #region Page Events
        protected override void OnInit(EventArgs e)
        {
            // Load is attached before LoadPanels and base.OnInit run.
            this.Load += new EventHandler(Page_Load);
            LoadPanels();
            base.OnInit(e);

        }

        private void LoadPanels()
        {
            // A missing or unparsable "mid" leaves moduleId at -1, and that module's settings are
            // still loaded.
            moduleId = WebUtils.ParseInt32FromQueryString("mid", moduleId);
            Hashtable moduleSettings = ModuleSettings.GetModuleSettings(moduleId);
            config = new SwirlingQuestionConfiguration(moduleSettings);

            LoadSideContent(
                config.ShowLeftPanelSetting,
                config.ShowRightPanelSetting,
                config.ShowTopPanelSetting,
                config.ShowBottomPanelSetting,
                config.ShowNumberModuleSetting);
        }

        private void Page_Load(object sender, EventArgs e)
        {
            LoadSettings();
            PopulateLabels();
        }

        private void PopulateLabels()
        {


        }

        private void LoadSettings()
        {
            // Reads the same "mid" value as LoadPanels, so it normally leaves moduleId unchanged.
            moduleId = WebUtils.ParseInt32FromQueryString("mid", -1);
            
        }

        protected override void OnError(EventArgs e)
        {
            Exception ex = Server.GetLastError();
            // All three conditions must hold; any other error is left unhandled here.
            if ((ex != null) && (ex is NullReferenceException) && (Page.IsPostBack))
            {
                // this is the recaptcha control throwing a null reference exception
                // for now just ignore it
                
                if (ex.StackTrace.Contains("Recaptcha"))
                {
                    // don't want IE to show the refresh page message during partial rendering
                    // it just confuses the user
                    
                    Server.ClearError();
                    WebUtils.SetupRedirect(
                        this,
                        Request.RawUrl
                        );
                }
            }
        }
        #endregion
    }
}
