/*
 * Lists pending FR files for a date range, assigns tasks to an FR user, and sends tasks back for
 * reassignment. Each task is tracked in two tables, InhouseWorkFlows and FRFileLists, linked by
 * TaskID, and both allotment and rejection update the two together. Rejection marks the current
 * file row rejected and adds a fresh pending copy. That copy is what GetFRMAllotment shows next.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelmeLor
{
    public partial class ClsDB
    {
        /// <summary>
        /// Keeps FR files in the date range with FR_Pending status and joins them through
        /// InhouseWorkFlows to WELDETECPaths on hospital and client number to get the hospital
        /// name. A Hosp of 0 turns off the hospital filter.
        /// </summary>
        public List<FRMAllotment> GetFRMAllotment(DateTime DtFrom, DateTime DtTo,int Hosp)
        {
            WELDETECEntities db;
            List<FRMAllotment> lstdata;
            var val = new
            {
                Hosp,
                DtStart = ClsConstClass.AbsoluteStart(DtFrom),
                DtEnd = ClsConstClass.AbsoluteEnd(DtTo),
            };

            using (db = new WELDETECEntities())
            {
                // The first ToList runs the query, so row numbering and date formatting happen in
                // memory. SLNO counts from 1 in result order, so the third row gets 3. Date,
                // Duration and TaskID are read with .Value, so a null in any of them throws.
                lstdata = db.FRFileLists.Where(a => a.Date >= val.DtStart && a.Date <= val.DtEnd && a.Status == ClsConstClass.FR_Pending)
                .Join(db.InhouseWorkFlows.Where(x => (val.Hosp != 0 ? x.HospitalID == val.Hosp : true)), a => a.TaskID, x => x.TaskID, (FRTable, InhouseWF) => new { FRTable, InhouseWF })
                .Join(db.WELDETECPaths, j => new { j.InhouseWF.HospitalID, j.InhouseWF.ClientNumber }, K => new { K.HospitalID, K.ClientNumber }, (j, K) => new { j.InhouseWF, j.FRTable, K.Hospital })
                .Select(v => new
                {
                    v.FRTable.Date,
                    v.Hospital,
                    v.FRTable.FileName,
                    v.FRTable.Duration,
                    v.FRTable.TaskID
                }).ToList().Select((b, index) => new FRMAllotment
                {
                    SLNO = (index + 1),
                    Date = b.Date.Value.ToString("dd/MM/yyyy"),
                    Hospital = b.Hospital,
                    FileName = b.FileName,
                    Duration = (int)b.Duration.Value,
                    TaskID = b.TaskID.Value
                }).ToList();
                return lstdata;
            }

        }
        
        //Assign to FR
        public bool AllotTaskFR(TaskList[] Tasks,int FR)
        {
            // All task updates are tracked in one context and written by the single SaveChanges at
            // the end. A failing save returns false.
            WELDETECEntities db = new WELDETECEntities();
            foreach (TaskList Task in Tasks)
            {
                var TaskID = Task.TaskID;

                // SingleOrDefault throws if more than one workflow row matches. That happens
                // outside the try, so the exception propagates instead of returning false.
                InhouseWorkFlow rw = db.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
                if (rw != null)
                {
                    rw.FR = FR;
                    rw.FRDate = DateTime.Now;
                }

                // Only the file row that is not already rejected is moved to FR_Processing.
                // Earlier rejected copies are left untouched.
                FRFileList fr = db.FRFileLists.SingleOrDefault(a => a.TaskID == TaskID && a.Status != ClsConstClass.FR_Rejected);
                if (fr != null)
                {
                    fr.Status = ClsConstClass.FR_Processing;
                    fr.UserID = FR;
                }
            }
            try
            {
                db.SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        //Reject in from FR work flow
        public bool RejectTaskFR(TaskList[] Tasks)
        {
            WELDETECEntities db = new WELDETECEntities();
            foreach (TaskList Task in Tasks)
            {
                
                var TaskID = Task.TaskID;

                //in house
                InhouseWorkFlow rw = db.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
                if (rw != null)
                {
                    // Puts the workflow back to ReadyFor_FR and clears the assigned FR to 0.
                    rw.WorkStatus = ClsConstClass.ReadyFor_FR;
                    rw.FR = 0;
                    rw.FRDate = DateTime.Now;
                }

                FRFileList fr = db.FRFileLists.SingleOrDefault(a => a.TaskID == TaskID && a.Status != ClsConstClass.FR_Rejected);
                if (fr != null)
                {
                    // The live row is marked rejected and kept. A pending copy with UserID 0 and
                    // today's allotment date is added so the file can be allotted again.
                    fr.Status = ClsConstClass.FR_Rejected;
                    FRFileList fm = new FRFileList()
                    {
                        TaskID = fr.TaskID,
                        UserID = 0,
                        Date = fr.Date,
                        AllotmentDate = DateTime.Today,
                        Folder = fr.Folder,
                        FileName = fr.FileName,
                        Duration = fr.Duration,
                        Priority = fr.Priority,
                        Status = ClsConstClass.FR_Pending,
                        Active = ClsConstClass.FR_Active
                    };
                    db.FRFileLists.Add(fm);
                }
            }
            try
            {
                db.SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
