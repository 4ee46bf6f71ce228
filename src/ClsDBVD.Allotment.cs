/*
 * Serves vendor screens from the WELDETECEntities database. It lists a vendor's unallotted
 * outsourced files for a date range and work status, and allots selected files to one of the
 * vendor's users. Allotting writes an OutTran row and marks the matching OutSourced row. It also
 * changes the vendor password, lists one user's allotments as Finished or Pending, and counts a
 * vendor's files and minutes. Each method opens and disposes its own context, so no tracked state
 * is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Media;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.ServiceModel.Channels;
using System.Timers;

namespace SelmeLor
{
    public partial class ClsDBVD
    {

        /// <summary>
        /// The bounds come from DtFrom and DtTo through the ClsConstClass helpers and are compared
        /// inclusively. Rows must match the vendor, the work status given as Type, Active and
        /// NotAlloted.
        /// </summary>
        public List<VendorAllotmentFiles> GetVendorAllotmentFiles(int VendorID, int Type, DateTime DtFrom, DateTime DtTo)
        {
            var DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            var DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            using (var db = new WELDETECEntities())
            {
                // ToList runs the query before the indexed Select below, because LINQ to Entities
                // cannot translate the Select overload that takes an index.
                var data = (from a in db.OutSourceds
                            where a.VendorID == VendorID && a.Date >= DtStart && a.Date <= DtEnd
                                && a.WorkStatus == Type
                                && a.Active == ClsConstClassVD.Active && a.Allotted == ClsConstClassVD.NotAlloted
                            select new
                            {
                                Date = a.Date,
                                Duration = a.Duration,
                                FileName = a.FileName,
                                TaskID = a.TaskID,
                                OSID = a.OSID
                            }).ToList();

                // Slno numbers rows 1, 2, 3 in query order. TaskID, Date and Duration use .Value,
                // so a null in any of them throws InvalidOperationException. The date becomes text
                // as two-digit day, two-digit month and four-digit year.
                var lstfiles = data.Select((b, index) => new VendorAllotmentFiles
                                {
                                    Slno = index + 1,
                                    OSID = (int)b.OSID,
                                    TaskID = (int)b.TaskID.Value,
                                    FileName = b.FileName,
                                    Date = b.Date.Value.ToString("dd/MM/yyyy"),
                                    Duration = b.Duration.Value
                                }).ToList();

                return lstfiles;
            }
        }
        /// <summary>
        /// The method returns without doing anything when UserID does not belong to vendorID. Each
        /// LstOsid entry is handled on its own, and entries whose OSID is not this vendor's are
        /// skipped. SaveChanges runs once per entry, so entries saved before a failure stay saved.
        /// </summary>
        public void AllotVendorFiles(int vendorID, int UserID, List<VendorAllotOSID> LstOsid)
        {
            using (var db = new WELDETECEntities())
            {
                var Users = db.Users.Where(x => x.ID == UserID && x.VendorID == vendorID).ToList();
                if (Users.Count() == 0) return;
                foreach (var Osid in LstOsid)
                {
                    // The vendor check here keeps one vendor from allotting another vendor's file.
                    // Later steps read from Outsourced.First().
                    var Outsourced = db.OutSourceds.Where(a => a.OSID == Osid.OSID && a.VendorID == vendorID).ToList();
                    if (Outsourced.Count() > 0)
                    {

                        // The new allotment copies the outsourced file's details and stamps
                        // AllotmentDate with local current time.
                        var Allotment = new OutTran
                        {
                            OSID = Outsourced.First().OSID,
                            VendorID = vendorID,
                            TaskID = Outsourced.First().TaskID,
                            UserID = UserID,
                            Date = Outsourced.First().Date,
                            AllotmentDate = DateTime.Now,
                            Folder = Outsourced.First().Folder,
                            FileName = Outsourced.First().FileName,
                            Duration = Outsourced.First().Duration,
                            Priority = Outsourced.First().Priority,
                            Status = ClsConstClassVD.OutTrans_Allotted,
                            Active = ClsConstClassVD.Active,
                        };
                        db.OutTrans.Add(Allotment);
                        // This lookup uses OSID alone, and SingleOrDefault throws if more than one
                        // OutSourced row shares that OSID.
                        var OSUpdate = db.OutSourceds.SingleOrDefault(b => b.OSID == Osid.OSID);
                        if (OSUpdate != null)
                        {
                            OSUpdate.Allotted = ClsConstClassVD.Alloted;

                            // For ReadyFor_MLS, an MLS user sets MLS, and a QA user sets both MLS
                            // and QA. Any other role only marks the file allotted. ReadyFor_QA
                            // sets QA whatever the role, and every other status sets QC.
                            if (Outsourced.First().WorkStatus == ClsConstClassVD.ReadyFor_MLS)
                            {
                                if (Users.First().Role == ClsConstClassHT.MLS)
                                {
                                    OSUpdate.MLS = UserID;
                                }
                                else if (Users.First().Role == ClsConstClassHT.QA)
                                {
                                    OSUpdate.MLS = UserID;
                                    OSUpdate.QA = UserID;
                                }
                            }
                            else if (Outsourced.First().WorkStatus == ClsConstClassVD.ReadyFor_QA)
                            {
                                OSUpdate.QA = UserID;
                            }
                            else
                            {
                                OSUpdate.QC = UserID;
                            }
                            try
                            {
                                // One save writes both the OutTran insert and the OutSourced
                                // update for this entry.
                                db.SaveChanges();
                            }
                            catch
                            {
                                throw;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the vendor exists and the stored password equals OldPassword
        /// exactly. It returns false for a missing vendor or a mismatch, and nothing is saved in
        /// either case.
        /// </summary>
        public bool UpdateVendorPassword(int VendorID, string Password, string OldPassword)
        {
            using (var db = new WELDETECEntities())
            {

                var Vendor = db.Vendors.SingleOrDefault(x => x.VendorID == VendorID);
                if (Vendor != null)
                {
                    if (Vendor.Password == OldPassword)
                    {
                        Vendor.Password = Password;
                        db.SaveChanges();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else { return false; }

            }
        }

        /// <summary>
        /// Rows are filtered on the OutTran Date but shown with AllotmentDate. Numbering and date
        /// text follow the same pattern as GetVendorAllotmentFiles.
        /// </summary>
        public List<VendorEditFiles> GetVendorEditFiles(int VendorID, int UserID, DateTime DtFrom, DateTime DtTo)
        {
            var DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            var DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            using (var db = new WELDETECEntities())
            {
                var data = (from a in db.OutTrans
                            where a.VendorID == VendorID && a.Date >= DtStart && a.Date <= DtEnd
                                && a.UserID == UserID
                                && a.Active == ClsConstClassVD.Active
                            select new
                            {
                                AllotmentDate = a.AllotmentDate,
                                Duration = a.Duration,
                                FileName = a.FileName,
                                TaskID = a.TaskID,
                                OSID = a.OSID,
                                Status = a.Status == ClsConstClassVD.Finished ? "Finished" : "Pending"
                            }).ToList();

                // The casts on OSID, TaskID and Duration, and AllotmentDate.Value, throw if the
                // stored value is null.
                var lstfiles = data.Select((b, index) => new VendorEditFiles
                                {
                                    Slno = index + 1,
                                    OSID = (int)b.OSID,
                                    TaskID = (int)b.TaskID,
                                    FileName = b.FileName,
                                    Date = b.AllotmentDate.Value.ToString("dd/MM/yyyy"),
                                    Duration = (int)b.Duration,
                                    Status = b.Status
                                }).ToList();

                return lstfiles;
            }
        }

        public ClientSummary ClientSummary(int Type, int VendorID)
        {
            DateTime DtStart = DateTime.Now;
            DateTime DtEnd = DateTime.Now;

            // A Type of 0 gives the window computed from the current time. Any other value uses
            // the summary-pending bounds from ClsConstClass.
            if (Type == 0)
            {
                DtStart = ClsConstClass.AbsoluteStart(DtStart);
                DtEnd = ClsConstClass.AbsoluteEnd(DtEnd);
            }
            else
            {
                DtStart = ClsConstClass.AbsoluteStartSummaryPending();
                DtEnd = ClsConstClass.AbsoluteEndSummaryPending();
            }

            using (var db = new WELDETECEntities())
            {
                // Cancelled work is excluded, and the matching rows are loaded into memory before
                // counting.
                var data = db.OutSourceds.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.WorkStatus != ClsConstClass.Status_Cancelled && x.VendorID == VendorID).ToList();
                // Each row's Duration is divided by 60 before summing, and Extensions.ToInt
                // converts the total. Pending and Finished split on QC2, so together they equal
                // TotalFiles. For example, five rows with two at QC2 give Finished 2 and Pending
                // 3.
                var Summary = new ClientSummary
                {
                    TotalMinutes = Extensions.ToInt(data.Sum(x => x.Duration / 60)),
                    TotalFiles = data.Count,
                    Pending = data.Where(x => x.WorkStatus != ClsConstClass.QC2).Count(),
                    Finished = data.Where(x => x.WorkStatus == ClsConstClass.QC2).Count()

                };
                return Summary;
            }

        }

    }

}
