/*
 * Builds a per-user workload summary for one vendor's staff over a date range by reading active
 * outsourced records and totalling the LC each user earned in the MLS, QA or QC role. Three
 * parallel queries join the records to users through the MLS, QA and QC columns. Each query groups
 * its matches by user name and sums that role's LC column. The report type then picks one of those
 * lists or joins all three, and every returned row gets its LC copied into LCS as a two-decimal
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Data.OleDb;
using System.Data.Objects.SqlClient;
using System.Data.Entity;
using System.Web.Configuration;
using System.Windows.Forms;
using System.Linq.Expressions;
using System.Data.SqlClient;
using System.Data.Entity.Core.Objects;
using SelmeLor;
using System.Net.Sockets;


namespace SelmeLor
{
    public partial class ClsDBVD
    {

        /// <summary>
        /// ReportType 0 returns the MLS, QA and QC rows together. A value equal to the MLS or QA
        /// constant returns only that role's rows, and any other value returns the QC rows. When
        /// nothing matches, the result is an empty list.
        /// </summary>
        public List<VendorReportSummary> GetVendorReport(int VendorID, int ReportType, DateTime DtFrom, DateTime DtTo)
        {
            // A new entity context is created on each call, so the report reads the database as it
            // stands when it is asked for.
            WELDETECEntities Contx = new WELDETECEntities();
            // Both date comparisons below are inclusive, so a record dated exactly on either
            // adjusted bound is counted.
            DateTime DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            DateTime DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            // A record counts for the user in its MLS column only if that user belongs to the
            // vendor, holds the MLS role and the record is active. The first ToList runs the join
            // and filters in the database, and the labelling and grouping then run in memory. Rows
            // are grouped by Name, so separate users who share a name become one row with the
            // first user's ID and a combined LC. Sum skips null values, so three rows with MLSLC
            // 2.5, null and 4 give LC 6.5, and an all-null group gives 0. Slno stays 0 on every
            // row.
            List<VendorReportSummary> VendorReport = (from O in Contx.OutSourceds
                                                      join U in Contx.Users on O.MLS equals U.ID
                                                      where O.Date >= DtStart && O.Date <= DtEnd && U.VendorID == VendorID && U.Role == ClsConstClassVD.MLS && O.Active == ClsConstClassVD.Active
                                                      select new { O, U }).ToList()
                                                              .Select(x => new
                                                              {
                                                                  Name = x.U.Name,
                                                                  UID = x.U.ID,
                                                                  Role = x.U.Role == ClsConstClassVD.MLS ? "MLS" : x.U.Role == ClsConstClassVD.QA ? "QA" : "QC",
                                                                  LC = x.O.MLSLC
                                                              }).ToList()
                                                              .GroupBy(n => n.Name)
                                                              .ToList()
                                                              .Select(group => new VendorReportSummary
                                                              {
                                                                  Slno = 0,
                                                                  UserID = group.Select(z => z.UID).FirstOrDefault(),
                                                                  User = group.Key,
                                                                  Role = group.Select(z => z.Role).FirstOrDefault(),
                                                                  LC = group.Select(z => z.LC).Sum().Value
                                                              }).ToList();

            // QA rows follow the same steps but join through the QA column, require the QA role
            // and sum QALC. Because of the role filter, the label always comes out as "QA".
            List<VendorReportSummary> VendorReportQA = (from O in Contx.OutSourceds
                                                        join U in Contx.Users on O.QA equals U.ID
                                                        where O.Date >= DtStart && O.Date <= DtEnd && U.VendorID == VendorID
                                                        && U.Role == ClsConstClassVD.QA && O.Active == ClsConstClassVD.Active
                                                        select new { O, U }).ToList()
                                                              .Select(x => new
                                                              {
                                                                  Name = x.U.Name,
                                                                  UID = x.U.ID,
                                                                  Role = x.U.Role == ClsConstClassVD.MLS ? "MLS" : x.U.Role == ClsConstClassVD.QA ? "QA" : "QC",
                                                                  LC = x.O.QALC
                                                              }).ToList()
                                                              .GroupBy(n => n.Name)
                                                              .ToList()
                                                              .Select(group => new VendorReportSummary
                                                              {
                                                                  Slno = 0,
                                                                  UserID = group.Select(z => z.UID).FirstOrDefault(),
                                                                  User = group.Key,
                                                                  Role = group.Select(z => z.Role).FirstOrDefault(),
                                                                  LC = group.Select(z => z.LC).Sum().Value
                                                              }).ToList();
            // QC rows join through the QC column, require the QC role and sum QCLC. All three
            // lists are built on every call, whatever report type is requested.
            List<VendorReportSummary> VendorReportQC = (from O in Contx.OutSourceds
                                                        join U in Contx.Users on O.QC equals U.ID
                                                        where O.Date >= DtStart && O.Date <= DtEnd && U.VendorID == VendorID && U.Role == ClsConstClassVD.QC && O.Active == ClsConstClassVD.Active
                                                        select new { O, U }).ToList()
                                                              .Select(x => new
                                                              {
                                                                  Name = x.U.Name,
                                                                  UID = x.U.ID,
                                                                  Role = x.U.Role == ClsConstClassVD.MLS ? "MLS" : x.U.Role == ClsConstClassVD.QA ? "QA" : "QC",
                                                                  LC = x.O.QCLC
                                                              }).ToList()
                                                              .GroupBy(n => n.Name)
                                                              .ToList()
                                                              .Select(group => new VendorReportSummary
                                                              {
                                                                  Slno = 0,
                                                                  UserID = group.Select(z => z.UID).FirstOrDefault(),
                                                                  User = group.Key,
                                                                  Role = group.Select(z => z.Role).FirstOrDefault(),
                                                                  LC = group.Select(z => z.LC).Sum().Value
                                                              }).ToList();

            // Zero is tested first and selects the combined report.
            if (ReportType == 0)
            {
                // The lists are appended without regrouping, so the result lists the MLS rows
                // first, then QA, then QC, and each row keeps its own role label.
                VendorReport.AddRange(VendorReportQA);
                VendorReport.AddRange(VendorReportQC);
                VendorReport.ForEach(delegate (VendorReportSummary V)
                {

                    // F2 rounds to two decimal places, so 6.5 becomes "6.50" and 3.456 becomes
                    // "3.46". The decimal separator follows the current culture.
                    V.LCS = V.LC.ToString("F2");
                });
                return VendorReport;
            }
            else if (ReportType == ClsConstClassVD.MLS)
            {
                // Only the MLS list is formatted and returned, and the QA and QC lists built above
                // go unused.
                VendorReport.ForEach(delegate (VendorReportSummary V)
                {

                    V.LCS = V.LC.ToString("F2");
                });
                return VendorReport;
            }
            else if (ReportType == ClsConstClassVD.QA)
            {
                // Only the QA rows are formatted and returned.
                VendorReportQA.ForEach(delegate (VendorReportSummary V)
                {

                    V.LCS = V.LC.ToString("F2");
                });
                return VendorReportQA;
            }
            else
            {
                // As the final fallback, any type other than 0, MLS or QA returns the QC rows.
                VendorReportQC.ForEach(delegate (VendorReportSummary V)
                {

                    V.LCS = V.LC.ToString("F2");
                });
                return VendorReportQC;
            }
        }
    }
}
