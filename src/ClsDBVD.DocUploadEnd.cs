/*
 * Finishes a document upload whose bytes already sit in the shared in-memory buffer list, keyed by
 * task. The buffer is checked against a caller-supplied hash and written as a .doc under the task
 * folder. It is then copied into a per-role, per-user folder, and the outsourcing and in-house
 * workflow rows move to the next stage. Save_HT_Local and Update_Inhouse look up the same buffer
 * entry by TaskID, so End_VD_Doc_Upload must call them before its finally block drops that entry.
 * Each query opens a fresh entity context, and the remaining methods check upload eligibility,
 * cancelled transfers and user names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using System.Data;

using System.Runtime.Remoting.Messaging;
using System.Data.Entity;
using System.Net.Mail;
using System.Data.Entity.Validation;


namespace SelmeLor
{
    public partial class ClsDBVD
    {
        #region HomeTrans Doc Upload

        /// <summary>
        /// Returns true only when the buffered bytes match Hash, the file row exists and
        /// Update_Inhouse reports 1. Every failure, including any exception, yields false instead
        /// of throwing.
        /// </summary>
        public Boolean End_VD_Doc_Upload(int TaskID, string Hash, HTDemo Demo, Acc Acc_)
        {
            try
            {

                // Each repeated lookup below takes the first entry with this TaskID, so any later
                // duplicates in the buffer are ignored.
                if (ClsConstClassVD.LstVDBuffer.Where(a => (a.TaskID == TaskID)).Any())
                {
                    // The hash is recomputed over the stored bytes and compared as a string with
                    // the caller's value. On a mismatch the finally block still discards the
                    // buffer, so the client must upload again.
                    string NewHash = ClsConstClassVD.MD5SHA1(ClsConstClassVD.LstVDBuffer.Where(a => (a.TaskID == TaskID)).Select(a => a.Buffer).FirstOrDefault());
                    if (NewHash == Hash)
                    {
                        int UserID = ClsConstClassVD.LstVDBuffer.Where(a => (a.TaskID == TaskID)).Select(a => a.UserID).FirstOrDefault();
                        int UserRole = GetUserRole(UserID); //Role = MLS,QA	QC
                        // An empty table means there is no active transfer row for the task, and
                        // nothing is written to disk.
                        DataTable dt_File_Info = GetFileInfo(TaskID);    //Gets File Name and Folder Name
                        if (dt_File_Info.Rows.Count == 0)
                        {
                            return false;
                        }

                        string FileName = dt_File_Info.Rows[0]["FileName"].ToString();
                        string Folder = dt_File_Info.Rows[0]["Folder"].ToString();
                        string path = ClsConstClass.path_ + "\\" + Folder + "\\Doc";
                        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                        // The extension is replaced, so a stored name such as report.wav becomes
                        // report.doc, and the role copy reuses that name.
                        FileName = Path.GetFileNameWithoutExtension(FileName) + ".doc";
                        string docPath = path + "\\" + FileName;
                        File.WriteAllBytes(docPath, ClsConstClassVD.LstVDBuffer.Where(a => (a.TaskID == TaskID)).Select(a => a.Buffer).FirstOrDefault());

                        #region Assign folder redirection

                        // This copy reads the buffer itself and swallows its own errors, so a
                        // failed copy does not stop the status updates that follow.
                        Save_HT_Local(TaskID, UserRole, FileName, Folder);

                        #endregion

                        #region Update OutSource Table

                        WELDETECEntities db = new WELDETECEntities();
                        // SingleOrDefault throws when more than one active row matches, and the
                        // outer catch turns that into false after the Doc file is already written.
                        OutTran outTran = db.OutTrans.Where(b => ((b.TaskID == TaskID) && (b.Active == ClsConstClassVD.OutTrans_Active))).SingleOrDefault();
                        if (outTran != null)
                        {
                            outTran.Status = ClsConstClassVD.OutTrans_Finished;
                            outTran.Active = ClsConstClassVD.OutTrans_Over;
                            // This save is separate from the one in Update_Inhouse, so the
                            // transfer stays finished even if the workflow update later returns 0.
                            db.SaveChanges();
                        }
                        #endregion

                        // The upload succeeds only when the workflow update is saved.
                        int inhouse = Update_Inhouse(TaskID, Demo, Acc_);
                        return inhouse == 1;
                    }
                    else
                    {
                        return false; // return hash mismatch
                    }
                }
                else
                {
                    return false; //Return TaskID mismatch
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, and only after the
                // calls above have read the buffer. A missing entry or a failed removal is ignored
                // so that cleanup never changes the result.
                try
                {
                    ClsConstClassVD.LstVDBuffer.Remove(ClsConstClassVD.LstVDBuffer.Where(a => a.TaskID == TaskID).FirstOrDefault());
                }
                catch { }
            }
        }

        /// <summary>
        /// Builds a two-column table from the task's transfer rows in the active state. Several
        /// matches give several rows, and the caller reads only the first.
        /// </summary>
        public DataTable GetFileInfo(long TaskID)
        {
            WELDETECEntities weldetec = new WELDETECEntities();
            InhouseWorkFlow w = weldetec.InhouseWorkFlows.Where(b => b.TaskID == TaskID).SingleOrDefault();
            DataTable dt = new DataTable();
            dt.Columns.Add("FileName", typeof(string));
            dt.Columns.Add("Folder", typeof(string));

            var x =
            from a in weldetec.OutTrans
            where a.TaskID == TaskID && a.Active == ClsConstClassHT.HomeTrans_Active
            select new { a.FileName, a.Folder };

            foreach (var y in x)
            {
                dt.Rows.Add(y.FileName, y.Folder);
            }
            return dt;
        }

        public void Save_HT_Local(long TaskID, int Role, String FileName, String Folder)
        {
            try
            {
                if (ClsConstClassVD.LstVDBuffer.Where(a => (a.TaskID == TaskID)).Any())
                {
                    ClsVDBuffer upload = ClsConstClassVD.LstVDBuffer.Where(a => (a.TaskID == TaskID)).FirstOrDefault();


                    string roleFolder = "";

                    // Any role other than MLS, QA or QC, including an unknown one, is filed under
                    // QC2.
                    if (Role == ClsConstClass.MLS)
                    {
                        roleFolder = "MLS";
                    }
                    else if (Role == ClsConstClass.QA)
                    {
                        roleFolder = "QA";
                    }
                    else if (Role == ClsConstClass.QC)
                    {
                        roleFolder = "QC";
                    }
                    else
                    {
                        roleFolder = "QC2";
                    }

                    // GetUser returns an empty string for an unknown ID, which leaves the user
                    // segment of the path empty instead of failing.
                    string user = GetUser(upload.UserID);
                    string path = ClsConstClass.HTpath_ + "\\" + Folder + "\\" + roleFolder + "\\" + user;
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                    // Overwrites an earlier copy of the same name. For role QA the path is
                    // HTpath_, the task folder, QA and the user name, joined by backslashes.
                    File.WriteAllBytes(path + "\\" + FileName, upload.Buffer);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// More than one user row with this ID makes SingleOrDefault throw. No row gives an empty
        /// string.
        /// </summary>
        public string GetUser(int UserID)
        {
            WELDETECEntities weldetec = new WELDETECEntities();
            User w = weldetec.Users.Where(b => b.ID == UserID).SingleOrDefault();
            if (w != null)
            {
                return w.Name;
            }

            return "";
        }

        /// <summary>
        /// Returns 1 only when the workflow row exists and the single SaveChanges succeeds, and 0
        /// otherwise. On 0 the pending changes to the outsourcing row and the audit row are not
        /// saved either.
        /// </summary>
        public int Update_Inhouse(int TaskID, HTDemo Demo, Acc Acc_) //HT,QA,QC
        {
            int Status = 0;
            int UserType = 0;
            int UserID = 0;

            // Without a buffer entry, UserID and UserType stay 0, so the branches below pick the
            // fallback status unless 0 equals a role constant.
            if (ClsConstClassVD.LstVDBuffer.Where(a => (a.TaskID == TaskID)).Any())
            {
                UserID = ClsConstClassVD.LstVDBuffer.Where(a => (a.TaskID == TaskID)).Select(a => a.UserID).FirstOrDefault();
                UserType = GetUserRole(UserID);
            }

            // MLS moves to ReadyFor_QA and QA moves to ReadyFor_QC. QC moves to ReadyFor_QC2 when
            // Acc_ requests a second QC and to Finished otherwise. Any other role falls back to
            // ReadyFor_QA.
            if (UserType == ClsConstClassVD.MLS)
            {
                Status = ClsConstClassVD.ReadyFor_QA;
            }
            else if (UserType == ClsConstClassVD.QA)
            {
                Status = ClsConstClassVD.ReadyFor_QC;
            }
            else if (UserType == ClsConstClassVD.QC)
            {
                if (Acc_.FinishedStatus == ClsConstClassVD.File_QC2)
                {
                    Status = ClsConstClassVD.ReadyFor_QC2;
                }
                else
                {
                    Status = ClsConstClassVD.Finished;
                }
            }
            else
            {
                Status = ClsConstClassVD.ReadyFor_QA;
            }

            WELDETECEntities weldetec = new WELDETECEntities();
            OutSourced outSourced = weldetec.OutSourceds.Where(b => b.TaskID == TaskID).SingleOrDefault();
            if (outSourced != null)
            {
                // The row is released for reallocation and stamped with the uploader and Demo's
                // line count for the stage they worked on.
                outSourced.Allotted = ClsConstClassVD.NotAlloted;
                outSourced.WorkStatus = Status;
                if (UserType == ClsConstClassVD.MLS)
                {
                    outSourced.MLS = UserID;
                    outSourced.MLSLC = Demo.LC;
                }
                else if (UserType == ClsConstClassVD.QA)
                {
                    // When the QA uploader is also the recorded MLS, both stages are credited to
                    // that user with the same line count.
                    if (outSourced.MLS == UserID)
                    {
                        outSourced.MLS = UserID;
                        outSourced.MLSLC = Demo.LC;
                        outSourced.QA = UserID;
                        outSourced.QALC = Demo.LC;
                    }
                    else
                    {
                        outSourced.QA = UserID;
                        outSourced.QALC = Demo.LC;
                    }
                }
                else if (UserType == ClsConstClassVD.QC)
                {
                    outSourced.QC = UserID;
                    outSourced.QCLC = Demo.LC;
                }
            }

            InhouseWorkFlow workFlow = weldetec.InhouseWorkFlows.Where(b => b.TaskID == TaskID).SingleOrDefault();
            if (workFlow != null)
            {
                // Uploaded demographics replace the stored values. The in-use, allotment and
                // autosave flags are cleared so the task can be picked up again at its new status.
                workFlow.PatientName = Demo.PatientName;
                workFlow.DOB = Demo.DOB;
                workFlow.MRN = Demo.MRN;
                workFlow.DictatorInitials = Demo.DictatorInitials;
                workFlow.Inuse = ClsConstClassVD.NotInuse;
                workFlow.Allotted = ClsConstClassVD.NotAlloted;
                workFlow.AutoSaved = ClsConstClassVD.AutoSaved_No;
                workFlow.HomeTrans = ClsConstClassVD.NotAlloted;
                workFlow.AutoSavedUser = 0;
                workFlow.WorkStatus = Status;
                if (UserType == ClsConstClassVD.MLS)
                {
                    workFlow.MLS = UserID;
                    workFlow.MLSLC = Demo.LC;
                    workFlow.MLSDate = DateTime.Now;

                }
                else if (UserType == ClsConstClassVD.QA)
                {
                    if (outSourced.MLS == UserID)
                    {
                        workFlow.MLS = UserID;
                        workFlow.MLSLC = Demo.LC;
                        workFlow.MLSDate = DateTime.Now;

                        workFlow.QA = UserID;
                        workFlow.QALC = Demo.LC;
                        workFlow.QADate = DateTime.Now;
                    }
                    else
                    {
                        workFlow.QA = UserID;
                        workFlow.QALC = Demo.LC;
                        workFlow.QADate = DateTime.Now;

                    }
                }
                else if (UserType == ClsConstClassVD.QC)
                {
                    workFlow.QC = UserID;
                    workFlow.QCLC = Demo.LC;
                    workFlow.QCDate = DateTime.Now;
                }

                // An audit row is added only for a QC upload. AuditorID and AuditType stay 0
                // unless UserType also equals ClsConstClassHT.QC, in which case the audited user
                // is the QA recorded on the workflow.
                int AuditorID = 0;
                int Role = 0;
                int AuditType = 0;
                if (UserType == ClsConstClassVD.QC)
                {
                    if (UserType == ClsConstClassHT.QC)
                    {
                        AuditorID = Extensions.ToInt(workFlow.QA);
                        AuditType = ClsConstClassHT.QA;
                    }

                    HomeTransAudit HA = new HomeTransAudit();
                    HA.TaskID = TaskID;
                    HA.FileName = workFlow.FileName;
                    HA.Date = DateTime.Now;
                    HA.AuditType = AuditType;
                    HA.UserID = AuditorID;
                    HA.AuditUserID = UserID;
                    HA.Grave = Acc_.Grave;
                    HA.Major = Acc_.Major;
                    HA.Minor = Acc_.Minor;
                    HA.Comments = Acc_.Comments;
                    HA.Accuracy = Acc_.Accuracy;
                    HA.PM_Remarks = "";
                    HA.GM_Approval = "";
                    weldetec.HomeTransAudits.Add(HA);
                }

                // A finished status also marks the parent task row ready, in the same save as the
                // workflow changes.
                if (Status == ClsConstClassHT.Finished)
                {
                    var task = weldetec.Tasks.Where(b => b.TaskID == TaskID).SingleOrDefault();
                    if (task != null)
                    {
                        task.status = ClsConstClassHT.Ready;
                    }
                }

                // Any save failure, validation errors included, is reported as 0 and no exception
                // leaves the method.
                try
                {
                    weldetec.SaveChanges();
                    return 1;
                }
                catch
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the IDs from ActiveTasks whose transfer rows are in the called-back state.
        /// Copying the IDs into an array lets the Contains filter run inside the database query.
        /// Empty input gives an empty result, and IDs with no matching row are left out.
        /// </summary>
        public CancelInfo[] GetCancelledOT(CancelInfo[] ActiveTasks)
        {
            long[] HTIDs = new long[ActiveTasks.Count()];
            for (int i = 0; i < ActiveTasks.Count(); i++)
            {
                HTIDs[i] = ActiveTasks[i].HTID;
            }

            WELDETECEntities db = new WELDETECEntities();
            List<CancelInfo> info = db.OutTrans.Where(x => x.Active == ClsConstClassVD.OutTrans_CalledBack && HTIDs.Contains(x.OTID)).
            Select(a => new CancelInfo { HTID = a.OTID }).ToList();

            return info.ToArray();
        }

        /// <summary>
        /// MLS and QA are accepted while the workflow is ReadyFor_MLS or ReadyFor_QA, QC needs
        /// ReadyFor_QC and QC2 needs ReadyFor_QC2. Any other role fails. A missing workflow row
        /// returns a separate error code, so it can be told apart from a status mismatch.
        /// </summary>
        public int Is_ValidUploadCheck_VD(long TaskID, int UserID, int UserType) // UserType = MLS, QA, QC, QC2
        {
            WELDETECEntities weldetec = new WELDETECEntities();
            InhouseWorkFlow workFlow = weldetec.InhouseWorkFlows.Where(b => b.TaskID == TaskID).SingleOrDefault();
            if (workFlow != null)
            {
                if (UserType == ClsConstClass.MLS || UserType == ClsConstClass.QA)
                {
                    if (workFlow.WorkStatus == ClsConstClass.ReadyFor_MLS || workFlow.WorkStatus == ClsConstClass.ReadyFor_QA)
                    {
                        return ClsConstClass.Upload_Check_Success;
                    }
                    else
                    {
                        return ClsConstClass.Upload_Check_Failed;
                    }
                }
                else if (UserType == ClsConstClass.QC)
                {
                    if (workFlow.WorkStatus == ClsConstClass.ReadyFor_QC)
                    {
                        return ClsConstClass.Upload_Check_Success;
                    }
                    else
                    {
                        return ClsConstClass.Upload_Check_Failed;
                    }
                }
                else if (UserType == ClsConstClass.QC2)
                {
                    if (workFlow.WorkStatus == ClsConstClass.ReadyFor_QC2)
                    {
                        return ClsConstClass.Upload_Check_Success;
                    }
                    else
                    {
                        return ClsConstClass.Upload_Check_Failed;
                    }
                }
                else
                {
                    return ClsConstClass.Upload_Check_Failed;
                }
            }
            else
            {
                return ClsConstClass.Upload_Check_Error;
            }
        }

        /// <summary>
        /// Returns true when no user row has exactly this name and false when at least one does, so
        /// true means the name is unused.
        /// </summary>
        public Boolean Is_VD_User_Present(string UserName)
        {
            WELDETECEntities weldetec = new WELDETECEntities();
            var x = weldetec.Users.Where(a => a.Name == UserName);
            if (!x.Any())
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
