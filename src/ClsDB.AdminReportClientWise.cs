/*
 * Builds a serial-numbered report of in-house workflow rows for one hospital, limited to the given
 * client numbers and date range. It queries the database first and then formats dates, durations
 * and statuses in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;


namespace SelmeLor
{
    public partial class ClsDB
    {

        public List<ClsAdminReport> GetRptClientWise(int hospital, String[] ClientList, DateTime Dt_start, DateTime Dt_End)
        {
            {

                var Report = new List<ClsAdminReport>();
                using (var db = new WELDETECEntities())
                {
                    var DtStart = ClsConstClass.AbsoluteStart(Dt_start);
                    var DtEnd = ClsConstClass.AbsoluteEnd(Dt_End);

                    // The inner join drops workflow rows that have no matching hospital, and both
                    // date bounds are inclusive.
                    var Results = (from IH in db.InhouseWorkFlows
                                   join H in db.Hospitals on IH.HospitalID equals H.HospitalID
                                   where IH.Date >= DtStart && IH.Date <= DtEnd && ClientList.Contains(IH.ClientNumber) && IH.HospitalID == hospital
                                   select new
                                   {
                                       Date = IH.Date,
                                       FileName = IH.FileName,
                                       Duration = IH.Duration,
                                       HospitalName = H.HospitalName,
                                       WorkStatus = IH.WorkStatus
                                   }).ToList();

                    // Numbering and string formatting run after ToList, in memory; serial numbers
                    // start at 1 in query result order. For example, a Duration of 3725 seconds
                    // shows as 01:02:05, and any status other than finished or cancelled shows as
                    // PROCESSING.
                    Report = (Results
                                .Select((a, index) => new ClsAdminReport
                                {
                                    SLNO = index + 1,
                                    Date = a.Date.Value.ToString("dd/MM/yyyy"),
                                    FileName = a.FileName,
                                    Duration = TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).ToString(@"hh\:mm\:ss"),
                                    Hospital = a.HospitalName,
                                    Status = ((a.WorkStatus == ClsConstClass.Finished) ? "FINISHED" : (a.WorkStatus == ClsConstClass.Status_Cancelled) ? "CANCELLED" : "PROCESSING")

                                }).ToList());
                }


                // If nothing matches, the list is empty.
                return Report;
            }

        }

    }
}
