/*
 * Builds two report lists from the WELDETECEntities context: per-user task durations, and in-house
 * workflow rows joined to hospital names. Both methods take inclusive date bounds from
 * ClsConstClass.AbsoluteStart and AbsoluteEnd. They run the query with ToList, then format the
 * rows in memory and number them 1, 2, 3… in result order through SLNO.
 */
using SelmeLor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Linq.Expressions;


namespace SelmeLor
{
    public partial class ClsDB
    {
        public List<ClsDurationReport> GetDuration(int user, DateTime Dt)
        {
            DateTime DtStart = ClsConstClass.AbsoluteStart(Dt);
            DateTime DtEnd = ClsConstClass.AbsoluteEnd(Dt);
            var db = new WELDETECEntities();
            // Keeps the user's HomeTrans rows in range whose Active is not 1, and reads only the
            // four columns the report needs.
            var SRpt = db.HomeTrans.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.UserID == user && x.Active != 1).Select(x => new { x.TaskID, x.FileName, x.Duration, x.Status }).ToList();
            // The seconds value prints as hh:mm:ss, so 3725 becomes "01:02:05". Status 0 or null
            // maps to ALLOTTED and any other value to FINISHED. SLNO is assigned after the
            // projection and follows list order.
            List<ClsDurationReport> Rpt = (from a in SRpt
                          select new ClsDurationReport
                          {
                              // A null TaskID is reported as 0.
                              TaskID = a.TaskID == null ? 0 : (int)a.TaskID,
                              FileName = a.FileName,
                              Duration = (decimal)a.Duration,
                              Duration_ = TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).ToString(@"hh\:mm\:ss"),
                              Status = a.Status == 0 || a.Status == null ? "ALLOTTED" :"FINISHED"
                          }).AsEnumerable().Select((a, index) => { a.SLNO = index + 1; return a; }).ToList();
            return Rpt;
        }

        public List<ClsAdminReport> GetRpt(int hospital, DateTime Dt_start, DateTime Dt_End)
        {
            DateTime DtStart = ClsConstClass.AbsoluteStart(Dt_start);
            DateTime DtEnd = ClsConstClass.AbsoluteEnd(Dt_End);
            var db = new WELDETECEntities();
            // A hospital value of 0 means every hospital. The inner join drops any workflow row
            // whose HospitalID has no Hospitals row.
            if (hospital == 0)
            {
                var SRpt = db.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd).Join(db.Hospitals, IH => IH.HospitalID, H => H.HospitalID, (IH, H) => new { IH, H }).Select(x => new { x.IH.Date, x.IH.FileName, x.IH.Duration, x.H.HospitalName, x.IH.WorkStatus }).ToList();
                var Report = (from a in SRpt
                              select new ClsAdminReport
                              {
                                  // Date.Value is reached only for rows that passed the range
                                  // filter, and that comparison leaves out null dates. Status maps
                                  // ClsConstClass.Finished to FINISHED, Status_Cancelled to
                                  // CANCELLED, and any other value to PROCESSING.
                                  Date = a.Date.Value.ToString("dd/MM/yyyy"),
                                  FileName = a.FileName,
                                  Duration = TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).ToString(@"hh\:mm\:ss"),
                                  Hospital = a.HospitalName,
                                  Status = a.WorkStatus == ClsConstClass.Finished ? "FINISHED" : a.WorkStatus == ClsConstClass.Status_Cancelled ? "CANCELLED" : "PROCESSING"
                              }).AsEnumerable().Select((a, index) => { a.SLNO = index + 1; return a; }).ToList();
                return Report;
            }
            else
            {
                // Uses the same query and projection as the all-hospitals branch, with an added
                // HospitalID filter, so both branches give rows of the same shape.
                var SRpt = db.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.HospitalID == hospital).Join(db.Hospitals, IH => IH.HospitalID, H => H.HospitalID, (IH, H) => new { IH, H }).Select(x => new { x.IH.Date, x.IH.FileName, x.IH.Duration, x.H.HospitalName, x.IH.WorkStatus }).ToList();
                var Report = (from a in SRpt
                              select new ClsAdminReport
                              {
                                  Date = a.Date.Value.ToString("dd/MM/yyyy"),
                                  FileName = a.FileName,
                                  Duration = TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).ToString(@"hh\:mm\:ss"),
                                  Hospital = a.HospitalName,
                                  Status = a.WorkStatus == ClsConstClass.Finished ? "FINISHED" : a.WorkStatus == ClsConstClass.Status_Cancelled ? "CANCELLED" : "PROCESSING"
                              }).AsEnumerable().Select((a, index) => { a.SLNO = index + 1; return a; }).ToList();
                return Report;
            }
        }
    }
}
