/*
 * Builds a per-file detailed report for one vendor user over a date range that includes both end
 * dates. The range is widened through ClsConstClass helpers, and the user's role is read from the
 * Users table. That role picks which work-chain column of OutSourceds is matched to the user's ID.
 * Matching rows are pulled into memory and reduced to date, file name, user name, duration and the
 * line count for that role. They are then numbered from 1 and formatted. The three role branches
 * differ only in the join column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelmeLor
{
    public partial class ClsDBVD
    {
        /// <summary>
        /// Returns numbered rows of active outsourced files for one user of one vendor. The user's
        /// role decides which work-chain column (MLS, QA or QC) the file is joined on. A file whose
        /// duration or line count is not set yet shows 0; any failure reaches the caller.
        /// </summary>
        public List<SelmeLor.VendorDetailedReport> GetVendorDetailedReport(int VendorID, int UserID, DateTime DtFrom,DateTime DtTo)
        {
            // The bounds pass through AbsoluteStart and AbsoluteEnd before use, and the queries
            // compare with >= and <=, so files dated on either end of the range are included.
            var vd = new
            {
                VendorID = VendorID,
                UserID = UserID,
                DtStart = ClsConstClass.AbsoluteStart(DtFrom),
                DtEnd = ClsConstClass.AbsoluteEnd(DtTo),
            };
            // One context serves both the user lookup and the report query.
            WELDETECEntities context = new WELDETECEntities();

            // The user lookup and role read run before the try; a missing user throws to the
            // caller.
            User CurrentUser = context.Users.Where(x => x.ID == vd.UserID).FirstOrDefault();
            // Role is compared with ClsConstClassVD constants, and any value other than MLS or QA
            // falls through to the QC branch.
            int Role = CurrentUser.Role.ToInt();

            try
            {
                if (Role == ClsConstClassVD.MLS)
                {
                    // Joining on O.MLS keeps only files whose MLS column holds this user's ID. The
                    // filters on U narrow the result to this one user within the vendor, and only
                    // rows whose Active flag matches are kept.
                    var r = (from O in context.OutSourceds
                             join U in context.Users on O.MLS equals U.ID
                             where O.Date >= vd.DtStart && O.Date <= vd.DtEnd && U.VendorID == vd.VendorID && U.ID == vd.UserID && O.Active == ClsConstClassVD.Active
                             select new { O, U });
                    // Materialising here makes the later steps, including the indexed Select, run
                    // in memory instead of being translated for the database.
                    var am = r.ToList();
                    // U is the current user, so the line-count choice follows the branch: an MLS
                    // role takes MLSLC, QA takes QALC, and any other role takes QCLC.
                    var v = am.Select(x => new
                    {
                        Date = x.O.Date,
                        FileName = x.O.FileName,
                        Name = x.U.Name,
                        Duration = x.O.Duration,
                        LC = x.U.Role == ClsConstClassVD.MLS ? x.O.MLSLC : (x.U.Role == ClsConstClassVD.QA ? x.O.QALC : x.O.QCLC)
                    });
                    // Slno counts from 1 in the order rows came back, because no ordering is
                    // applied. Date.Value is read without a check because rows with no date
                    // already fail the range comparison in SQL.
                    var report = v.Select((a, index) => new VendorDetailedReport()
                    {
                        Slno = index + 1,
                        Date = a.Date.Value.ToString("dd/MM/yyyy"),
                        FileName = a.FileName,
                        User = a.Name,
                        Duration = a.Duration.GetValueOrDefault(),
                        LC = a.LC.GetValueOrDefault()
                    }).ToList();
                    return report;
                }
                else if (Role==ClsConstClassVD.QA)
                {
                    // Same steps as the MLS branch, but the join is on O.QA.
                    var r = (from O in context.OutSourceds
                             join U in context.Users on O.QA equals U.ID
                             where O.Date >= vd.DtStart && O.Date <= vd.DtEnd && U.VendorID == vd.VendorID && U.ID == vd.UserID && O.Active == ClsConstClassVD.Active
                             select new { O, U });
                    var am = r.ToList();
                    var v = am.Select(x => new
                    {
                        Date = x.O.Date,
                        FileName = x.O.FileName,
                        Name = x.U.Name,
                        Duration = x.O.Duration,
                        LC = x.U.Role == ClsConstClassVD.MLS ? x.O.MLSLC : (x.U.Role == ClsConstClassVD.QA ? x.O.QALC : x.O.QCLC)
                    });
                    var report = v.Select((a, index) => new VendorDetailedReport()
                    {
                        Slno = index + 1,
                        Date = a.Date.Value.ToString("dd/MM/yyyy"),
                        FileName = a.FileName,
                        User = a.Name,
                        Duration = a.Duration.GetValueOrDefault(),
                        LC = a.LC.GetValueOrDefault()
                    }).ToList();
                    return report;
                }
                else
                {
                    // The join is on O.QC, and this branch runs for QC and for any other role
                    // value.
                    var r = (from O in context.OutSourceds
                             join U in context.Users on O.QC equals U.ID
                             where O.Date >= vd.DtStart && O.Date <= vd.DtEnd && U.VendorID == vd.VendorID && U.ID == vd.UserID && O.Active == ClsConstClassVD.Active
                             select new { O, U });
                    var am = r.ToList();
                    var v = am.Select(x => new
                    {
                        Date = x.O.Date,
                        FileName = x.O.FileName,
                        Name = x.U.Name,
                        Duration = x.O.Duration,
                        LC = x.U.Role == ClsConstClassVD.MLS ? x.O.MLSLC : (x.U.Role == ClsConstClassVD.QA ? x.O.QALC : x.O.QCLC)
                    });
                    var report = v.Select((a, index) => new VendorDetailedReport()
                    {
                        Slno = index + 1,
                        Date = a.Date.Value.ToString("dd/MM/yyyy"),
                        FileName = a.FileName,
                        User = a.Name,
                        Duration = a.Duration.GetValueOrDefault(),
                        LC = a.LC.GetValueOrDefault()
                    }).ToList();
                    return report;
                }
            }
            catch
            {
                // Rethrows the caught exception unchanged, keeping its stack trace.
                throw;
            }
        }
    }
}
