/*
 * Reporting and admin queries for the FR manager screens, each run on a new WELDETECEntities
 * context, so no state is shared between calls. Status and invoice reports filter rows by an
 * inclusive date range and number them in the order they are read. The password change and task
 * allotment methods write back to the database and report success as a bool. Allotment copies each
 * matched InhouseWorkFlows row into a new FRFileLists row and marks the source row as allotted,
 * and the status report later reads those FRFileLists rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Linq.Expressions;
using System.Data.SqlClient;

namespace SelmeLor
{
    public partial class ClsDB
    {
        public List<FRMFRStatusRpt> GetFRMFRStatusReport(DateTime DtFrom, DateTime DtTo, Int32 User)
        {
            // Both dates go through ClsConstClass before filtering, and the query compares with >=
            // and <=, so both ends of the range are included.
            DateTime DtStart = ClsConstClass.AbsoluteStart(DtFrom), DtEnd = ClsConstClass.AbsoluteEnd(DtTo);

            var db = new WELDETECEntities();
            // User 0 selects every user; the ternary is translated into the SQL filter. The inner
            // join drops file rows whose UserID has no Users row. Any status outside the four
            // known constants is shown as "ERROR". ToList runs the query first because LINQ to
            // Entities cannot translate the indexed Select below.
            var R = db.FRFileLists.Where(x => x.Date >= DtStart && x.Date <= DtEnd && (User == 0 ? true : x.UserID == User))
                      .Join(db.Users, x => x.UserID, K => K.ID, (x, K) => new
                      {
                          TaskID = x.TaskID,
                          Name = K.Name,
                          Date = x.Date,
                          FileName = x.FileName,
                          Duration = x.Duration,
                          Status = (x.Status == ClsConstClass.FR_Pending ? "PENDING" : x.Status == ClsConstClass.FR_Processing ? "PROCESSING" :
                                   x.Status == ClsConstClass.FR_Finished ? "FINISHED" : x.Status == ClsConstClass.FR_Rejected ? "REJECTED" : "ERROR")
                      }).ToList();


            // SLNO is the 1-based position in the list, and there is no OrderBy, so numbering
            // follows database order. .Value on Date, Duration or TaskID throws
            // InvalidOperationException when the column is null, and the Int32 cast drops any
            // fraction of Duration.
            var Rpt = R.Select((a, index) => new FRMFRStatusRpt
            {
                SLNO = index + 1,
                Date = a.Date.Value.ToString("dd/MM/yyyy"),
                FileName = a.FileName,
                Duration = (Int32)a.Duration.Value,
                TaskID = a.TaskID.Value,
                User = a.Name,
                Status = a.Status
            }).ToList();
            return Rpt;
        }

        /// <summary>
        /// HospitalID 0 means all hospitals; otherwise both branches build the same report.
        /// </summary>
        public List<FRMInvoice> GetFRMInvoice(DateTime DtFrom, DateTime DtTo, int HospitalID)
        {
            DateTime DtStart = ClsConstClass.AbsoluteStart(DtFrom), DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            var db = new WELDETECEntities();

            if (HospitalID != 0)
            {
                // Like the status report, the rows are materialized before numbering because the
                // indexed Select is not translatable to SQL.
                var ReportList = db.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.HospitalID == HospitalID)
                             .Select(b => new
                             {
                                 Date = b.Date,
                                 FileName = b.FileName,
                                 Duration = b.Duration,
                                 QCLC = b.QCLC
                             }).ToList();
                var Rpt = ReportList.Select((a, index) => new FRMInvoice
                    {
                        SLNO = index + 1,
                        Date = a.Date.Value.ToString("dd/MM/yyyy"),
                        FileName = a.FileName,
                        Duration_int = a.Duration.Value,
                        Duration = String.Format("{0:D1}h:{1:D2}m:{2:D2}s", TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).Hours,
                                                TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).Minutes, TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).Seconds),
                        LC = a.QCLC.GetValueOrDefault(),
                    }).ToList();
                return Rpt;
            }
            else
            {
                var ReportList = db.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd)
                            .Select(b => new
                            {
                                Date = b.Date,
                                FileName = b.FileName,
                                Duration = b.Duration,
                                QCLC = b.QCLC,
                            }).ToList();
                var Rpt = ReportList.Select((a, index) => new FRMInvoice
                    {
                        SLNO = index + 1,
                        Date = a.Date.Value.ToString("dd/MM/yyyy"),
                        FileName = a.FileName,
                        Duration_int = a.Duration.Value,
                        Duration = String.Format("{0:D1}h:{1:D2}m:{2:D2}s", TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).Hours,
                                                TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).Minutes, TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).Seconds),
                        LC = a.QCLC.GetValueOrDefault(),
                    }).ToList();
                return Rpt;
            }
        }

        /// <summary>
        /// Returns true only when the user exists and the stored password equals OldPassword
        /// exactly. In every other case nothing is saved and the method returns false.
        /// </summary>
        public bool UpdateFRManagerPassword(Int32 UsrID, string Password, string OldPassword)
        {
            var db = new WELDETECEntities();
            var User = db.Users.SingleOrDefault(b => b.ID == UsrID);
            if (User != null)
            {
                if (User.Password == OldPassword)
                {
                    User.Password = Password;
                    db.SaveChanges();
                    return true;
                }
                else
                    return false;
            }
            else
                return false;

        }

        public bool Update_Alloted(TaskList[] Tasks, Int32 user)
        {
            var db = new WELDETECEntities();
            try
            {
                // Task IDs with no InhouseWorkFlows row are skipped silently, so the method still
                // returns true when nothing matched.
                foreach (var Task in Tasks)
                {
                    // SingleOrDefault throws if two workflow rows share a TaskID; the catch below
                    // turns that into a false result.
                    var b = db.InhouseWorkFlows.SingleOrDefault(x => x.TaskID == Task.TaskID);
                    if (b != null)
                    {
                        // The new FRFileList row starts in processing status with today's date at
                        // midnight as its allotment date. Date, folder, file name, duration and
                        // priority are copied from the workflow row.
                        var f = new FRFileList
                        {
                            TaskID = b.TaskID,
                            UserID = user,
                            Date = b.Date,
                            AllotmentDate = DateTime.Today,
                            Folder = b.Folder,
                            FileName = b.FileName,
                            Duration = b.Duration,
                            Priority = b.Priority,
                            Status = ClsConstClass.FR_Processing,
                            Active = ClsConstClass.FR_Active
                        };
                        db.FRFileLists.Add(f);
                        // The workflow row records which FR user got the task and when, and is
                        // flagged as allotted.
                        b.FR = user;
                        b.FRDate = DateTime.Today;
                        b.Allotted = ClsConstClass.Alloted;
                    }
                }
                // A single SaveChanges at the end means no added or changed row is saved if any
                // lookup throws earlier in the loop.
                db.SaveChanges();
                return true;
            }
            catch (Exception EX)
            {
                // The log line carries the local time, the user ID and the exception message; the
                // exception itself is not rethrown.
                Enter_Log("Err", DateTime.Now.ToString() + " : FR allotment failed for user :" + user.ToString() + " [MESSAGE:] " + EX.Message);
                return false;
            }
        }

        public List<HospitalList> GetHospitals()
        {
            var db = new WELDETECEntities();
            var List = db.Hospitals.Select(x => new HospitalList
            {
                ID = (Int32)x.HospitalID,
                Hospital = x.HospitalName
            }).ToList();
            return List;
        }

        public List<WELDETECPathList> GetHospitalPaths()
        {
            var db = new WELDETECEntities();
            // Each path row is copied into a list entry, with ID, HospitalID and Status cast to
            // Int32.
            var List = db.WELDETECPaths.Select(x => new WELDETECPathList
            {
                ID = (Int32)x.ID,
                HospitalID = (Int32)x.HospitalID,
                Hospital = x.Hospital,
                ClientNumber = x.ClientNumber,
                Department = x.Department,
                FolderName = x.FolderName,
                Password = x.Password,
                Status = (Int32)x.Status,
            }).ToList();
            return List;
        }
    }
}
