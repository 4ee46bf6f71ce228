/*
 * Sets the page title and, on the first request, fills the hospital list with active hospitals;
 * choosing a hospital posts back and refills the department list with that hospital's active
 * departments. Both lists go through ClsDB.BindComboBox with "All" as its last argument.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

namespace SelmeLor
{
    public partial class FrDepartmentReport : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.Title = "WELDETEC : Department Report";

            // Binding only on the first request keeps the user's hospital choice across postbacks,
            // which the selection-change handler relies on.
            if (!IsPostBack)
            {
                LoadHospital();
            }
        }

        private void LoadHospital()
        {
            // Passing Active limits the list to active hospitals.
            DataTable dtHospital = ClsDB.GetHospitalMasterByActive(ClsClientNumber.Active);
            string[] colid = { "HospitalID", "Description", "Abbreviation" };
            string[] colname = { "HospitalID", "Description2", "Description" };
            ClsDB.BindComboBox(ref cboHospital, ref dtHospital, colname, colid, "All");
        }

        protected void cboHospital_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadDepartment();
        }

        private void LoadDepartment()
        {
            int intHospID;

            // The selected value is parsed as Int16, so non-numeric text throws FormatException
            // and a value outside -32768 to 32767 throws OverflowException.
            if (Convert.ToInt16(cboHospital.SelectedValue) == 0)
            {
                intHospID = 0;
            }
            else
            {
                intHospID = Convert.ToInt16(cboHospital.SelectedValue);
            }

            DataTable dtDept = ClsDB.GetDepartmentMasterByHospitalAndActive(intHospID, ClsClientNumber.Active);

            string[] colid = { "HospitalIDComboId", "Department" };
            string[] colname = { "HospitalID", "Department" };
            ClsDB.BindComboBox(ref cboDept, ref dtDept, colname, colid, "All");
        }
    }
}
