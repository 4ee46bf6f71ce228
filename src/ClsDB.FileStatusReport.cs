/*
 * Builds file-status reports from work-flow records in a date range, and changes task and
 * work-flow status in bulk. The two report methods widen the dates with
 * ClsConstClass.AbsoluteStart and AbsoluteEnd, query InhouseWorkFlows through a new
 * WELDETECEntities context, and map each row to FRManagerReport, turning the numeric WorkStatus
 * into a short label. The two update methods look up each listed task ID, change status on the
 * tracked entities, and commit everything with one SaveChanges call whose outcome is returned as a
 * bool.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace SelmeLor
{
    public partial class ClsDB
    {
        /// <summary>
        /// A Status or Hosp of 0 switches that filter off. The join with WELDETECPaths on hospital
        /// and client number supplies the hospital name, so work-flow rows without a matching path
        /// row are left out.
        /// </summary>
        public List<FRManagerReport> GetFRMFileStatusReport(DateTime DtFrom,DateTime DtTo,int Hosp,int Status)
        {
            DateTime DtStart,DtEnd;
            List<FRManagerReport> ReportList;

            DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            DtEnd = ClsConstClass.AbsoluteEnd(DtTo);

            WELDETECEntities db = new WELDETECEntities();


            // The where clause runs in the database, and AsEnumerable moves the rest into memory,
            // where the indexed Select overload below can number the rows.
            var query = (from x in db.InhouseWorkFlows
                         join K in db.WELDETECPaths on
                         new { A = x.HospitalID, B = x.ClientNumber } equals
                            new { A = K.HospitalID, B = K.ClientNumber }

                         where (x.Date >= DtStart && x.Date <= DtEnd)
                        && (Status != 0 ? x.WorkStatus == Status : true)
                        && (Hosp != 0 ? x.HospitalID == Hosp : true)
                         select new { x.TaskID, x.Date, K.Hospital, x.FileName, x.Duration,
                             x.DictatorInitials, x.PatientName, x.MRN,x.DOB, x.QCLC, x.WorkStatus }).AsEnumerable();

            // SLNO counts from 1 in result order, so the third row gets 3. TaskID, Date and
            // Duration are read with Value, so a null in any of them throws, while a null QCLC
            // becomes 0. A WorkStatus matching none of the listed constants shows as "--".
            ReportList = query.Select((a, index) => new FRManagerReport()
                          {
                              SLNO = index + 1,
                              TaskID = a.TaskID.Value,
                              Date = a.Date.Value.ToString("dd/MM/yyyy"),
                              Hospital = a.Hospital,
                              FileName = a.FileName,
                              Duration = a.Duration.Value,
                              Dictator = a.DictatorInitials,
                              PatientName = a.PatientName,
                              MRN = a.MRN,
                              LC = (long)a.QCLC.GetValueOrDefault(),
                              DOB = (a.DOB != null) ? a.DOB : "",
                              WorkStatus =((a.WorkStatus==ClsConstClass.ReadyFor_MLS)?"MLS" :
                              (a.WorkStatus == ClsConstClass.ReadyFor_QA)?"QA":
                              (a.WorkStatus == ClsConstClass.ReadyFor_QC)? "QC":
                              (a.WorkStatus == ClsConstClass.ReadyFor_QC2)? "QC2":
                              (a.WorkStatus == ClsConstClass.ReadyFor_FR)? "FR":
                              (a.WorkStatus == ClsConstClass.RejectedBy_FR)? "FR Rejected":
                              (a.WorkStatus == ClsConstClass.Finished)?"Completed":
                              "--"),
                          }).ToList();

            return ReportList;
        }
        /// <summary>
        /// Only the date range is applied in the database; ToList loads every row in range and the
        /// remaining filters run in memory. MRN and keyword use Contains, so an empty string
        /// matches every row, and a null MRN counts as empty. A Dictator of "0" turns off the
        /// dictator filter. The duration bounds are exclusive: with IntDurOne 10 and IntDurTwo 60,
        /// durations of exactly 10 or 60 are dropped.
        /// </summary>
        public List<FRManagerReport> GetFRMSearch(FRManagerSearch ObjSearch)
        {
            DateTime DtStart, DtEnd;
            List<FRManagerReport> ReportList;

            DtStart = ClsConstClass.AbsoluteStart(ObjSearch.DateFrom);
            DtEnd = ClsConstClass.AbsoluteEnd(ObjSearch.DateTo);

            WELDETECEntities db = new WELDETECEntities();


            var query = (from x in db.InhouseWorkFlows
                         where (x.Date>=DtStart && x.Date<=DtEnd)
                         select new { x.TaskID, x.Date, x.FileName, x.Duration,
                             x.DictatorInitials,x.PatientName,x.MRN,x.DOB,x.QCLC,x.WorkStatus }).ToList().Where
                         (a=>((a.MRN ?? "").Contains(ObjSearch.MRN))
                         && a.FileName.Contains(ObjSearch.SearchKeyWord) &&
                         ((ObjSearch.Dictator == "0") ? true :
                         ((a.DictatorInitials ?? "").Contains(ObjSearch.Dictator))) &&
                         CommonFunctions.IsDateBetween(CommonFunctions.ConvertStringToDateTime(ObjSearch.DateBOne),CommonFunctions.ConvertStringToDateTime(ObjSearch.DateBTwo),a.DOB) &&
                         ((a.Duration > ObjSearch.IntDurOne) && (a.Duration < ObjSearch.IntDurTwo))).ToList();


            // Unlike the status report, this mapping fills in neither SLNO nor Hospital.
            ReportList = (from a in query
                          select new FRManagerReport()
                          {
                              TaskID = a.TaskID.Value,
                              Date = a.Date.Value.ToString("dd/MM/yyyy"),
                              FileName = a.FileName,
                              Duration = a.Duration.Value,
                              Dictator = a.DictatorInitials,
                              PatientName =a.PatientName,
                              MRN = a.MRN,
                              DOB= (a.DOB != null) ? a.DOB : "",
                              LC = (long)a.QCLC.GetValueOrDefault(),
                              WorkStatus = ((a.WorkStatus == ClsConstClass.ReadyFor_MLS) ? "MLS" :
                              (a.WorkStatus == ClsConstClass.ReadyFor_QA) ? "QA" :
                              (a.WorkStatus == ClsConstClass.ReadyFor_QC) ? "QC" :
                              (a.WorkStatus == ClsConstClass.ReadyFor_QC2) ? "QC2" :
                              (a.WorkStatus == ClsConstClass.ReadyFor_FR) ? "FR" :
                              (a.WorkStatus == ClsConstClass.RejectedBy_FR) ? "FR Rejected" :
                              (a.WorkStatus == ClsConstClass.Finished) ? "Completed" :
                              "--"),
                          }).ToList();

            return ReportList;
        }

        /// <summary>
        /// Each listed task found in Tasks is set to Status_Ready, and IDs with no row are skipped.
        /// The lookups sit outside the try block, so only a failure in SaveChanges is turned into
        /// false.
        /// </summary>
        public bool ReUploadTasks(List<TaskList> TskList)
        {
            WELDETECEntities db = new WELDETECEntities();
            Task TaskObj;
            foreach(TaskList TL in TskList)
            {
                long ID = TL.TaskID;
                TaskObj = db.Tasks.SingleOrDefault(b => b.TaskID == ID);
                 
                if (TaskObj != null)
                {
                    TaskObj.status = ClsConstClass.Status_Ready;
                }
            }
            // All edits from the loop go to the database in a single SaveChanges, so a failure
            // keeps none of this batch.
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

        /// <summary>
        /// For each ID, the work-flow row is marked RejectedBy_FR and its open FR file list entry
        /// is marked FR_Rejected. Either lookup may find nothing, and the other update still
        /// applies.
        /// </summary>
        public bool RejectTasks(List<TaskList> TskList)
        {
            WELDETECEntities db = new WELDETECEntities();
            InhouseWorkFlow WorkFlowObj;
            FRFileList FRObj;
            foreach (TaskList TL in TskList)
            {
                long ID = TL.TaskID;
                WorkFlowObj = db.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == ID);

                if (WorkFlowObj != null)
                {
                    WorkFlowObj.WorkStatus = ClsConstClass.RejectedBy_FR;
                    
                }
                // Entries already rejected are excluded, so a task with earlier rejected entries
                // still matches its current one. Two open entries for the same task make
                // SingleOrDefault throw.
                FRObj = db.FRFileLists.SingleOrDefault(a => a.TaskID == ID && a.Status!=ClsConstClass.FR_Rejected);
                if (FRObj != null)
                {
                    
                    FRObj.Status = ClsConstClass.FR_Rejected;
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
