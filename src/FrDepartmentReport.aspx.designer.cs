namespace SelmeLor
{
    public partial class FrDepartmentReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList cboHospital;
        protected global::System.Web.UI.WebControls.DropDownList cboDept;
    }
}
