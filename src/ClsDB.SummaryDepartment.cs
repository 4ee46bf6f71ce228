/*
 * Builds a department task report for one hospital over a date window, choosing one of five row
 * sets by Type and returning them as numbered FRDepartmentReport rows. Each branch filters
 * InhouseWorkFlows on the window, HospitalID and ClientNumber. It then inner-joins Tasks by TaskID
 * and WELDETECPaths by hospital and client number, and materializes the rows before mapping them
 * to report objects in memory. The branches differ in their workflow and Task status filters and
 * in how a null QCLC is handled, and Type 2 unites two queries. One context is created per call
 * and nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace SelmeLor
{
    public partial class ClsDB
    {
        //FR -Summary Department
        public List<FRDepartmentReport> GetSummaryDepartment(DateTime DtFrom, DateTime DtTo, int Type, int HospID, string Dept)
        {
            // Every failure, whether in the database, the joins or the casts, reaches the caller.
            try
            {
                // The window is inclusive at both ends: a row matches when its Date is at or after
                // DtStart and at or before DtEnd. Both bounds come from ClsConstClass helpers
                // applied to the caller's dates. Every branch uses the same pair, including both
                // halves of the Type 2 union.
                var DtStart = ClsConstClass.AbsoluteStart(DtFrom);
                // The two joins to WELDETECPaths match on both HospitalID and ClientNumber. If
                // more than one path row shares that pair, the same task appears once per path
                // row.
                var DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
                // One context serves the whole call and is disposed when the using block exits,
                // whether through a return or an exception. Every branch calls ToList inside the
                // block, so all rows are in memory before disposal and nothing is read from a
                // disposed context afterwards.
                using (var dbcontext = new WELDETECEntities())
                {
                    //Inprogress
                    if (Type == 1)
                    {
                        // Type 1 keeps rows with every flag at zero and WorkStatus ReadyFor_MLS.
                        var Result = (from x in dbcontext.InhouseWorkFlows
                                            where
                                                    x.Date >= DtStart && x.Date <= DtEnd &&
                                                    x.HospitalID == HospID && x.ClientNumber == Dept &&
                                                    x.Inuse == 0 && x.Allotted == 0 && x.OutSourced == 0 &&
                                                    x.HomeTrans == 0 && x.WorkStatus == ClsConstClass.ReadyFor_MLS
                                            select x)
                                      .Join(dbcontext.Tasks,
                                      IH => IH.TaskID,
                                      TK => TK.TaskID,
                                      (IH, TK) => new { IH, TK })


                                       .Join(dbcontext.WELDETECPaths,
                                           x => new { x.IH.HospitalID, x.IH.ClientNumber },
                                           K => new { K.HospitalID, K.ClientNumber },
                                           (IHTK, KCHP) => new
                                           {
                                               IHTK.IH.TaskID,
                                               IHTK.IH.HospitalID,
                                               KCHP.Hospital,
                                               IHTK.IH.Date,
                                               IHTK.IH.FileName,
                                               IHTK.IH.Duration,
                                               KCHP.Department,
                                               IHTK.IH.DictatorInitials,
                                               IHTK.IH.PatientName,
                                               IHTK.IH.MRN,
                                               IHTK.IH.DOB,
                                               IHTK.IH.QCLC,
                                               IHTK.IH.WorkStatus,
                                               IHTK.IH.ClientNumber
                                           }).ToList()
                        .Select((a, index) => new FRDepartmentReport
                        {
                            SLNO = ++index,
                            TaskID = (long)a.TaskID,
                            Hospital = a.Hospital,
                            Date = ((DateTime)a.Date).ToString("dd/MM/yyyy"),
                            FileName = a.FileName,
                            Duration = Convert.ToString(a.Duration),
                            Department = a.Department,
                            Dictator = a.DictatorInitials,
                            PatientName = a.PatientName,
                            MRN = a.MRN,
                            DOB = a.DOB != null ? a.DOB : "",
                            LC = (long)a.QCLC.GetValueOrDefault(),
                            WorkStatus = a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR" :
                                         a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected" :
                                         a.WorkStatus == ClsConstClass.Finished ? "Completed" : "--"
                        })



                            .ToList();
                        // Only the part before the first ToList runs as a database query. The
                        // indexed Select after it runs in memory over that list, where the index
                        // overload, ToString and Convert run as ordinary .NET code. SLNO is the
                        // zero-based index plus one, so three rows get 1, 2 and 3 in list order,
                        // since no ordering is applied. The Tasks join adds no columns; it only
                        // drops workflow rows whose TaskID has no Task. DOB becomes an empty
                        // string when null, while FileName, PatientName and MRN keep a null as it
                        // is.
                        return Result;
                    }
                    //FR In Progress
                    else if (Type == 2)
                    {
                        // The first part keeps allotted home-transcription rows still at
                        // ReadyFor_MLS, with the flag values taken from ClsConstClass.Alloted and
                        // ClsConstClassHT.HomeTransFile_True. The second keeps rows at any
                        // WorkStatus except ReadyFor_MLS or ReadyFor_FR. Both parts drop tasks
                        // whose status is Status_Complete. Union runs on two in-memory lists, so
                        // it compares the anonymous objects by value across all fourteen fields.
                        // No row can be in both parts because their WorkStatus sets differ, so
                        // Union only merges identical copies within one part, such as path-join
                        // duplicates whose Hospital and Department also match.
                        var Result = (from x in dbcontext.InhouseWorkFlows
                                      where
                                              x.Date >= DtStart && x.Date <= DtEnd &&
                                              x.HospitalID == HospID && x.ClientNumber == Dept &&
                                              x.Allotted == ClsConstClass.Alloted &&
                                              x.HomeTrans == ClsConstClassHT.HomeTransFile_True && x.WorkStatus == ClsConstClass.ReadyFor_MLS
                                      select x)
                       .Join(dbcontext.Tasks.Where(x => x.status != ClsConstClass.Status_Complete),
                       IH => IH.TaskID,
                       TK => TK.TaskID,
                       (IH, TK) => new { IH, TK })
                       .Join(dbcontext.WELDETECPaths,
                           x => new { x.IH.HospitalID, x.IH.ClientNumber },
                           K => new { K.HospitalID, K.ClientNumber },
                           (IHTK, KCHP) => new
                           {
                               IHTK.IH.TaskID,
                               IHTK.IH.HospitalID,
                               KCHP.Hospital,
                               IHTK.IH.Date,
                               IHTK.IH.FileName,
                               IHTK.IH.Duration,
                               KCHP.Department,
                               IHTK.IH.DictatorInitials,
                               IHTK.IH.PatientName,
                               IHTK.IH.MRN,
                               IHTK.IH.DOB,
                               IHTK.IH.QCLC,
                               IHTK.IH.WorkStatus,
                               IHTK.IH.ClientNumber
                           }).ToList()
                      .Union((from x in dbcontext.InhouseWorkFlows
                             where
                                     x.Date >= DtStart && x.Date <= DtEnd &&
                                     x.HospitalID == HospID && x.ClientNumber == Dept &&
                                     x.WorkStatus != ClsConstClass.ReadyFor_MLS &&
                                     x.WorkStatus != ClsConstClass.ReadyFor_FR
                             select x)
                      .Join(dbcontext.Tasks.Where(x => x.status != ClsConstClass.Status_Complete),
                      IH => IH.TaskID,
                      TK => TK.TaskID,
                      (IH, TK) => new { IH, TK })


                       .Join(dbcontext.WELDETECPaths,
                           x => new { x.IH.HospitalID, x.IH.ClientNumber },
                           K => new { K.HospitalID, K.ClientNumber },
                           (IHTK, KCHP) => new
                           {
                               IHTK.IH.TaskID,
                               IHTK.IH.HospitalID,
                               KCHP.Hospital,
                               IHTK.IH.Date,
                               IHTK.IH.FileName,
                               IHTK.IH.Duration,
                               KCHP.Department,
                               IHTK.IH.DictatorInitials,
                               IHTK.IH.PatientName,
                               IHTK.IH.MRN,
                               IHTK.IH.DOB,
                               IHTK.IH.QCLC,
                               IHTK.IH.WorkStatus,
                               IHTK.IH.ClientNumber
                           }).ToList())
                      .Select((a, index) => new FRDepartmentReport
                      {
                          SLNO = ++index,
                          TaskID = (long)a.TaskID,
                          Hospital = a.Hospital,
                          Date = ((DateTime)a.Date).ToString("dd/MM/yyyy"),
                          FileName = a.FileName,
                          Duration = Convert.ToString(a.Duration),
                          Department = a.Department,
                          Dictator = a.DictatorInitials,
                          PatientName = a.PatientName,
                          MRN = a.MRN,
                          DOB = a.DOB != null ? a.DOB : "",
                          LC = (long)a.QCLC.GetValueOrDefault(),
                          WorkStatus = a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS" :
                                       a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA" :
                                       a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC" :
                                       a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2" :
                                       a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR" :
                                       a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected" :
                                       a.WorkStatus == ClsConstClass.Finished ? "Completed" : "--"
                      })
                        .ToList();
                        // In this branch SLNO is assigned after the Union, so the numbering runs
                        // across both parts together without a gap. Date is formatted as
                        // dd/MM/yyyy for display. A null Date or TaskID throws on the cast.
                        return Result;
                    }
                    //MLS In Progress
                    else if (Type == 3)
                    {
                        // Type 3 keeps every row whose WorkStatus is ReadyFor_FR and applies no
                        // flag or Task status filter, so the WorkStatus column always reads FR.
                        // Unlike Types 1 and 2, LC is a direct cast of QCLC, so a row with a null
                        // QCLC throws InvalidOperationException instead of reporting 0. Types 4
                        // and 5 behave the same way.
                        var Result = (from x in dbcontext.InhouseWorkFlows
                                      where
                                              x.Date >= DtStart && x.Date <= DtEnd &&
                                              x.HospitalID == HospID && x.ClientNumber == Dept &&
                                              x.WorkStatus == ClsConstClass.ReadyFor_FR
                                      select x)
                       .Join(dbcontext.Tasks,
                       IH => IH.TaskID,
                       TK => TK.TaskID,
                       (IH, TK) => new { IH, TK })


                       .Join(dbcontext.WELDETECPaths,
                           x => new { x.IH.HospitalID, x.IH.ClientNumber },
                           K => new { K.HospitalID, K.ClientNumber },
                           (IHTK, KCHP) => new
                           {
                               IHTK.IH.TaskID,
                               IHTK.IH.HospitalID,
                               KCHP.Hospital,
                               IHTK.IH.Date,
                               IHTK.IH.FileName,
                               IHTK.IH.Duration,
                               KCHP.Department,
                               IHTK.IH.DictatorInitials,
                               IHTK.IH.PatientName,
                               IHTK.IH.MRN,
                               IHTK.IH.DOB,
                               IHTK.IH.QCLC,
                               IHTK.IH.WorkStatus,
                               IHTK.IH.ClientNumber
                           }).ToList()
                        .Select((a, index) => new FRDepartmentReport
                        {
                            SLNO = ++index,
                            TaskID = (long)a.TaskID,
                            Hospital = a.Hospital,
                            Date = ((DateTime)a.Date).ToString("dd/MM/yyyy"),
                            FileName = a.FileName,
                            Duration = Convert.ToString(a.Duration),
                            Department = a.Department,
                            Dictator = a.DictatorInitials,
                            PatientName = a.PatientName,
                            MRN = a.MRN,
                            DOB = a.DOB != null ? a.DOB : "",
                            LC = (long)a.QCLC,
                            WorkStatus = a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR" :
                                         a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected" :
                                         a.WorkStatus == ClsConstClass.Finished ? "Completed" : "--"
                        })
                        .ToList();
                        // This branch has no Union or Distinct, so every copy produced by the path
                        // join stays in the result and gets its own SLNO.
                        return Result;
                    }
                    //QA In Progress
                    else if (Type == 4)
                    {
                        // Type 4 sets no condition on the workflow flags or WorkStatus, and
                        // selects only on a Task status equal to Status_Ready. As a result the
                        // WorkStatus column can show any of the seven mapped labels, or "--" for a
                        // value that matches none of those constants.
                        var Result = (from x in dbcontext.InhouseWorkFlows
                                      where
                                              x.Date >= DtStart && x.Date <= DtEnd &&
                                              x.HospitalID == HospID && x.ClientNumber == Dept
                                      select x)
                       .Join(dbcontext.Tasks.Where(x => x.status == ClsConstClass.Status_Ready),
                       IH => IH.TaskID,
                       TK => TK.TaskID,
                       (IH, TK) => new { IH, TK })


                       .Join(dbcontext.WELDETECPaths,
                           x => new { x.IH.HospitalID, x.IH.ClientNumber },
                           K => new { K.HospitalID, K.ClientNumber },
                           (IHTK, KCHP) => new
                           {
                               IHTK.IH.TaskID,
                               IHTK.IH.HospitalID,
                               KCHP.Hospital,
                               IHTK.IH.Date,
                               IHTK.IH.FileName,
                               IHTK.IH.Duration,
                               KCHP.Department,
                               IHTK.IH.DictatorInitials,
                               IHTK.IH.PatientName,
                               IHTK.IH.MRN,
                               IHTK.IH.DOB,
                               IHTK.IH.QCLC,
                               IHTK.IH.WorkStatus,
                               IHTK.IH.ClientNumber
                           }).ToList()
                        .Select((a, index) => new FRDepartmentReport
                        {
                            SLNO = ++index,
                            TaskID = (long)a.TaskID,
                            Hospital = a.Hospital,
                            Date = ((DateTime)a.Date).ToString("dd/MM/yyyy"),
                            FileName = a.FileName,
                            Duration = Convert.ToString(a.Duration),
                            Department = a.Department,
                            Dictator = a.DictatorInitials,
                            PatientName = a.PatientName,
                            MRN = a.MRN,
                            DOB = a.DOB != null ? a.DOB : "",
                            LC = (long)a.QCLC,
                            WorkStatus = a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR" :
                                         a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected" :
                                         a.WorkStatus == ClsConstClass.Finished ? "Completed" : "--"
                        })
                        .ToList();
                        // In every branch, "dd/MM/yyyy" gives a two-digit day and month and a
                        // four-digit year. The '/' in a custom format is replaced by the current
                        // culture's date separator, so the text of the Date column depends on the
                        // culture of the thread running the call.
                        return Result;
                    }
                    //Completed
                    else if (Type == 5)
                    {
                        // Type 5 matches Type 4 but requires Task status Status_Complete instead
                        // of Status_Ready. WorkStatus is not filtered, so a completed Task whose
                        // workflow row still holds an earlier stage shows that stage's label
                        // rather than Completed.
                        var Result = (from x in dbcontext.InhouseWorkFlows
                                      where
                                              x.Date >= DtStart && x.Date <= DtEnd &&
                                              x.HospitalID == HospID && x.ClientNumber == Dept
                                      select x)
                       .Join(dbcontext.Tasks.Where(x => x.status == ClsConstClass.Status_Complete),
                       IH => IH.TaskID,
                       TK => TK.TaskID,
                       (IH, TK) => new { IH, TK })


                       .Join(dbcontext.WELDETECPaths,
                           x => new { x.IH.HospitalID, x.IH.ClientNumber },
                           K => new { K.HospitalID, K.ClientNumber },
                           (IHTK, KCHP) => new
                           {
                               IHTK.IH.TaskID,
                               IHTK.IH.HospitalID,
                               KCHP.Hospital,
                               IHTK.IH.Date,
                               IHTK.IH.FileName,
                               IHTK.IH.Duration,
                               KCHP.Department,
                               IHTK.IH.DictatorInitials,
                               IHTK.IH.PatientName,
                               IHTK.IH.MRN,
                               IHTK.IH.DOB,
                               IHTK.IH.QCLC,
                               IHTK.IH.WorkStatus,
                               IHTK.IH.ClientNumber
                           }).ToList()
                        .Select((a, index) => new FRDepartmentReport
                        {
                            SLNO = ++index,
                            TaskID = (long)a.TaskID,
                            Hospital = a.Hospital,
                            Date = ((DateTime)a.Date).ToString("dd/MM/yyyy"),
                            FileName = a.FileName,
                            Department = a.Department,
                            Duration = Convert.ToString(a.Duration),
                            Dictator = a.DictatorInitials,
                            PatientName = a.PatientName,
                            MRN = a.MRN,
                            DOB = a.DOB != null ? a.DOB : "",
                            LC = (long)a.QCLC,
                            WorkStatus = a.WorkStatus == ClsConstClass.ReadyFor_MLS ? "MLS" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QA ? "QA" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QC ? "QC" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_QC2 ? "QC2" :
                                         a.WorkStatus == ClsConstClass.ReadyFor_FR ? "FR" :
                                         a.WorkStatus == ClsConstClass.RejectedBy_FR ? "FR Rejected" :
                                         a.WorkStatus == ClsConstClass.Finished ? "Completed" : "--"
                        })
                        .ToList();
                        // Each call numbers its rows from 1, so lists from separate Type values
                        // each restart at 1 and give no running count across types.
                        return Result;
                    }
                    else
                    {
                        // A Type outside 1 to 5, including zero or a negative value, returns a new
                        // empty list rather than null, and no query runs.
                        return new List<FRDepartmentReport>();
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the caught exception with its original stack trace, so the
                // trace still points into the query or projection where it was raised.
                throw;
            }
        }
    }
}
