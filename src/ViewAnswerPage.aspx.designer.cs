namespace garmeLia
{
    public partial class ViewAnswerPage
    {
        protected global::System.Web.UI.WebControls.Panel pnlContainer;
        protected global::mojoPortal.Web.UI.mojoPanel mp1;
        protected global::mojoPortal.Web.Controls.CornerRounderTop ctop1;
        protected global::garmeLia.AnswerViewControl AnswerView1;
        protected global::mojoPortal.Web.Controls.CornerRounderBottom cbottom1;
    }
}
