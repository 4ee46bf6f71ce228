/*
 * Builds a per-vendor file-status report from outsourced task rows dated within a range,
 * optionally narrowed to one work status. User names are looked up and status codes are turned
 * into display labels inside the database query. The rows are then loaded and numbered in memory.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Data.Entity.Validation;
namespace SelmeLor
{
    #region "VD Backoffice"
    public partial class ClsDBVD
    {
        /// <summary>
        /// A FileStatus of 0 turns off the work-status filter, and every status matches.
        /// </summary>
        public List<VendorFilesStatus> GetVendorFileStatus(int VendorID, int FileStatus, DateTime DtFrom, DateTime DtTo)
        {
            WELDETECEntities db;
            // Both bounds are compared inclusively, with >= and <=, in the query below.
            var DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            var DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            List<VendorFilesStatus> lstVendorFilesStatus;
            db = new WELDETECEntities();
            // Deferred query composed into the projection as subqueries, so MLS, QA and QC names
            // resolve only to users of this vendor; an id outside it yields null.
            var qUser = db.Users.Where(x => x.VendorID == VendorID);
            // The first ToList runs the SQL; the indexed Select then runs in memory, numbering
            // rows from 1 in whatever order the database returns. Null dates fail the range
            // filter, so Date.Value succeeds.
            lstVendorFilesStatus = (from a in db.OutSourceds
                      where a.Date >= DtStart && a.Date <= DtEnd && a.VendorID == VendorID
                      && (FileStatus != 0 ? a.WorkStatus == FileStatus : true)
                             select new
                             {
                                 // Work-status codes other than the three ReadyFor values, and
                                 // Status codes other than OutTrans_Allotted, both fall through to
                                 // finished labels.
                                 a.TaskID,
                                 a.Date,
                                 a.FileName,
                                 MLSName = qUser.Where(x => x.ID == a.MLS).Select(x => x.Name).FirstOrDefault(),
                                 QAName = qUser.Where(x => x.ID == a.QA).Select(x => x.Name).FirstOrDefault(),
                                 QCName = qUser.Where(x => x.ID == a.QC).Select(x => x.Name).FirstOrDefault(),
                                 Alloted = (a.Allotted == ClsConstClassVD.Alloted ? "ALLOTTED" : "NOT ALLOTTED"),
                                 workStatus = (a.WorkStatus == ClsConstClassVD.ReadyFor_MLS ? "MLS"
                                 : a.WorkStatus == ClsConstClassVD.ReadyFor_QA ? "QA"
                                 : a.WorkStatus == ClsConstClassVD.ReadyFor_QC ? "QC" : " FINISHED "),
                                 Status = (a.Status == ClsConstClassVD.OutTrans_Allotted) ? "ACTIVE" : "FINISHED"
                             }).ToList().Select((b, index) => new VendorFilesStatus()
                             {
                                 Slno = index + 1,
                                 TaskID = (int)b.TaskID,
                                 Date = b.Date.Value.ToString("dd/MM/yyyy"),
                                 MLS = b.MLSName,
                                 FileName = b.FileName,
                                 QA = b.QAName,
                                 QC = b.QCName,
                                 Allotted = b.Alloted,
                                 WorkStatus = b.workStatus,
                                 Status = b.Status
                             }).ToList();
            // An empty list, never null, when nothing matches.
            return lstVendorFilesStatus;
        }
    }
    #endregion
}
