/*
 * Counts workflow files per client for a hospital summary, in one of five views picked by a
 * number, over a date range and for either every hospital or a single one. Each view reads
 * InhouseWorkFlows rows dated in the range and filters them on workflow flags, workflow state or
 * task status. It joins each row to its Tasks row by TaskID and to its WELDETECPaths row by
 * HospitalID and ClientNumber, then reads the result into memory. The in-memory rows are grouped
 * by ClientNumber into OverviewSumHospital items, each carrying the path row's hospital and
 * department names and the number of rows in its group. Every call builds its own entity context,
 * and a query runs against the database only when its ToList is reached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
namespace SelmeLor
{
    public partial class ClsDB
    {        
        /// <summary>
        /// Returns one OverviewSumHospital per ClientNumber found. Type picks the view: 1 is idle
        /// work ready for MLS, 2 is open work that is allotted and sent home or in any state other
        /// than ReadyFor_MLS and ReadyFor_FR, 3 is work ready for FR, 4 is work whose task is
        /// ready, and 5 is work whose task is complete. HospID 0 means every hospital, and any
        /// other value keeps only rows with that HospitalID, so an unknown ID gives an empty list.
        /// A Type outside 1 to 5 runs no query. Every path returns a list and never null.
        /// </summary>
        public List<OverviewSumHospital> GetSummaryHospital(DateTime DtFrom,DateTime DtTo,int HospID, int Type)
        {
            // The context is opened here and used by every query below; nothing is read until a
            // ToList runs.
            WELDETECEntities Context = new WELDETECEntities();
            // Assigned in each branch just before its return, and by the fallback at the end.
            List<OverviewSumHospital>SummaryHospital;
            // Both bounds come from ClsConstClass helpers, and every query compares against them
            // with >= and <=, so a row dated exactly on DtStart or DtEnd is counted.
            DateTime DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            DateTime DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            // Stage 1 keeps only work with every flag at zero and WorkStatus ReadyFor_MLS. That is work not
            // in use, not allotted, not outsourced and not sent home.
            if (Type == 1) // TOAL MLS
            {
                // HospID 0 works as a wildcard; the two branches of each view differ only in the
                // extra HospitalID == HospID test.
                if (HospID == 0)
                {
                    // The join to WELDETECPaths uses both HospitalID and ClientNumber. A workflow
                    // row with no matching path row is dropped, so it is never counted. The join
                    // is an SQL equality, so a null HospitalID never matches, and the later
                    // HospitalID.Value reads rows whose HospitalID was matched.
                    var HospitalWork = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.Inuse == 0 && x.Allotted == 0 && x.OutSourced == 0 && x.HomeTrans == 0 && x.WorkStatus == ClsConstClass.ReadyFor_MLS).Join(Context.Tasks, IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new {IH, TK})
                        .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                        .Select(x => new
                        {
                            WorkStatus = x.IHTK.IH.WorkStatus,
                            status = x.IHTK.TK.status,
                            HospitalID = x.IHTK.IH.HospitalID,
                            Hospital = x.KCHP.Hospital,
                            ClientNumber = x.KCHP.ClientNumber,
                            Department = x.KCHP.Department
                        }).ToList();
                    // Grouping runs in memory on the list read above. A group from GroupBy always
                    // holds at least one row, so FirstOrDefault never returns null here, and
                    // Hospital, HospitalID and Department come from whichever row is first. With
                    // HospID 0, rows of two hospitals that share a ClientNumber fall into one
                    // group and are reported under the first row's hospital. Example: rows with
                    // ClientNumber C1, C1, C2 and C1 give two items, C1 with Count 3 and C2 with
                    // Count 1.
                    SummaryHospital = HospitalWork.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 1,
                            Count = x.Count()
                        }).ToList();
                    // The list is empty when no row passed the filters and joins.
                    return SummaryHospital;
                }
                else
                {
                    // Same filters and joins as the all-hospital query plus HospitalID == HospID,
                    // so every row in a group shares that ID and the first row's HospitalID equals
                    // HospID.
                    var HospitalWork = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.HospitalID == HospID && x.Inuse == 0 && x.Allotted == 0 && x.OutSourced == 0 && x.HomeTrans == 0 && x.WorkStatus == ClsConstClass.ReadyFor_MLS).Join(Context.Tasks, IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                        .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                        .Select(x => new
                        {
                            WorkStatus = x.IHTK.IH.WorkStatus,
                            status = x.IHTK.TK.status,
                            HospitalID = x.IHTK.IH.HospitalID,
                            Hospital = x.KCHP.Hospital,
                            ClientNumber = x.KCHP.ClientNumber,
                            Department = x.KCHP.Department
                        }).ToList();
                    // Each item is stamped with Type 1, the view that produced it, beside its
                    // ClientNumber in DepartmentID.
                    SummaryHospital = HospitalWork.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 1,
                            Count = x.Count()
                        }).ToList();
                    // Returns the per-client counts for the one hospital.
                    return SummaryHospital;
                }             
            }
            else if (Type == 2) // MLS RCVD WITH FR
            {
                // Type 2 adds up two sets of rows. Both sets keep only tasks whose status is not
                // Status_Complete, so a file stops counting here once its task is complete.
                if (HospID == 0)
                {
                    // First set: rows marked allotted and sent home by the ClsConstClass and
                    // ClsConstClassHT constants that are still in the ReadyFor_MLS state. The
                    // completed-task test is applied to Tasks before the join, so a workflow whose
                    // task is complete finds no partner and drops out.
                    var HospitalWork1 = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.Allotted == ClsConstClass.Alloted && x.HomeTrans == ClsConstClassHT.HomeTransFile_True &&
                                               x.WorkStatus == ClsConstClass.ReadyFor_MLS).Join(
                                               Context.Tasks.Where(x => x.status != ClsConstClass.Status_Complete), 
                                               IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                          .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                          .Select(x => new
                                          {
                                              WorkStatus = x.IHTK.IH.WorkStatus,
                                              status = x.IHTK.TK.status,
                                              HospitalID = x.IHTK.IH.HospitalID,
                                              Hospital = x.KCHP.Hospital,
                                              ClientNumber = x.KCHP.ClientNumber,
                                              Department = x.KCHP.Department
                                          }).ToList();

                    // The second set is read with its own ToList, then appended in memory with
                    // Concat, so every file counts, even two of one client in the same state.
                    var HospitalWorkMLS = HospitalWork1.Concat(Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd &&
                                                             x.WorkStatus != ClsConstClass.ReadyFor_MLS && x.WorkStatus != ClsConstClass.ReadyFor_FR)
                                          .Join(Context.Tasks.Where(x => x.status != ClsConstClass.Status_Complete), 
                                          IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                          .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                          .Select(x => new
                                          {
                                              WorkStatus = x.IHTK.IH.WorkStatus,
                                              status = x.IHTK.TK.status,
                                              HospitalID = x.IHTK.IH.HospitalID,
                                              Hospital = x.KCHP.Hospital,
                                              ClientNumber = x.KCHP.ClientNumber,
                                              Department = x.KCHP.Department
                                          }).ToList()).ToList();
                    // The two sets cannot share a workflow row, because the first needs WorkStatus
                    // ReadyFor_MLS and the second excludes it. The second set has no Allotted or
                    // HomeTrans test, so any open task in another state counts. Example: 2 rows of
                    // client C1 in the first set and 3 in the second give one item with Count 5.
                    SummaryHospital = HospitalWorkMLS.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 2,
                            Count = x.Count()
                        }).ToList();
                    // Returns the combined per-client counts for all hospitals.
                    return SummaryHospital;
                }
                else
                {
                    // One-hospital form of the first set: the same flags, ReadyFor_MLS state and
                    // open-task test, plus HospitalID == HospID.
                    var HospitalWork1 = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.HospitalID == HospID && x.Allotted == ClsConstClass.Alloted &&
                                                x.HomeTrans == ClsConstClassHT.HomeTransFile_True && x.WorkStatus == ClsConstClass.ReadyFor_MLS).
                                                Join(Context.Tasks.Where(x => x.status != ClsConstClass.Status_Complete),
                                                IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                          .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                          .Select(x => new
                                          {
                                              WorkStatus = x.IHTK.IH.WorkStatus,
                                              status = x.IHTK.TK.status,
                                              HospitalID = x.IHTK.IH.HospitalID,
                                              Hospital = x.KCHP.Hospital,
                                              ClientNumber = x.KCHP.ClientNumber,
                                              Department = x.KCHP.Department
                                          }).ToList();

                    // The second set repeats the HospID test. Both sets need the same hospital
                    // filter, or the combined counts would mix in files from other hospitals.
                    var HospitalWorkMLS = HospitalWork1.Concat(Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.HospitalID == HospID &&
                                                            x.WorkStatus != ClsConstClass.ReadyFor_MLS && x.WorkStatus != ClsConstClass.ReadyFor_FR).
                                          Join(Context.Tasks.Where(x => x.status != ClsConstClass.Status_Complete),
                                          IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                          .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                          .Select(x => new
                                          {
                                              WorkStatus = x.IHTK.IH.WorkStatus,
                                              status = x.IHTK.TK.status,
                                              HospitalID = x.IHTK.IH.HospitalID,
                                              Hospital = x.KCHP.Hospital,
                                              ClientNumber = x.KCHP.ClientNumber,
                                              Department = x.KCHP.Department
                                          }).ToList()).ToList();
                    // Grouped the same way as the all-hospital case; every group's HospitalID is
                    // HospID.
                    SummaryHospital = HospitalWorkMLS.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 2,
                            Count = x.Count()
                        }).ToList();
                    // Returns the combined per-client counts for the one hospital.
                    return SummaryHospital;
                }
            }
            else if (Type == 3)
            {
                // Type 3 keeps every row in the ReadyFor_FR state, with no flag test and no
                // task-status test.
                if (HospID == 0)
                {
                    // Any task status counts here, but the inner join to Tasks still drops a
                    // workflow whose TaskID has no Tasks row.
                    var HospitalWork = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd &&
                                              x.WorkStatus == ClsConstClass.ReadyFor_FR).
                                             Join(Context.Tasks, IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                .Select(x => new
                                {
                                    WorkStatus = x.IHTK.IH.WorkStatus,
                                    status = x.IHTK.TK.status,
                                    HospitalID = x.IHTK.IH.HospitalID,
                                    Hospital = x.KCHP.Hospital,
                                    ClientNumber = x.KCHP.ClientNumber,
                                    Department = x.KCHP.Department
                                }).ToList();

                    // Each item is stamped with Type 3; hospital and department names come from
                    // the first row of the group.
                    SummaryHospital = HospitalWork.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 3,
                            Count = x.Count()
                        }).ToList();
                    // Returns the per-client counts of ReadyFor_FR work for all hospitals.
                    return SummaryHospital;                       
                }
                else
                {
                    // Same as the all-hospital Type 3 query, limited to rows with HospitalID ==
                    // HospID.
                    var HospitalWork = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.HospitalID == HospID &&
                                              x.WorkStatus == ClsConstClass.ReadyFor_FR).
                                             Join(Context.Tasks, IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                             .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                .Select(x => new
                                {
                                    WorkStatus = x.IHTK.IH.WorkStatus,
                                    status = x.IHTK.TK.status,
                                    HospitalID = x.IHTK.IH.HospitalID,
                                    Hospital = x.KCHP.Hospital,
                                    ClientNumber = x.KCHP.ClientNumber,
                                    Department = x.KCHP.Department
                                }).ToList();
                    // Every group here belongs to HospID, so only the department differs between
                    // items.
                    SummaryHospital = HospitalWork.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 3,
                            Count = x.Count()
                        }).ToList();
                    // Returns the per-client counts of ReadyFor_FR work for the one hospital.
                    return SummaryHospital;
                }
            }
            else if (Type == 4) // PENDING
            {
                // Type 4 ignores the workflow state and flags and selects on the task's status
                // alone.
                if (HospID == 0)
                {
                    // Only tasks with status Status_Ready take part in the join, so a workflow in
                    // any state is counted while its task is in that status.
                    var HospitalWork = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd)
                                             .Join(Context.Tasks.Where(k => k.status == ClsConstClass.Status_Ready), IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                .Select(x => new
                                {
                                    WorkStatus = x.IHTK.IH.WorkStatus,
                                    status = x.IHTK.TK.status,
                                    HospitalID = x.IHTK.IH.HospitalID,
                                    Hospital = x.KCHP.Hospital,
                                    ClientNumber = x.KCHP.ClientNumber,
                                    Department = x.KCHP.Department
                                }).ToList();
                    // Each item is stamped with Type 4 and counts the ready tasks of one client.
                    SummaryHospital = HospitalWork.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 4,
                            Count = x.Count()
                        }).ToList();
                    // Returns the per-client counts of ready tasks for all hospitals.
                    return SummaryHospital;
                }
                else
                {
                    // Same as the all-hospital Type 4 query, limited to rows with HospitalID ==
                    // HospID.
                    var HospitalWork = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.HospitalID == HospID)
                                             .Join(Context.Tasks.Where(k => k.status == ClsConstClass.Status_Ready), IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                .Select(x => new
                                {
                                    WorkStatus = x.IHTK.IH.WorkStatus,
                                    status = x.IHTK.TK.status,
                                    HospitalID = x.IHTK.IH.HospitalID,
                                    Hospital = x.KCHP.Hospital,
                                    ClientNumber = x.KCHP.ClientNumber,
                                    Department = x.KCHP.Department
                                }).ToList();
                    // Grouped by ClientNumber as in every other view; all groups carry HospID.
                    SummaryHospital = HospitalWork.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 4,
                            Count = x.Count()
                        }).ToList();
                    // Returns the per-client counts of ready tasks for the one hospital.
                    return SummaryHospital;
                }
            }
            else if (Type == 5) // MLS COMPLETED
            {
                // Type 5 counts work whose task is Status_Complete, the same status Type 2 filters
                // out, so a completed file shows here and no longer in Type 2.
                if (HospID == 0)
                {
                    // No workflow state or flag test applies; the date range and the completed
                    // status on Tasks decide which rows are kept.
                    var HospitalWork = Context.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd)
                                             .Join(Context.Tasks.Where(k => k.status == ClsConstClass.Status_Complete), IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                .Select(x => new
                                {
                                    WorkStatus = x.IHTK.IH.WorkStatus,
                                    status = x.IHTK.TK.status,
                                    HospitalID = x.IHTK.IH.HospitalID,
                                    Hospital = x.KCHP.Hospital,
                                    ClientNumber = x.KCHP.ClientNumber,
                                    Department = x.KCHP.Department
                                }).ToList();
                    // Each item is stamped with Type 5 and counts the completed tasks of one
                    // client.
                    SummaryHospital = HospitalWork.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 5,
                            Count = x.Count()
                        }).ToList();
                    // Returns the per-client counts of completed tasks for all hospitals.
                    return SummaryHospital;
                }
                else
                {
                    // Same as the all-hospital Type 5 query, limited to rows with HospitalID ==
                    // HospID.
                    var HospitalWork = Context.InhouseWorkFlows.
                                             Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.HospitalID == HospID)
                                             .Join(Context.Tasks.Where(k => k.status == ClsConstClass.Status_Complete), IH => IH.TaskID, TK => TK.TaskID, (IH, TK) => new { IH, TK })
                                .Join(Context.WELDETECPaths, IHTK => new { IHTK.IH.HospitalID, IHTK.IH.ClientNumber }, KCHP => new { KCHP.HospitalID, KCHP.ClientNumber }, (IHTK, KCHP) => new { IHTK, KCHP })
                                .Select(x => new
                                {   
                                    WorkStatus = x.IHTK.IH.WorkStatus,
                                    status = x.IHTK.TK.status,
                                    HospitalID = x.IHTK.IH.HospitalID,
                                    Hospital = x.KCHP.Hospital,
                                    ClientNumber = x.KCHP.ClientNumber,
                                    Department = x.KCHP.Department
                                }).ToList();
                    // Every group's first row carries HospID, which becomes the item's HospitalID.
                    SummaryHospital = HospitalWork.
                        GroupBy(x => x.ClientNumber).
                        Select(x => new OverviewSumHospital
                        {
                            Hospital = x.FirstOrDefault().Hospital,
                            HospitalID = x.FirstOrDefault().HospitalID.Value,
                            Department = x.FirstOrDefault().Department,
                            DepartmentID = x.Key,
                            Type = 5,
                            Count = x.Count()
                        }).ToList();
                    // Returns the per-client counts of completed tasks for the one hospital.
                    return SummaryHospital;
                }
            }
            // Reached only when Type matched none of the five views. An empty list is returned
            // without touching the database, so callers always get a list they can enumerate.
            SummaryHospital = new List<OverviewSumHospital>();
            return SummaryHospital;

        }
    }
}
