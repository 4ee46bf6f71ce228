/*
 * Builds per-client counts of queued tasks for each workflow stage, plus two date-ranged task
 * reports for HospitalID 1. Each overview method opens its own TyperDataDBContext and loads the
 * TasksList rows whose InUse, Allotted, Outsourced and HomeTrans columns are all null and whose
 * WorkStatus equals one stage constant. It then groups those rows in memory by ClientNumber into
 * OverviewSumHospital entries, tagged with a stage Type from 1 to 5. The report methods filter by
 * EnteredDate, keep a fixed set of columns, and then number and label the rows in memory as
 * FRDepartmentReport entries. No method shares state with another, so they can be called in any
 * order.
 */
using WELDETEC.DB;
using WELDETEC.DB.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SelmeLor
{
    public partial class ClsDB
    {
        #region Overview
        /// <summary>
        /// Counts tasks at ClsConstClass.MLS per ClientNumber and tags each entry Type 1. For
        /// example, three matching rows with ClientNumber 7 and one with ClientNumber 9 give two
        /// entries, with counts 3 and 1.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewMLS()
        {
            // Each call builds its own context, so every call reads the current table contents and
            // nothing carries over between the overview methods.
            TyperDataDBContext db = new TyperDataDBContext();
            // ToList runs the filtered query once and materializes the rows, so the GroupBy below
            // works on objects in memory.
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.MLS
                ).ToList();
            // The group key is ClientNumber, and it is stored as DepartmentID. Hospital,
            // HospitalID and Department are taken from the group's first row only, so other values
            // under the same ClientNumber are not shown. The .Value on HospitalID throws
            // InvalidOperationException if that first row's HospitalID is null.
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 1,
                    Count = g.Count()
                });

            // The Select is lazy. Each time the caller enumerates the result, the
            // OverviewSumHospital objects are rebuilt from the loaded list, giving fresh instances
            // each time without querying the database again.
            return GroupByPH;
        }

        /// <summary>
        /// Uses the same filter, grouping and Type 1 as GetOverviewMLS, so both return equal
        /// entries for the same table contents.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewMLSOTHER()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            // When no task matches, the list is empty and the caller gets an empty sequence rather
            // than null.
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.MLS
                ).ToList();            
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 1,
                    Count = g.Count()
                });

            return GroupByPH;
        }

        /// <summary>
        /// Counts tasks at ClsConstClass.ReadyFor_QC per ClientNumber and tags them Type 2.
        /// Grouping and first-row field picking work as in GetOverviewMLS.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewQC()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            // Only unassigned rows count here. A ReadyFor_QC task with any of InUse, Allotted,
            // Outsourced or HomeTrans set is left out of the totals.
            var res=db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.ReadyFor_QC
                ).ToList();
           
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 2,
                    Count = g.Count()
                });

            return GroupByPH;
        }
        /// <summary>
        /// Returns the same rows and Type 2 as GetOverviewQC.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewQC_OT()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.ReadyFor_QC
                ).ToList();
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 2,
                    Count = g.Count()
                });

            return GroupByPH;
        }

        /// <summary>
        /// Counts tasks at ClsConstClass.ReadyFor_QA per ClientNumber and tags them Type 3.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewQA()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.ReadyFor_QA
                ).ToList();
            // The Type value lets a caller that merges several overview lists tell the stages
            // apart. Here 3 marks the QA entries.
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 3,
                    Count = g.Count()
                });

            return GroupByPH;
        }
        /// <summary>
        /// Returns the same rows and Type 3 as GetOverviewQA.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewQA_OT()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.ReadyFor_QA
                ).ToList();
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 3,
                    Count = g.Count()
                });

            return GroupByPH;
        }

        /// <summary>
        /// Counts tasks at ClsConstClass.ReadyFor_FR per ClientNumber and tags them Type 4.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewFR()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.ReadyFor_FR
                ).ToList();
            // Count is the number of matching tasks sharing one ClientNumber, so every entry has a
            // count of at least 1.
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 4,
                    Count = g.Count()
                });

            return GroupByPH;
        }
        /// <summary>
        /// Returns the same rows and Type 4 as GetOverviewFR.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewFR_OT()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.ReadyFor_FR
                ).ToList();
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 4,
                    Count = g.Count()
                });

            return GroupByPH;
        }

        /// <summary>
        /// Counts tasks at ClsConstClass.Finished per ClientNumber and tags them Type 5, using the
        /// same four null checks as the queue counts.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewCompleted()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.Finished
                ).ToList();
            // The order of the entries follows the first appearance of each ClientNumber in the
            // loaded list. No sorting is applied.
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 5,
                    Count = g.Count()
                });

            return GroupByPH;
        }
        /// <summary>
        /// Returns the same rows and Type 5 as GetOverviewCompleted.
        /// </summary>
        public IEnumerable<OverviewSumHospital> GetOverviewCompleted_OT()
        {
            TyperDataDBContext db = new TyperDataDBContext();
            var res = db.TasksList
                .Where(t => t.InUse == null
                && t.Allotted == null
                && t.Outsourced == null
                && t.HomeTrans == null
                && t.WorkStatus == ClsConstClass.Finished
                ).ToList();
            var GroupByPH = res.GroupBy(x => x.ClientNumber).Select(g =>
                new OverviewSumHospital
                {
                    Hospital = g.Select(v => v.Hospital).FirstOrDefault(),
                    HospitalID = g.Select(v => v.HospitalID).FirstOrDefault().Value,
                    Department = g.Select(v => v.Department).FirstOrDefault(),
                    DepartmentID = g.Key,
                    Type = 5,
                    Count = g.Count()
                });

            return GroupByPH;
        }
        #endregion

        #region FR Complete Report
        /// <summary>
        /// Lists every HospitalID 1 task whose EnteredDate falls between fromdate and todate, both
        /// ends included, whatever its status. The bounds are compared with their time parts, so a
        /// todate at midnight leaves out tasks entered later that day.
        /// </summary>
        public IEnumerable<FRDepartmentReport> GetFRCompleteReport(DateTime fromdate, DateTime todate)
        {
            TyperDataDBContext db = new TyperDataDBContext();
            // The anonymous projection keeps only the twelve fields the report needs, and ToList
            // runs the query once before the numbering and formatting done in memory.
            var res = db.TasksList
                .Where(t => t.HospitalID == 1 && t.EnteredDate >= fromdate 
                && t.EnteredDate <= todate)
                .Select(t => new
                {
                    t.TaskID,
                    t.WorkStatus,
                    t.Hospital,
                    Date = t.DateCreated,
                    t.FileName,
                    t.Duration,
                    t.Department,
                    t.DictatorInitials,
                    t.PatientName,
                    t.MRN,
                    t.DOB,
                    t.QCLC
                }).ToList();

            // SLNO runs 1, 2, 3 and so on in the order the database returned the rows. No OrderBy is
            // applied, so that order is not fixed. TaskID and Date are unwrapped with .Value, which
            // throws when either is null; a QCLC not yet set (before QC) shows as 0. The shown Date is
            // DateCreated, while the range filter uses EnteredDate. In "dd/MM/yyyy", the "/" is
            // replaced by the current culture's date separator. A null Duration becomes an empty
            // string, and a null DOB is also turned into an empty string. Any status not in the chain
            // is shown as "--". The chain checks ReadyFor_MLS, while the overview uses
            // ClsConstClass.MLS.
            var report = res.Select((a, index) => new FRDepartmentReport
            {
                SLNO = index + 1,
                TaskID = a.TaskID.Value,
                Hospital = a.Hospital,
                Date = a.Date.Value.ToString("dd/MM/yyyy"),
                FileName = a.FileName,
                Duration = a.Duration.ToString(),
                Department = a.Department,
                Dictator = a.DictatorInitials,
                PatientName = a.PatientName,
                MRN = a.MRN,
                DOB = a.DOB != null ? a.DOB : "",
                LC = (long)a.QCLC.GetValueOrDefault(),
                WorkStatus = a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS"
                    : a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA"
                    : a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC"
                    : a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2"
                    : a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR"
                    : a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected"
                    : a.WorkStatus == ClsConstClass.Finished ? "Completed"
                    : "--"
            }).ToList();

            // The report is a fully built List, so the caller can enumerate it repeatedly without
            // rerunning the projection or renumbering the rows.
            return report;
        }
        /// <summary>
        /// Works like GetFRCompleteReport but keeps only tasks at ClsConstClass.Finished, so every
        /// row reaching the label chain below has WorkStatus equal to Finished.
        /// </summary>
        public IEnumerable<FRDepartmentReport> GetFRCompletedReport(DateTime fromdate, DateTime todate)
        {
            // Uses a separate context per call, as the overview methods do.
            TyperDataDBContext db = new TyperDataDBContext();
            // All three conditions are combined in one Where, so only finished tasks in the date
            // range are loaded.
            var res = db.TasksList
                .Where(t => t.HospitalID == 1 && t.EnteredDate >= fromdate && t.EnteredDate <= todate
                && t.WorkStatus == ClsConstClass.Finished
                )
                .Select(t => new
                {
                    t.TaskID,
                    t.WorkStatus,
                    t.Hospital,
                    Date = t.DateCreated,
                    t.FileName,
                    t.Duration,
                    t.Department,
                    t.DictatorInitials,
                    t.PatientName,
                    t.MRN,
                    t.DOB,
                    t.QCLC
                }).ToList();

            // Numbering, date format, Duration and DOB handling match GetFRCompleteReport. Here,
            // though, LC unwraps QCLC with .Value, so a finished task whose QCLC is null throws
            // InvalidOperationException instead of showing 0.
            var report = res.Select((a, index) => new FRDepartmentReport
            {
                SLNO = index + 1,
                TaskID = a.TaskID.Value,
                Hospital = a.Hospital,
                Date = a.Date.Value.ToString("dd/MM/yyyy"),
                FileName = a.FileName,
                Duration = a.Duration.ToString(),
                Department = a.Department,
                Dictator = a.DictatorInitials,
                PatientName = a.PatientName,
                MRN = a.MRN,
                DOB = a.DOB != null ? a.DOB : "",
                LC = (long)a.QCLC.Value,
                WorkStatus = a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS"
                    : a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA"
                    : a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC"
                    : a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2"
                    : a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR"
                    : a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected"
                    : a.WorkStatus == ClsConstClass.Finished ? "Completed"
                    : "--"
            }).ToList();

            // Returns an empty list when no finished task falls in the range.
            return report;
        }
        #endregion
    }
}
