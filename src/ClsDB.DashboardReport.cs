/*
 * Builds two report lists from InhouseWorkFlows records through the WELDETECEntities context. Each
 * method filters by date range in the database query, then loads the rows and, in memory, formats
 * the date as dd/MM/yyyy and turns the WorkStatus code into a short stage label before shaping the
 * report objects. The department report also joins path records for hospital and department names,
 * and applies its hospital and department filters after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.Security;
using System.Data.SqlTypes;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Data.Entity.Infrastructure;



namespace SelmeLor
{
    public partial class ClsDB
    {
        /// <summary>
        /// Both bounds are inclusive and used as passed, so callers widen them to whole days first,
        /// as frm_ManagerReport does with AbsoluteStart and AbsoluteEnd around DateTime.Today.
        /// </summary>
        public List<FRManagerReport> GetFRMDashboardReport(DateTime DtFrom, DateTime DtTo)
        {
            using (WELDETECEntities entities = new WELDETECEntities())
            {
                // The first Select and the Where run as SQL; after AsEnumerable the rest runs in
                // memory, so the string formatting and status mapping never reach the database. A
                // null Date fails the range test, so a.Date.Value never meets null here. In this
                // report Finished shows as "Ready" and any unlisted status as "Completed". TaskID
                // and Duration are read with .Value, so a row with either null throws
                // InvalidOperationException, while a null QCLC becomes LC 0.
                var query = entities.InhouseWorkFlows.Select(
                x => new
                {
                    x.TaskID,
                    x.Date,
                    x.FileName,
                    x.Duration,
                    x.DictatorInitials,
                    x.PatientName,
                    x.MRN,
                    x.DOB,
                    x.QCLC,
                    x.WorkStatus
                }).Where(x => x.Date >= DtFrom && x.Date <= DtTo).AsEnumerable()
                .Select(a => new
                {
                    a.TaskID,
                    Date = a.Date.Value.ToString("dd/MM/yyyy"),
                    a.FileName,
                    a.Duration,
                    a.DictatorInitials,
                    a.PatientName,
                    a.MRN,
                    a.QCLC,
                    Worksatus =  a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS" :
                                        a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA" :
                                        a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC" :
                                        a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2" :
                                        a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR" :
                                        a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected" :
                                        a.WorkStatus == ClsConstClass.Finished ? "Ready" : "Completed"
                }).ToList()
                .Select(p => new
                {
                    TaskID_ = p.TaskID,
                    Date_ = p.Date,
                    FileName_= p.FileName,
                    Duration_= p.Duration,
                    DictatorInitials_= p.DictatorInitials,
                    PatientName_= p.PatientName,
                    MRN_= p.MRN,
                    LC= p.QCLC,
                    Worksatus_ = p.Worksatus
                }).ToList()
                .Select(x => new FRManagerReport()
                {
                    TaskID = x.TaskID_.Value,
                    Date =x.Date_,
                    FileName= x.FileName_,
                    Duration= x.Duration_.Value,
                    Dictator= x.DictatorInitials_,
                    PatientName= x.PatientName_,
                    MRN= x.MRN_,
                    LC= (long)x.LC.GetValueOrDefault(),
                    WorkStatus= x.Worksatus_
                })
                .ToList();
                // The list is fully built by ToList before the using block disposes the context,
                // so callers can enumerate it afterwards.
                return query;
            }
        }

        /// <summary>
        /// Hosp 0 and Dept "All" each turn off their filter; any other value must match the joined
        /// row exactly.
        /// </summary>
        public List<FRDepartmentReport> GetFRDepartmentRpt(DateTime DtFrom, DateTime DtTo, Int32 Hosp,string Dept)
        {
            List<FRDepartmentReport> ReportList = new List<FRDepartmentReport>();
            WELDETECEntities con = new WELDETECEntities();
            DateTime starting = ClsConstClass.AbsoluteStart(DtFrom);
            DateTime ending = ClsConstClass.AbsoluteEnd(DtTo);

            // The join matches on both HospitalID and ClientNumber, so a workflow row appears once
            // for each path record sharing that pair and not at all if none does; both anonymous
            // keys need the same member names to compare.
            var query = from x in con.InhouseWorkFlows
                        join K in con.WELDETECPaths
                        on new
                        { HospID = x.HospitalID, Client = x.ClientNumber }
                        equals                        
                        new { HospID = K.HospitalID, Client = K.ClientNumber }
                        where x.Date >= starting && x.Date <= ending                         
                        select new
                        {
                            x.TaskID,x.HospitalID,K.Hospital,x.Date,x.FileName,
                            x.Duration,K.Department,x.DictatorInitials,x.PatientName,
                            x.MRN,x.DOB,x.QCLC,x.WorkStatus,x.ClientNumber
                        };

            // Here Finished maps to "Completed" and any unlisted status to "--", unlike the
            // manager report; a null DOB becomes an empty string.
            var query1 = query.ToList().Select(a=> new
            {
                a.TaskID,
                a.HospitalID,
                a.Hospital,                
                Date = a.Date.Value.ToString("dd/MM/yyyy"),
                a.FileName,
                Duration = a.Duration.ToString(),
                a.Department,
                a.DictatorInitials,
                a.PatientName,
                a.MRN,                
                DOB = a.DOB != null ? a.DOB : "",
                LC = a.QCLC,
                WorkStatus = a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS" :
                                        a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA" :
                                        a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC" :
                                        a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2" :
                                        a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR" :
                                        a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected" :
                                        a.WorkStatus == ClsConstClass.Finished ? "Completed" : "--"
            }).ToList();

            // The hospital and department filters run in memory after every hospital's rows in the
            // range are loaded. SLNO comes from the index after filtering, so if Hosp 2 leaves
            // three rows they are numbered 1 to 3, whatever their place in the full result.
            ReportList = query1.Where(a =>
                (a.HospitalID == Hosp || Hosp == 0) &&
               (a.Department == Dept || Dept == "All")
            ).Select((a, index) => new FRDepartmentReport
            {
                SLNO = index + 1,
                TaskID = a.TaskID.Value,
                Hospital = a.Hospital,
                Date = a.Date,
                FileName = a.FileName,
                Duration = a.Duration,
                Department = a.Department,
                Dictator = a.DictatorInitials,
                PatientName = a.PatientName,
                MRN = a.MRN,
                DOB = a.DOB,
                LC = (long)a.LC,
                WorkStatus = a.WorkStatus
            }).ToList();

            return ReportList;
        }
    }
}
