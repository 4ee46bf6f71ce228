using System.Data;
using System.Linq;
using System.Web.UI.WebControls;

namespace SelmeLor
{
    /// <summary>
    /// Lists for the report pages' drop-downs.
    /// </summary>
    public partial class ClsDB
    {
        /// <summary>
        /// Hospitals that have a department of the given status: HospitalID, Description,
        /// Abbreviation.
        /// </summary>
        public static DataTable GetHospitalMasterByActive(int Active)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("HospitalID", typeof(int));
            dt.Columns.Add("Description", typeof(string));
            dt.Columns.Add("Abbreviation", typeof(string));
            using (WELDETECEntities db = new WELDETECEntities())
            {
                var hospitals = db.Hospitals.Where(h => db.WELDETECPaths.Any(p => p.HospitalID == h.HospitalID && p.Status == Active))
                    .OrderBy(h => h.HospitalName).ToList();
                foreach (Hospital h in hospitals)
                    dt.Rows.Add(h.HospitalID, h.HospitalName, h.HospitalName);
            }
            return dt;
        }

        /// <summary>
        /// Departments of the given status of one hospital, or of all when HospitalID is 0:
        /// HospitalIDComboId (the client number) and Department.
        /// </summary>
        public static DataTable GetDepartmentMasterByHospitalAndActive(int HospitalID, int Active)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("HospitalIDComboId", typeof(string));
            dt.Columns.Add("Department", typeof(string));
            using (WELDETECEntities db = new WELDETECEntities())
            {
                var departments = db.WELDETECPaths.Where(p => (HospitalID == 0 || p.HospitalID == HospitalID) && p.Status == Active)
                    .OrderBy(p => p.Department).ToList();
                foreach (WELDETECPath p in departments)
                    dt.Rows.Add(p.ClientNumber, p.Department);
            }
            return dt;
        }

        /// <summary>
        /// Renames the table's columns ColId[i] to ColName[i] and binds it with ColName[0] as value
        /// and ColName[1] as text, after a first entry of value 0 showing FirstItem.
        /// </summary>
        public static void BindComboBox(ref DropDownList Combo, ref DataTable Table, string[] ColName, string[] ColId, string FirstItem)
        {
            for (int i = 0; i < ColId.Length && i < ColName.Length; i++)
                Table.Columns[ColId[i]].ColumnName = ColName[i];
            Combo.Items.Clear();
            Combo.Items.Add(new ListItem(FirstItem, "0"));
            Combo.AppendDataBoundItems = true;
            Combo.DataSource = Table;
            Combo.DataValueField = ColName[0];
            Combo.DataTextField = ColName[1];
            Combo.DataBind();
        }
    }
}
