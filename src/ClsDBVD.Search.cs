/*
 * Lists a vendor's outsourced files in a date range whose name contains a search string, with
 * assigned user names and a status label, and lists that vendor's users with status 0 who can be
 * allotted work by role. Each method opens its own entity context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelmeLor
{
    public partial class ClsDBVD
    {
        public List<VendorFilesStatus> GetVendorFileSearch(int VendorID, DateTime DtFrom, DateTime DtTo, string SearchStr)
        {
            var DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            var DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            WELDETECEntities db = new WELDETECEntities();
            // Only users of the same vendor are looked up, so a role assigned to another vendor's
            // user shows a null name.
            var qUser = db.Users.Where(x => x.VendorID == VendorID);
            // The first projection runs in the database; ToList is needed before the indexed
            // Select and the date formatting, which run in memory.
            var lstFiles = db.OutSourceds.Where(a => a.Date >= DtStart && a.Date <= DtEnd && a.VendorID == VendorID && a.FileName.Contains(SearchStr)).Select(v => new
            {
                TaskID = v.TaskID,
                Date = v.Date,
                FileName = v.FileName,
                MLSName = qUser.Where(x => x.ID == v.MLS).Select(x => x.Name).FirstOrDefault(),
                QAName = qUser.Where(x => x.ID == v.QA).Select(x => x.Name).FirstOrDefault(),
                QCName = qUser.Where(x => x.ID == v.QC).Select(x => x.Name).FirstOrDefault(),
                Status = v.WorkStatus == 0 ? "YET TO START" : v.WorkStatus == ClsConstClassVD.ReadyFor_MLS ? "MLS" : v.WorkStatus == ClsConstClassVD.QA ? "QA" : v.WorkStatus == ClsConstClassVD.QC ? "QC" : "FINISHED"
            }).ToList().Select((b, index) => new VendorFilesStatus
            {
                Slno = index + 1,
                TaskID = (int)b.TaskID.Value,
                Date = b.Date.Value.ToString("dd/MM/yyyy"),
                MLS = b.MLSName,
                FileName = b.FileName,
                QA = b.QAName,
                QC = b.QCName,
                Status = b.Status
            }).ToList();
            return lstFiles;
        }
        public List<VendorUsersAllotment> GetAllotmentUsers(int VendorID, int Type)
        {
            WELDETECEntities db = new WELDETECEntities();
            // A QC or QA type returns only users with exactly that role; any other type returns
            // MLS and QA users together.
            if (Type == ClsConstClassVD.QC || Type == ClsConstClassVD.QA)
            {
               var qUsers = db.Users.Where(x => x.VendorID == VendorID && x.Role == Type && x.Status == 0).Select(v => new VendorUsersAllotment
               {
                   UserID = v.ID,
                   User = v.Name
               }).ToList();
                return qUsers;
            }
            else
            {
                var qUsers = db.Users.Where(x => x.VendorID == VendorID && x.Status == 0 && (x.Role == ClsConstClassVD.MLS || x.Role == ClsConstClassVD.QA)).Select(v => new VendorUsersAllotment
                {
                    UserID = v.ID,
                    User = v.Name
                }).ToList();
                return qUsers;
            }
        }
    }
}
