using System;
using System.Web.UI.WebControls;

namespace SelmeLor
{
    public partial class frm_ManagerReport : System.Web.UI.Page
    {
        /// <summary>
        /// These instances are created on every request even though the handlers below do not use
        /// them.
        /// </summary>
        ClsDB DB = new ClsDB();
        ClsConstClass constval = new ClsConstClass();
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Refresh and row binding currently do nothing, so the grid shows no data.
        /// </summary>
        protected void btnRefresh_Click(object sender, EventArgs e)
        {

        }

        protected void gvWFM_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }
    }
}
