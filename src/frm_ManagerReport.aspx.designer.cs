namespace SelmeLor
{
    public partial class frm_ManagerReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
        protected global::System.Web.UI.WebControls.GridView gvWFM;
    }
}
