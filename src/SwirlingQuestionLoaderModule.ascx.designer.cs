namespace garmeLia
{
    public partial class SwirlingQuestionLoaderModule
    {
        protected global::mojoPortal.Web.UI.ModulePanel pnlContainer;
        protected global::mojoPortal.Web.UI.mojoPanel mp1;
        protected global::mojoPortal.Web.Controls.CornerRounderTop ctop1;
        protected global::System.Web.UI.WebControls.Panel pnlWrapper;
        protected global::mojoPortal.Web.UI.ModuleTitleControlCustom Title1;
        protected global::mojoPortal.Web.UI.mojoPanel MojoPanel1;
        protected global::garmeLia.SwirlingQuestionList QuestionList;
        protected global::garmeLia.SwirlingQuestion.Controls.SearchControl SearchPlace;
        protected global::mojoPortal.Web.Controls.CornerRounderBottom cbottom1;
    }
}
