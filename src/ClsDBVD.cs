/*
 * Handles vendor login and the creation, editing and soft deletion of a vendor's users, reading
 * and writing through a WELDETECEntities context. Each method makes its own context, so nothing is
 * shared between calls. The edit and delete methods save first and then re-read the vendor's whole
 * user list. That list turns numeric role codes into "MLS", "QA" or "QC", turns status numbers
 * into "ACTIVE" or "DELETED", and adds a 1-based serial number. AddVendor maps those labels back
 * to codes, so a listed user can be edited and saved again.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelmeLor
{
    public partial class ClsDBVD
    {
        /// <summary>
        /// Returns the vendor's VendorID when an active vendor (Status 0) has this user name and
        /// the password matches. Otherwise it returns 0, so callers read 0 as a failed login.
        /// </summary>
        public int VendorLogin(string User, string Password)
        {
            WELDETECEntities db = new WELDETECEntities();
            // SingleOrDefault throws if more than one active vendor shares the user name. It
            // returns null when none does.
            Vendor objVendor = db.Vendors.Where(b => b.UserName == User && b.Status == 0).SingleOrDefault();
            if (objVendor != null)
            {
                if (objVendor.Password == Password)
                {
                    return objVendor.VendorID;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        public List<VendorUsers> GetAllVendorUsers(int VendorID)
        {
            WELDETECEntities db = new WELDETECEntities();
         // Rows are loaded with ToList before the indexed Select, so Slno is numbered in memory by
         // position: the third row gets 3. Any role code other than MLS or QA is shown as "QC",
         // and any nonzero status as "DELETED".
         List<VendorUsers> lstVendorUsers = db.Users.Where(b => b.VendorID == VendorID).Select(a => new
            {
                a.ID,
                a.Name,
                a.Password,
                a.Role,
                a.Target,
                a.Status
            }).ToList().Select((a, index) =>
            new VendorUsers()
            {
                Slno = index + 1,
                ID = a.ID,
                Name = a.Name,
                Password = a.Password,
                Role = a.Role == ClsConstClassVD.MLS ? "MLS" : a.Role == ClsConstClassVD.QA ? "QA" : "QC",
                Target = a.Target.Value,
                Status = a.Status == 0 ? "ACTIVE" : "DELETED"
            }).ToList();
            return lstVendorUsers;
        }
        /// <summary>
        /// An inputType of 0 inserts a new user for the vendor. Any other value updates the
        /// existing user with the same ID. Either way, the refreshed user list is returned.
        /// </summary>
        public List<VendorUsers> AddVendor(VendorUsers objVendorUser, int Vendor, int inputType)
        {
            WELDETECEntities db = new WELDETECEntities();
            int Status = 0;
            int Role = 0;
            // Any status text other than "ACTIVE" is stored as 1, and any role text other than
            // "MLS" or "QA" is stored as QC.
            if (objVendorUser.Status == "ACTIVE")
            {
                Status = 0;
            }
            else
            {
                Status = 1;
            }
            if (objVendorUser.Role == "MLS")
            {
                Role = ClsConstClassVD.MLS;
            }
            else if (objVendorUser.Role == "QA")
            {
                Role = ClsConstClassVD.QA;
            }
            else
            {
                Role = ClsConstClassVD.QC;
            }
            if (inputType == 0)
            {

                // The DirectUpload, HomeTrans, Outsourced and HTMinutes values are set only on
                // insert. The update branch leaves them as they are.
                User objVendorReg = new User()
                {
                    VendorID = Vendor,
                    Name = objVendorUser.Name,
                    Password = objVendorUser.Password,
                    Role = Role,
                    Target = objVendorUser.Target,
                    DirectUpload = 0,
                    HomeTrans = 0,
                    Outsourced = 1,
                    HTMinutes = 0,
                    Status = Status

                };
                db.Users.Add(objVendorReg);
            }
            else
            {
                // Matching on VendorID as well as ID limits edits to this vendor's own users. If
                // nothing matches, no row changes, but the list is still returned.
                User objVendorReg = db.Users.Where(b => b.ID == objVendorUser.ID && b.VendorID == Vendor).SingleOrDefault();
                if (objVendorReg != null)
                {
                    objVendorReg.Name = objVendorUser.Name;
                    objVendorReg.Password = objVendorUser.Password;
                    objVendorReg.Role = Role;
                    objVendorReg.Target = objVendorUser.Target;
                    objVendorReg.Status = Status;
                }
            }
            try
            {
                // The rethrow lets save errors reach the caller unchanged, and the list below is
                // then not built.
                db.SaveChanges();
            }
            catch { throw; }
           // Read back after saving, so the returned list includes the new or edited user.
           List<VendorUsers> lstVendorUsers = db.Users.Where(b => b.VendorID == Vendor).Select(a => new
            {
                a.ID,
                a.Name,
                a.Password,
                a.Role,
                a.Target,
                a.Status
            }).ToList().Select((a, index) =>
            new VendorUsers()
            {
                Slno = index + 1,
                ID = a.ID,
                Name = a.Name,
                Password = a.Password,
                Role = a.Role == ClsConstClassVD.MLS ? "MLS" : a.Role == ClsConstClassVD.QA ? "QA" : "QC",
                Target = a.Target.Value,
                Status = a.Status == 0 ? "ACTIVE" : "DELETED"
            }).ToList();
            return lstVendorUsers;
        }
        /// <summary>
        /// Deletion is soft: setting Status to 1 keeps the row, which then shows as "DELETED". An
        /// unknown ID, or a user of another vendor, changes nothing.
        /// </summary>
        public List<VendorUsers> DeleteVendorUser(int UserID, int Vendor)
        {
            WELDETECEntities db = new WELDETECEntities();
            User objDelete = db.Users.Where(b => b.ID == UserID && b.VendorID == Vendor).SingleOrDefault();
            if (objDelete != null)
            {
                objDelete.Status = 1;
            }
            try
            {
                db.SaveChanges();
            }
            catch { throw; }
          List<VendorUsers> lstVendorUsers = db.Users.Where(b => b.VendorID == Vendor).Select(a => new
            {
                a.ID,
                a.Name,
                a.Password,
                a.Role,
                a.Target,
                a.Status
            }).ToList().Select((a, index) =>
            new VendorUsers()
            {
                Slno = index + 1,
                ID = a.ID,
                Name = a.Name,
                Password = a.Password,
                Role = a.Role == ClsConstClassVD.MLS ? "MLS" : a.Role == ClsConstClassVD.QA ? "QA" : "QC",
                Target = a.Target.Value,
                Status = a.Status == 0 ? "ACTIVE" : "DELETED"
            }).ToList();
            return lstVendorUsers;
        }
    }

}
