using System;
using System.Web.UI.WebControls;

namespace SelmeLor
{
    public partial class frm_ManagerReport : System.Web.UI.Page
    {
        /// <summary>
        /// These instances are created on every request; the refresh handler reads the report
        /// through DB.
        /// </summary>
        ClsDB DB = new ClsDB();
        ClsConstClass constval = new ClsConstClass();
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Refresh fills the grid with the FR manager's report of today.
        /// </summary>
        protected void btnRefresh_Click(object sender, EventArgs e)
        {
            gvWFM.DataSource = DB.GetFRMDashboardReport(ClsConstClass.AbsoluteStart(DateTime.Today), ClsConstClass.AbsoluteEnd(DateTime.Today));
            gvWFM.DataBind();
        }

        /// <summary>
        /// Rows are shown as bound, with no per-row changes.
        /// </summary>
        protected void gvWFM_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }
    }
}
