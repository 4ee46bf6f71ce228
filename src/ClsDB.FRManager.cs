/*
 * Reads and writes the WELDETEC database and files on disk for FR work. Each query method opens
 * its own WELDETECEntities context and disposes it before returning, so no state is shared between
 * calls. The login methods return a user ID, with 0 meaning failure. The report methods pull rows
 * for a date window into memory and then count or sum them into summary objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.IO;
using System.Data.SqlClient;
using System.IO.Compression;


namespace SelmeLor
{
    public partial class ClsDB
    {
        public void Download_LocalFRDoc(string filename, string folder)
        {
            // Only the text after the last dot is dropped, so "a.b.txt" becomes "a.b.doc"; a name
            // with no dot is kept whole.
            int Start = filename.LastIndexOf(".");
            if (Start > -1) filename = filename.Substring(0, Start);
            string Path = ClsConstClass.TEST_PATH + "\\" + folder; 
            // The folder is created first so WriteAllBytes cannot fail on a missing directory; an
            // existing .doc with the same name is overwritten.
            if (!System.IO.Directory.Exists(Path))System.IO.Directory.CreateDirectory(Path);
            Path = Path + @"\" + filename + ".doc";
            System.IO.File.WriteAllBytes(Path, ClsConstClass.File_Download_FR_Doc);        
            
        }

        public bool ByteArrayToFile(string fileName, byte[] byteArray)
        {
            try
            {
                // FileMode.Create truncates any existing file. Any exception, including a null
                // byteArray, is written to the console and reported as false instead of being
                // thrown.
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception caught in process: {0}", ex);
                return false;
            }
        }







        public int FRManagerLogin(string User, string Password)
        {
            using (WELDETECEntities Ent = new WELDETECEntities())
            {

                // A user is matched on name, the 000 status and the FR manager role together.
                // SingleOrDefault throws if more than one row matches.
                var FR = Ent.Users.SingleOrDefault(b => b.Name == User && b.Status ==000 && b.Role == ClsConstClass.FRMANAGER);
                if (FR != null)
                {
                    // A missing user and a wrong password both return 0, so the caller cannot tell
                    // the two apart.
                    if (FR.Password == Password)
                    {
                        return FR.ID;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }


        }








        public List<FrStartupReport> FRStartUP_Report(DateTime Dt)
        {
            var DtStart = ClsConstClass.AbsoluteStart(Dt);
            var DtEnd = ClsConstClass.AbsoluteEnd(Dt);
            using (WELDETECEntities Ent = new WELDETECEntities())
            {
                // The join keeps only tasks whose HospitalID exists in Hospitals. ToList runs the
                // query before the in-memory grouping below.
                var result = (from IH in Ent.InhouseWorkFlows
                              where IH.Date >= DtStart && IH.Date <= DtEnd
                              join K in Ent.Hospitals on IH.HospitalID equals K.HospitalID
                              select new
                              {
                                  IH.TaskID,
                                  K.HospitalName,
                                  IH.WorkStatus,
                              }).ToList();
                // One row is produced per hospital name. For example, 5 tasks of which 2 are not
                // Finished give Files 5 and Pending 2.
                var Final = result.GroupBy(n => n.HospitalName).ToList().Select(group => new FrStartupReport
                {
                    SLNO = 0,
                    Hospital = group.Key,
                    Files = group.Count(),
                    Pending = group.Where(x => x.WorkStatus != ClsConstClass.Finished).Count()

                }).ToList();
                // SLNO is set to the row's IndexOf position plus one, so the third hospital listed
                // gets 3.
                Final.ForEach(x => x.SLNO = Final.IndexOf(x) + 1);
                return Final;


            }
        }




        public FrSummary FRSummary(int Type)
        {
            DateTime DtStart = DateTime.Now;
            DateTime DtEnd = DateTime.Now;
            // Type 0 uses the summary window; any other value uses the pending window. Both
            // branches replace the DateTime.Now defaults.
            if (Type == 0)
            {
                DtStart = ClsConstClass.AbsoluteStartSummary();
                DtEnd = ClsConstClass.AbsoluteEndSummary();
            }
            else
            {
                DtStart = ClsConstClass.AbsoluteStartSummaryPending();
                DtEnd = ClsConstClass.AbsoluteEndSummaryPending();
            }

            {

                using (WELDETECEntities Ent = new WELDETECEntities())
                {
                    // Cancelled work and rows with a download or upload failure status are
                    // excluded before any counting. Pending plus Finished therefore equals
                    // TotalFiles.
                    var result = (from x in Ent.InhouseWorkFlows
                                  where x.Date >= DtStart && x.Date <= DtEnd
                                  && x.WorkStatus != ClsConstClass.Status_Cancelled
                                  && x.Status != ClsConstClass.Status_DownloadFailed  
                                  && x.Status != ClsConstClass.Status_UploadFailed
                                  select x).ToList();
                    var Final = new FrSummary
                    {
                        TotalMinutes = (result.Sum(x => x.Duration) / 60).ToInt(),
                        TotalFiles = result.Count,
                        Pending = result.Where(x => x.WorkStatus != ClsConstClass.Finished).Count(),
                        Finished = result.Where(x => x.WorkStatus == ClsConstClass.Finished).Count(),

                    };
                    return Final;
                }
            }
        }






        public FrStautsSummary FRStatusSummary(DateTime Dt)
        {
            // The window starts at Dt moved back two days and run through AbsoluteStart, and ends
            // at AbsoluteEnd of Dt itself.
            var DtStart = ClsConstClass.AbsoluteStart(Dt.AddDays(-2));
            var DtEnd = ClsConstClass.AbsoluteEnd(Dt);
            using (WELDETECEntities Ent = new WELDETECEntities())
            {
                var result = (from x in Ent.FRFileLists
                              where x.Date >= DtStart && x.Date <= DtEnd
                              && x.Status != ClsConstClass.FR_Rejected
                              select x).ToList();
                // Rejected rows are filtered out. A row whose status is none of the three counted
                // here falls into no field.
                var FRS = new FrStautsSummary
                {
                    Finished = result.Where(X => X.Status == ClsConstClass.FR_Finished).Count(),
                    Pending = result.Where(X => X.Status == ClsConstClass.FR_Pending).Count(),
                    Processing = result.Where(X => X.Status == ClsConstClass.FR_Processing).Count(),
                };
                return FRS;

            }
        }

        public List<FrDepartment> GetFRDepartment(int HospitalID)
        {
            using (WELDETECEntities Ent = new WELDETECEntities())
            {
                // ClientNumber is exposed as the department ID. A hospital with no paths yields an
                // empty list.
                var Result = (from x in Ent.WELDETECPaths
                              where x.HospitalID == HospitalID
                              select new FrDepartment
                              {
                                  ID = x.ClientNumber,
                                  Department = x.Department
                              }).ToList();
                return Result;
            }
        }



        public List<FrHospital> GetFRHospital()
        {
            using ( WELDETECEntities Ent = new WELDETECEntities())
            {
                var result = (from x in Ent.Hospitals
                              select new FrHospital
                              {
                                  ID = x.HospitalID,
                                  Hospital = x.HospitalName
                              }).ToList();
                return result;
            }
        }

        public int GetUserLogin(string User, string Password)
        {
            using (WELDETECEntities Ent = new WELDETECEntities())
            {

                // Unlike FRManagerLogin, only the name is matched, so any status or role can log
                // in here. Duplicate names make SingleOrDefault throw.
                var FR = Ent.Users.SingleOrDefault(b => b.Name == User);
                if (FR != null)
                {
                    if (FR.Password == Password)
                    {
                        return FR.ID;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }


        }

    }
}
