/*
 * Allots audio files from a shared work pool to users, streams audio, documents and theme images
 * to the client in chunks, and accepts finished documents back in chunks before moving each task
 * to its next workflow stage. Automatic allotment fills a per-user minute budget from the pool,
 * manual mode only lists existing HomeTrans allotments, and QC2 users claim workflow rows
 * directly. The document download, document upload and image transfers are sessions: a Begin call
 * puts an entry in a static list on ClsConstClassHT, chunk calls advance that entry's position and
 * collect its bytes, and the End call compares an MD5SHA1 value and removes the entry. Because
 * those lists are static, every instance of the class shares the same in-flight sessions. Each
 * method opens its own WELDETECEntities context and saves only through it.
 */
namespace SelmeLor
{
    using System;
    using System.Linq;
    using System.Data;
    using System.Collections.Generic;
    using System.IO;
    using System.ServiceModel;
    using System.Data.Entity;
    /// <summary>
    /// Has no instance fields; every piece of transfer state lives in static members of
    /// ClsConstClassHT and ClsConstClass.
    /// </summary>
    public class ClsDBHT
    {
        /// <summary>
        /// Get the Assigned List for the user
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <param name="Type">Allocation Type</param>
        /// <returns>list of tasks</returns>
        public HTTask[] GetHTTasks(int UserID, int Type)
        {
            WELDETECEntities db = new WELDETECEntities();
            List<HTTask> list = new List<HTTask>();
            // The allotment mode in Settings picks the path. In manual mode the user only sees
            // rows already allotted to them in HomeTrans. Otherwise AutoAllotHTFiles may allot new
            // files first, and Type is used only on that path.
            if (db.Settings.Select(b => new { b.HTAllottmentMode }).ToInt() == ClsConstClassHT.HTAllotment_Mode_Manual)
            {
                list = GetHTFiles(UserID);
            }
            else
            {
                list = AutoAllotHTFiles(UserID, Type);
            }
            return list.ToArray();
        }
        /// <summary>
        /// Get QC2 List
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <returns>list of tasks</returns>
        public HTTask[] GetHTTasksQC2(int UserID)
        {
            // Listing also claims the files for this user; see GetHTFilesQC2.
            return GetHTFilesQC2(UserID).ToArray();
        }
        /// <summary>
        /// Get QC2 List
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <returns>list of tasks</returns>
        public List<HTTask> GetHTFilesQC2(int UserID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // Candidates are files waiting for QC2 that are either unclaimed (HomeTrans false) or
            // already claimed by this user, so a repeat call returns the user's earlier claims
            // along with new ones. Ordering by a new Guid per row gives a random order, and
            // Take(100) caps the batch. The first ToList runs the query before the in-memory
            // projection.
            var list = db.InhouseWorkFlows.Where(a => a.WorkStatus == ClsConstClassHT.ReadyFor_QC2 && (a.HomeTrans == ClsConstClassHT.HomeTransFile_False || a.QC2 == UserID)).OrderBy(c => Guid.NewGuid()).Take(100).ToList().Select(a => new
            {
                InhouseID = a.InHouseID,
                TaskID = a.TaskID.Value,
                PatientName = a.PatientName,
                DOB = (a.DOB != null ? a.DOB : ""),
                HospitalNo = a.MRN,
                DictatorInitials = a.DictatorInitials,
                Folder = a.Folder,
                FileName = a.FileName,
                Priority = a.Priority.Value
            }).ToList();
            // Each listed file is claimed by setting HomeTrans true and QC2 to this user, which
            // removes it from other QC2 users' filter above. SaveChanges runs once per item, so a
            // failure part way leaves the earlier claims saved.
            if (list != null) {
                foreach(var item in list)
                {
                    InhouseWorkFlow b = db.InhouseWorkFlows.Where(x => x.InHouseID == item.InhouseID).SingleOrDefault();
                    if (b != null)
                    {
                        b.HomeTrans = ClsConstClassHT.HomeTransFile_True;
                        b.QC2 = UserID;
                    }
                    db.SaveChanges();
                }
            }
            // HTID is -1 because these tasks are read from InhouseWorkFlows and have no HomeTrans
            // row id.
            List<HTTask> lstHT = list.Select(x => new HTTask { HTID = -1, TaskID = x.TaskID, PatientName = x.PatientName, DOB = (x.DOB != null ? x.DOB : ""), HospitalNo = x.HospitalNo, DictatorInitials = x.DictatorInitials, Folder = x.Folder, FileName = x.FileName, Priority = x.Priority }).ToList();
            return lstHT;
        }
        /// <summary>
        /// Gets the Tasks List for Manual Allotment
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <returns>list of tasks</returns>
        public List<HTTask> GetHTFiles(int UserID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // Lists only this user's HomeTrans rows that are both in allotted status and active,
            // joined to the workflow on TaskID for patient details. Folder, FileName and Priority
            // come from the HomeTrans row. The first ToList ends the database query, so the DOB
            // fallback and the .Value unwrapping of TaskID and Priority run in memory.
            var LstHT = db.HomeTrans.Join(db.InhouseWorkFlows, H => H.TaskID, I => I.TaskID, (H, I) => new { H, I }).Where(x => x.H.UserID == UserID && x.H.Status == ClsConstClassHT.HomeTrans_Allotted && x.H.Active == ClsConstClassHT.HomeTrans_Active).ToList().Select(a => new
            {
                HTID = a.H.HTID,
                TaskID = a.H.TaskID,
                PatientName = a.I.PatientName,
                DOB = (a.I.DOB != null ? a.I.DOB : ""),
                MRN = a.I.MRN,
                DictatorInitials = a.I.DictatorInitials,
                Folder = a.H.Folder,
                FileName = a.H.FileName,
                Priority = a.H.Priority
            }).ToList().Select(a => new HTTask
            {
                HTID = a.HTID,
                TaskID = a.TaskID.Value,
                PatientName = a.PatientName,
                DOB = a.DOB,
                HospitalNo = a.MRN,
                DictatorInitials = a.DictatorInitials,
                Folder = a.Folder,
                FileName = a.FileName,
                Priority = a.Priority.Value
            }).ToList();
            return LstHT;
        }

        /// <summary>
        /// Gets the Tasks List for Auto Allotment
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <param name="RequestType">Type of Request, Either Normal of Extrawork.</param>
        /// <returns>list of Tasks</returns> 
        public List<HTTask> AutoAllotHTFiles(int UserID, int RequestType)
        {
            int nDuration = 0;
            int nLimitMinutes = 0;
            int RemainingDuration = 0;
            bool gotFile = false;
            List<HTTask> LstHT = new List<HTTask>();
            WELDETECEntities db = new WELDETECEntities();
            // Both bounds cover today and are used for the 'already allotted today' check and for
            // today's minute limit.
            DateTime DtStart = ClsConstClass.AbsoluteStart(DateTime.Today);
            DateTime DtEnd = ClsConstClass.AbsoluteEnd(DateTime.Today);
            ClsAudioDuration objAudioDuration = new ClsAudioDuration();
            // A user who still has any active allotted row gets that list back, and no new files
            // are allotted until it is cleared.
            LstHT = GetHTFiles(UserID);
            if (LstHT.Count() > 0) {
                return LstHT;
            }
            // The first allotment of the day counts as normal work; once any HomeTrans row dated
            // today exists for the user, further requests count as extra work.
            bool AllottedToday = db.HomeTrans.Any(x => x.Date >= DtStart && x.Date <= DtEnd && x.UserID == UserID);
            int TaskType = 0;
            if (!AllottedToday)
            {
                TaskType = ClsConstClassHT.HT_Normal;
            }
            else
            {
                TaskType = ClsConstClassHT.HT_ExtraWork;
            }
            // The limit depends on whether the client's RequestType matches the expected type. On
            // a match, a per-day override in HTLimitMinutes wins over the user's default
            // HTMinutes. On a mismatch in either direction the global HTExtraWorkMin setting is
            // used. Example: a user with no rows today who asks for extra work is given
            // HTExtraWorkMin, not their HTMinutes.
            if (RequestType == TaskType)
            {
                var todaysLimit = db.HTLimitMinutes.Where(x => x.Date >= DtStart && x.Date <= DtEnd && x.UserID == UserID).Select(a => new { Minutes = a.Minutes });
                if (todaysLimit.Any()) {
                    nLimitMinutes = todaysLimit.ToInt();
                } else {
                    nLimitMinutes = db.Users.Where(x => x.ID == UserID).Select(a => new { HTMinutes = a.HTMinutes }).ToInt();
                }
            }
            else
            {
                nLimitMinutes = db.Settings.Select(x => new { HTExtraWorkMin = x.HTExtraWorkMin }).ToInt();
            }
            // The budget is minutes times 60, and the loop subtracts Get_Duration values from it
            // in that unit. A zero limit returns the empty list without touching the pool.
            RemainingDuration = nLimitMinutes * 60;
            if (RemainingDuration == 0) {
                return LstHT;
            }
            DataTable dtHT = new DataTable();
            // Candidates are pool files that are not in use, not auto-saved, ready for MLS and not
            // yet in home transcription, newest Date first. Duration is left at 0 here and read
            // from the audio file per row in the loop.
            var autoAllot = db.InhouseWorkFlows.Where(x => x.Inuse == ClsConstClassHT.NotInuse && x.AutoSaved == ClsConstClassHT.AutoSaved_No && x.WorkStatus == ClsConstClassHT.ReadyFor_MLS && x.HomeTrans == ClsConstClassHT.HomeTransFile_False).OrderByDescending(d => d.Date).Select(a => new AutoallotHTList
            {
                InHouseID = a.InHouseID,
                TaskID = a.TaskID,
                Date = a.Date,
                Folder = a.Folder,
                FileName = a.FileName,
                Duration = 0,
                Priority = a.Priority
            }).ToList();
            // Converted to a DataTable so the loop can consume candidates from the front.
            dtHT = ClsConstClassHT.ToDataTable(autoAllot);
            if (dtHT.Rows.Count <= 0) {
                return LstHT;
            }
            // Allots while more than 120 of budget remain and candidates are left. Example: a 30
            // minute limit gives 1800; a 600 file leaves 1200, a 1100 file leaves 100, and the
            // loop stops because 100 - 120 is not above zero. A file longer than what remains is
            // still allotted, so the total can pass the limit by up to one file.
            while (RemainingDuration > 0 && (RemainingDuration - 120) > 0 && dtHT.Rows.Count > 0)
            {
                // Reads the duration of the front row's audio; a file reporting zero or less is
                // dropped without being allotted.
                nDuration = objAudioDuration.Get_Duration(dtHT.Rows[0]["Folder"].ToString(), dtHT.Rows[0]["FileName"].ToString());
                if (nDuration > 0)
                {
                    // InsertAllot can refuse the file if it was claimed after the candidate query
                    // ran; only a successful insert reduces the budget.
                    gotFile = InsertAllot(dtHT.Rows[0], UserID, nDuration);
                    if (gotFile)
                    {
                        RemainingDuration = RemainingDuration - nDuration;
                    }
                    // Delete marks the row and AcceptChanges removes it from Rows, so the next
                    // candidate moves to index 0. Without AcceptChanges the deleted row would stay
                    // at index 0, and reading its values would throw.
                    dtHT.Rows[0].Delete();
                    dtHT.AcceptChanges();
                }
                else
                {
                    dtHT.Rows[0].Delete();
                    dtHT.AcceptChanges();
                }
            }
            // Reloads from the database so the result holds exactly the rows that were inserted,
            // with their HTIDs.
            return GetHTFiles(UserID);
        }
        /// <summary>
        /// Get the Cancelled Files
        /// </summary>
        /// <param name="ActiveTasks">Active Tasks List</param>
        /// <returns>Cancelled FileList</returns>
        public CancelInfo[] GetCancelled(CancelInfo[] ActiveTasks)
        {
            DateTime DtStart = ClsConstClass.AbsoluteStart(DateTime.Today.AddDays(-10));
            DateTime DtEnd = ClsConstClass.AbsoluteEnd(DateTime.Today);
            // Copies the client's HTIDs into an array that Entity Framework turns into an IN list
            // for the query below.
            long[] HTIDs = new long[ActiveTasks.Count()];
            for (int i = 0; i < ActiveTasks.Count(); i++)
            {
                HTIDs[i] = ActiveTasks[i].HTID;
            }
            WELDETECEntities db = new WELDETECEntities();
            // Returns only those given HTIDs whose HomeTrans row is marked as called back, so the
            // client learns which of its active tasks were withdrawn. IDs with no row are simply
            // absent, and an empty input gives an empty result.
            List<CancelInfo> active = db.HomeTrans.Where(x => x.Active == ClsConstClassHT.HomeTrans_CalledBack && HTIDs.Contains(x.HTID)).Select(a => new CancelInfo
            {
                HTID = a.HTID
            }).ToList();
            return active.ToArray();
        }
        /// <summary>
        /// Allots the File
        /// </summary>
        /// <param name="Dr">PreAllottedFileInfo</param>
        /// <param name="UserID">Requested UserID</param>
        /// <param name="Duration">Duration of the Audio File</param>
        /// <returns>true or false</returns>
        private bool InsertAllot(DataRow Dr, int UserID, int Duration)
        {
            bool fInUse;
            // The pool row is checked again right before allotting, because the candidate list
            // built in AutoAllotHTFiles may already be stale.
            int File_ID = Dr["InHouseID"].ToInt();

            fInUse = Get_FileInUse(File_ID);

            if (fInUse == true)
            {
                return false;
            }
            else
            {
                WELDETECEntities db = new WELDETECEntities();
                // Flags the pool file as in home transcription and allotted, so Get_FileInUse and
                // the candidate filter skip it for everyone else. If the row is gone, only the
                // HomeTrans row is added.
                InhouseWorkFlow iflow = db.InhouseWorkFlows.Where(b => b.InHouseID == File_ID).SingleOrDefault();
                if (iflow != null)
                {
                    iflow.HomeTrans = ClsConstClassHT.HomeTransFile_True;
                    iflow.Allotted = ClsConstClassHT.Alloted;
                }
                // The new HomeTrans row keeps the workflow Date and records the allotment time
                // separately. Allotted status plus Active is what makes it visible to GetHTFiles.
                HomeTran ht = new HomeTran();
                ht.TaskID = Dr["TaskID"].ToInt();
                ht.UserID = UserID;
                ht.Date = (DateTime)Dr["Date"];
                ht.AllotmentDate = DateTime.Now;
                ht.Folder = Dr["Folder"].ToString();
                ht.FileName = Dr["FileName"].ToString();
                ht.Duration = Duration;
                ht.Priority = Dr["Priority"].ToInt();
                ht.Status = ClsConstClassHT.HomeTrans_Allotted;
                ht.Active = ClsConstClassHT.HomeTrans_Active;
                db.HomeTrans.Add(ht);
                // One SaveChanges writes both the workflow flags and the new row. Any failure
                // returns false, so the caller does not count the duration and moves on to the
                // next file.
                try
                {
                    db.SaveChanges();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Check if the file is already Temp Allocated
        /// </summary>
        /// <param name="ID">Requested InhouseID</param>
        /// <returns>true or false</returns>
        public bool Get_FileInUse(int ID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // True when the workflow row is marked in use, already in home transcription, or
            // allotted; a missing row gives false.
            return db.InhouseWorkFlows.Where(x => x.InHouseID == ID).
                Any(a => a.Inuse == 1 || a.HomeTrans == ClsConstClassHT.HomeTransFile_True
                || a.Allotted == ClsConstClassHT.Alloted);
        }
        /// <summary>
        /// Download process Starts
        /// </summary>
        /// <param name="TaskID">Requested TaskID</param>
        /// <param name="UserID">Requested UserID</param>
        /// <returns>FileName and FileSize</returns>
        public AudioInfo BeginAudioDownload(int TaskID, int UserID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // The role decides the access rule. Non-QC2 users may only start a download for a task
            // that has an active, allotted HomeTrans row belonging to them. QC2 users skip that
            // check, because their tasks are claimed in InhouseWorkFlows instead.
            int Role = db.Users.Where(x => x.ID == UserID).Select(p => p.Role).FirstOrDefault().ToInt();
            if (Role != ClsConstClass.QC2)
            {
                HomeTran HT = db.HomeTrans.Where(x => x.TaskID == TaskID && x.Status == ClsConstClassHT.HomeTrans_Allotted && x.Active == ClsConstClassHT.HomeTrans_Active).FirstOrDefault();
                // The first matching active allotted row is used. If it belongs to another user,
                // the request fails the same way as a missing allotment.
                if (HT != null && UserID == HT.UserID)
                {
                    Task objTask = db.Tasks.SingleOrDefault(b => b.TaskID == TaskID);
                    if (objTask != null)
                    {
                        AudioInfo info = new AudioInfo();
                        // Name and size come from the Tasks table rather than from the file on
                        // disk, so the client can size its download before asking for chunks.
                        info.FileName = objTask.fileName;
                        info.FileSize = objTask.fileSize.Value;
                        return info;
                    }
                    else
                    {
                        AudioInfo info = new AudioInfo();
                        // The name ERROR with size 0 is the failure reply in every branch, so the
                        // client cannot tell which check failed.
                        info.FileName = "ERROR";
                        info.FileSize = 0;
                        return info;
                    }
                }
                else
                {
                    AudioInfo info = new AudioInfo();
                    info.FileName = "ERROR";
                    info.FileSize = 0;
                    return info;
                }
            }
            else
            {
                // For QC2 users, any existing task returns its name and size without an ownership
                // check.
                Task objTask = db.Tasks.SingleOrDefault(b => b.TaskID == TaskID);
                if (objTask != null)
                {
                    AudioInfo info = new AudioInfo();
                    info.FileName = objTask.fileName;
                    info.FileSize = objTask.fileSize.Value;
                    return info;
                }
                else
                {
                    AudioInfo info = new AudioInfo();
                    info.FileName = "ERROR";
                    info.FileSize = 0;
                    return info;
                }
            }
            
        }


        /// <summary>
        /// Downloads the Audio Chunk
        /// </summary>
        /// <param name="TaskID">Requested TaskID</param>
        /// <param name="Position">Current Position</param>
        /// <returns>AudioChunk with ByteArray and Boolean flag</returns>
        public AudioChunk DownloadAudioChunk(int TaskID, int Position)
        {
            WELDETECEntities db = new WELDETECEntities();
            // The workflow row supplies Folder and FileName, and the audio file is expected under
            // path_, then Folder, then Audio.
            InhouseWorkFlow InWf = db.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
            if (InWf != null)
            {
                string file_Path = ClsConstClass.path_ + @"\" + InWf.Folder.ToString() + @"\Audio\" + InWf.FileName.ToString();
                if (System.IO.File.Exists(file_Path))
                {
                    // The whole file is read on every chunk request. Position is the byte offset
                    // the client wants next, and nothing is kept between calls.
                    Byte[] Buffer = System.IO.File.ReadAllBytes(file_Path);
                    long len = 0;
                    // len is a full chunk while the file extends past it, otherwise the bytes
                    // left. Example with a 10,000 byte file and a chunk size of 4,096: position 0
                    // gives 4,096 and position 8,192 gives 1,808. The equal case takes a full
                    // chunk, which is then exactly the remainder.
                    if (Buffer.Length > (Position + ClsConstClassHT.Default_ArraySize))
                    {
                        len = ClsConstClassHT.Default_ArraySize;
                    }
                    else if (Buffer.Length < (Position + ClsConstClassHT.Default_ArraySize))
                    {
                        len = Buffer.Length - Position;
                    }
                    else
                    {
                        len = ClsConstClassHT.Default_ArraySize;
                    }
                    // SubByteArray sets the end flag once the returned bytes reach the last byte
                    // of the file.
                    ClsAudioChunkResult retVal = SubByteArray(Buffer, len, Position);
                    AudioChunk chunk = new AudioChunk();
                    chunk.Data = retVal.Data;
                    chunk.EndOfFile = retVal.EndofFile;
                    return chunk;
                }
                else
                {
                    // A missing file ends the download with an empty final chunk and marks the
                    // task's active HomeTrans row with the error status.
                    Byte[] retVal = new Byte[0];
                    AudioChunk chunk = new AudioChunk();
                    chunk.Data = retVal;
                    chunk.EndOfFile = true;
                    //Insert FILE_NOT_FOUND
                    Insert_FileError(TaskID);
                    return chunk;
                }
            }
            else
            {
                // A missing workflow row is handled the same way as a missing file.
                Byte[] retVal = new Byte[0];
                AudioChunk chunk = new AudioChunk();
                chunk.Data = retVal;
                chunk.EndOfFile = true;
                //Insert FILE_NOT_FOUND
                Insert_FileError(TaskID);
                return chunk;
            }
        }
        /// <summary>
        /// Updates in HomeTAnscription Error.
        /// </summary>
        /// <param name="TaskID">HomeTransction TaskID</param>
        public void Insert_FileError(int TaskID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // SingleOrDefault throws if more than one active HomeTrans row exists for the task;
            // with none, nothing changes.
            HomeTran ht = db.HomeTrans.SingleOrDefault(b => b.TaskID == TaskID && b.Active == ClsConstClassHT.HomeTrans_Active);
            if (ht != null)
            {
                ht.Status = ClsConstClassHT.HomeTrans_Error;
                db.SaveChanges();
            }
        }
        /// <summary>
        /// Get the Sub Array
        /// </summary>
        /// <param name="TaskID">InhouseWorkFlow TaskID</param>
        /// <param name="byteArray">Byte Array of the file</param>
        /// <param name="len">length until the file is to be read</param>
        /// <returns>Byte Array with length mentioned</returns>
        public byte[] SubByteArray(long TaskID, byte[] byteArray, long len)
        {
            byte[] temp;
            // Works only for a task whose doc download session was opened by
            // Begin_HT_Doc_Download. It reads from and advances that session's FilePosition rather
            // than taking an offset. With no session, or once the position has reached the end, it
            // returns an empty array.
            if (ClsConstClassHT.LstDocBuffer.Where(a => a.TaskID == TaskID).Any())
            {
                ClsHTDocDownloadBuffer buf = ClsConstClassHT.LstDocBuffer.Where(a => a.TaskID == TaskID).FirstOrDefault();
                long usedLength = 0;
                if (buf.FilePosition < byteArray.Length)
                {
                    // When at least one chunk size remains, len bytes are copied and Status
                    // becomes true only if that chunk ends exactly at the last byte. Otherwise the
                    // tail is copied and Status is set true.
                    if (byteArray.Length >= (buf.FilePosition + ClsConstClass.Default_ArraySize))
                    {
                        temp = new byte[len];
                        Array.Copy(byteArray, buf.FilePosition, temp, 0, len);
                        if (byteArray.Length == (buf.FilePosition + ClsConstClass.Default_ArraySize))
                        {
                            buf.FilePosition += ClsConstClass.Default_ArraySize;
                            buf.Status = true;
                        }
                        else
                        {
                            buf.FilePosition += ClsConstClass.Default_ArraySize;
                            buf.Status = false;
                        }
                        return temp;
                    }
                    else
                    {
                        usedLength = byteArray.Length - buf.FilePosition;
                        temp = new byte[usedLength];
                        Array.Copy(byteArray, buf.FilePosition, temp, 0, usedLength);
                        buf.FilePosition += usedLength;
                        buf.Status = true;
                        return temp;
                    }
                }
                else
                {
                    temp = new byte[0];
                    return temp;
                }
            }
            else
            {
                temp = new byte[0];
                return temp;
            }
        }

        /// <summary>
        /// Get the Sub Array
        /// </summary>
        /// <param name="byteArray">Byte Array of the file</param>
        /// <param name="len">length until the file is to be read</param>
        /// <param name="position">Current postion</param>
        /// <returns>Byte Array with length mentioned</returns>
        public ClsAudioChunkResult SubByteArray(byte[] byteArray, long len, int position)
        {
            // Keeps no state: the caller supplies the position, and the result carries both the
            // bytes and the end flag for DownloadAudioChunk.
            ClsAudioChunkResult returnVal = new ClsAudioChunkResult();
            byte[] temp;
            // Example with a 10,000 byte file and a chunk size of 4,096: position 4,096 returns
            // 4,096 bytes with EndofFile false. Position 8,192 takes the tail branch and returns
            // 1,808 bytes with EndofFile true. A position of 10,000 or more returns no bytes with
            // EndofFile true.
            if (position < byteArray.Length)
            {
                if (byteArray.Length >= (position + ClsConstClassHT.Default_ArraySize))
                {
                    temp = new byte[len];
                    Array.Copy(byteArray, position, temp, 0, len);
                    if (byteArray.Length == (position + ClsConstClassHT.Default_ArraySize))
                    {
                        returnVal.Data = temp;
                        returnVal.EndofFile = true;
                    }
                    else
                    {
                        returnVal.Data = temp;
                        returnVal.EndofFile = false;
                    }
                    return returnVal;
                }
                else
                {
                    long usedLength = byteArray.Length - position;
                    temp = new byte[usedLength];
                    Array.Copy(byteArray, position, temp, 0, usedLength);
                    returnVal.Data = temp;
                    returnVal.EndofFile = true;
                    return returnVal;
                }
            }
            else
            {
                temp = new byte[0];
                returnVal.Data = temp;
                returnVal.EndofFile = true;
                return returnVal;
            }
        }
        /// <summary>
        /// Donwload End of File
        /// </summary>
        /// <param name="TaskID">Download InhouseWorkflow TaskID</param>
        /// <returns>MD5 hash Value</returns>
        public string EndAudioDownload(int TaskID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // Returns the MD5SHA1 value of the whole audio file so the client can check the bytes
            // it assembled. An empty string means the workflow row or the file was not found.
            InhouseWorkFlow InWf = db.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
            if (InWf != null)
            {
                string file_Path = ClsConstClass.path_ + @"\" + InWf.Folder.ToString() + @"\Audio\" + InWf.FileName.ToString();
                if (System.IO.File.Exists(file_Path))
                {
                    Byte[] fileData = System.IO.File.ReadAllBytes(file_Path);
                    return ClsConstClassHT.MD5SHA1(fileData);
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        //----------------------------------------HT_Doc_Download-------------------------------
        /// <summary>
        /// Download the .doc File
        /// </summary>
        /// <param name="TaskID">Requested Task ID</param>
        /// <returns>the List of Transcription</returns>
        public Transcription Begin_HT_Doc_Download(long TaskID)
        {
            // Starts a doc download session. Any earlier session for the same task is dropped,
            // then a fresh entry at position 0 is added to the shared LstDocBuffer for
            // Download_HT_Doc_FileChunk to read.
            Transcription transcription = new Transcription();
            if (ClsConstClassHT.LstDocBuffer == null)
            {
                ClsConstClassHT.LstDocBuffer = new List<ClsHTDocDownloadBuffer>();
            }
            if (ClsConstClassHT.LstDocBuffer.Where(a => a.TaskID == TaskID).Any())
            {
                ClsConstClassHT.LstDocBuffer.Remove(ClsConstClassHT.LstDocBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault());
            }
            transcription = Get_Transcription(TaskID);
            // Folder is the task date as ddMMyyyy from Get_Transcription, so documents are looked
            // up under path_Download, then that date folder, then Doc.
            string Folder = transcription.Folder;
            string file_Path = ClsConstClass.path_Download + Folder + "\\Doc\\";
            string filename = transcription.FileName;
            #region EXTENSION_REMOVE FROM FILENAME
            // find the last index of the '.'
            int i = filename.LastIndexOf(".");
            // ignore if '.' is not present
            if (i >= 0) filename = filename.Substring(0, i);
            #endregion
            // Any file with the same base name and any extension matches. If several match, the
            // last one enumerated wins; if none match, the session gets an empty path and size 0.
            DirectoryInfo dir = new DirectoryInfo(file_Path);
            System.IO.FileInfo[] fileList = dir.GetFiles(filename + ".*");
            string fullFileName = "";
            string docFileName = "";
            long fileSize = 0;
            foreach (System.IO.FileInfo f in fileList)
            {
                fullFileName = f.FullName;
                docFileName = f.Name;
                fileSize = f.Length;
            }
            // The client receives the base name without extension and the size of the matched
            // file.
            transcription.FileName = Path.GetFileNameWithoutExtension(docFileName);
            transcription.FileSize = fileSize;
            // Data starts empty and collects each chunk that is served, so End_HT_Doc_FileDownload
            // can write a local copy.
            ClsConstClassHT.LstDocBuffer.Add(new ClsHTDocDownloadBuffer
            {
                TaskID = TaskID, FileName = transcription.FileName, FilePath = fullFileName, Folder = transcription.Folder,
                FilePosition = 0, Data = new byte[0], Status = true
            });
            return transcription;
        }

        private Transcription Get_Transcription(long TaskID)
        {
            string DictatorInitials = "";
            string DictatorFolder = "";
            WELDETECEntities db = new WELDETECEntities();
            // SingleOrDefault throws if several workflow rows share the TaskID. The dictator's
            // initials select a FolderRule whose Folder becomes Dictator_Folder; with no workflow
            // row or no rule, it stays empty.
            InhouseWorkFlow INwf = db.InhouseWorkFlows.Where(x => x.TaskID == TaskID).SingleOrDefault();
            if (INwf != null) { DictatorInitials = INwf.DictatorInitials; }
            if (DictatorInitials != "")
            {
                FolderRule folderRule = db.FolderRules.Where(x => x.Initials == DictatorInitials).SingleOrDefault();
                if (folderRule != null)
                {
                    DictatorFolder = folderRule.Folder;
                }
            }
            // Joins the workflow and task rows for this task; FirstOrDefault at the end returns
            // null when the task has no workflow row.
            var q = from I in db.InhouseWorkFlows
                    join
                   T in db.Tasks on I.TaskID equals T.TaskID
                    select new { I, T };
            q = q.Where(D => D.T.TaskID == TaskID);
            // All three date strings come from the task date: File_Date as dd-MM-yyyy, Path_Date
            // as ddMMyy and Folder as ddMMyyyy. FileSize is always 0 here, and
            // Begin_HT_Doc_Download fills it from the file on disk.
            var transcription = q.ToList().Select(G => new
            {
                fileName = G.T.fileName,
                date = G.T.date,
                DictatorInitials = G.I.DictatorInitials,
                PatientName = G.I.PatientName,
                MRN = G.I.MRN,
                DOB = G.I.DOB,
                department = G.T.department,
                DictatorFolder_ = DictatorFolder,
                FileSize_ = 0,
            }).
            AsEnumerable().Select(a => new
            {
                fileName = a.fileName,
                FileDate = a.date.Value.ToString("dd-MM-yyyy"),
                DictatoInitials = a.DictatorInitials,
                PatientName = a.PatientName,
                HospitalNo = a.MRN,
                DOB = (a.DOB != null ? a.DOB : ""),
                department = a.department,
                Path_Date = a.date.Value.ToString("ddMMyy"),
                Folder = a.date.Value.ToString("ddMMyyyy"),
                Dictator_Folder = a.DictatorFolder_,
                FileSize = a.FileSize_
            }).ToList().Select(x => new Transcription
            {
                FileName = x.fileName,
                File_Date = x.FileDate,
                DictatoInitials = x.DictatoInitials,
                PatientName = x.PatientName,
                HospitalNo = x.HospitalNo,
                DOB = x.DOB,
                Department = x.department,
                Path_Date = x.Path_Date,
                Folder = x.Folder,
                Dictator_Folder = x.Dictator_Folder,
                FileSize = x.FileSize

            }).FirstOrDefault();

            return transcription;
        }

        /// <summary>
        /// Download Next HT Doc File from FilePosition
        /// </summary>
        /// <param name="taskId">Request TaskId</param>
        /// <param name="filePosition">Request next File Position</param>
        /// <returns></returns>
        public DownloadChunk Download_HT_Doc_FileChunk(long taskId, long filePosition)
        {
            // Serves the next chunk of a doc download session. The client must ask for exactly the
            // session's current FilePosition; any other position, or no session, gets an empty
            // chunk marked as end of file.
            if (ClsConstClassHT.LstDocBuffer.Where(a => a.TaskID == taskId).Any())
            {
                ClsHTDocDownloadBuffer buf = ClsConstClassHT.LstDocBuffer.Where(a => a.TaskID == taskId).FirstOrDefault();
                if (buf.FilePosition == filePosition)
                {
                    // The whole file is read on each call. SubByteArray copies from the session
                    // position, advances it and sets Status, which is passed to the client as
                    // EndOfFile. Each chunk is also appended to the session's Data.
                    Byte[] buffer = System.IO.File.ReadAllBytes(buf.FilePath);
                    long len = 0;
                    // The first two branches differ only in len: a full chunk when more than one
                    // chunk remains, otherwise the remaining bytes. When exactly one chunk
                    // remains, the third branch sends it with EndOfFile set to true.
                    if (buffer.Length > (buf.FilePosition + ClsConstClass.Default_ArraySize))
                    {
                        len = ClsConstClass.Default_ArraySize;
                        byte[] ChunkData = SubByteArray(buf.TaskID, buffer, len);
                        buf.Data = ClsConstClass.Combine_Download(buf.Data, ChunkData);
                        DownloadChunk chunk = new DownloadChunk();
                        chunk.Data = ChunkData;
                        chunk.EndOfFile = buf.Status;
                        return chunk;
                    }
                    else if (buffer.Length < (buf.FilePosition + ClsConstClassHT.Default_ArraySize))
                    {
                        len = buffer.Length - buf.FilePosition;
                        byte[] ChunkData = SubByteArray(buf.TaskID, buffer, len);
                        buf.Data = ClsConstClass.Combine_Download(buf.Data, ChunkData);
                        DownloadChunk chunk = new DownloadChunk();
                        chunk.Data = ChunkData;
                        chunk.EndOfFile = buf.Status;
                        return chunk;
                    }
                    else
                    {
                        len = ClsConstClass.Default_ArraySize;
                        byte[] ChunkData = SubByteArray(buf.TaskID, buffer, len);
                        buf.Data = ClsConstClass.Combine_Download(buf.Data, ChunkData);
                        DownloadChunk chunk = new DownloadChunk();
                        chunk.Data = ChunkData;
                        chunk.EndOfFile = true;
                        return chunk;
                    }
                }
                else
                {
                    byte[] retVal = new Byte[0];
                    DownloadChunk chunk = new DownloadChunk();
                    chunk.Data = retVal;
                    chunk.EndOfFile = true;
                    return chunk;
                }
            }
            else
            {
                byte[] retVal = new Byte[0];
                DownloadChunk chunk = new DownloadChunk();
                chunk.Data = retVal;
                chunk.EndOfFile = true;
                return chunk;
            }
        }

        /// <summary>
        /// Gets The TaskId Buffer, position and length to get the Buffer Array.
        /// </summary>
        /// <param name="byteArray">Buffer Array of the .doc file</param>
        /// <param name="len">Length of the buffer to take</param>
        /// <returns>Buffer Array</returns>
        public byte[] SubByteArrayHTDoc(byte[] byteArray, long len)
        {
            // Keeps its offset and end flag in static fields on ClsConstClass instead of in a
            // per-task session, so it holds only one document position at a time across all
            // callers.
            byte[] temp;
            if (ClsConstClass.FilePosition_Download_HT_Doc < byteArray.Length)
            {
                if (byteArray.Length >= (ClsConstClass.FilePosition_Download_HT_Doc + ClsConstClass.Default_ArraySize))
                {
                    temp = new byte[len];
                    Array.Copy(byteArray, ClsConstClass.FilePosition_Download_HT_Doc, temp, 0, len);
                    ClsConstClass.FilePosition_Download_HT_Doc += ClsConstClass.Default_ArraySize;
                    if (byteArray.Length == (ClsConstClass.FilePosition_Download_HT_Doc + ClsConstClass.Default_ArraySize))
                    {
                        ClsConstClass.status_Download_HT_Doc = true;
                    }
                    else
                    {
                        ClsConstClass.status_Download_HT_Doc = false;
                    }
                    return temp;
                }
                else
                {
                    long usedLength = byteArray.Length - ClsConstClass.FilePosition_Download_HT_Doc;
                    temp = new byte[usedLength];
                    Array.Copy(byteArray, ClsConstClass.FilePosition_Download_HT_Doc, temp, 0, usedLength);
                    ClsConstClass.FilePosition_Download_HT_Doc += usedLength;
                    ClsConstClass.status_Download_HT_Doc = true;
                    return temp;
                }
            }
            else
            {
                temp = new byte[0];
                return temp;
            }
        }

        /// <summary>
        /// Get the MD5 Hash Value after Download has finished
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public string End_HT_Doc_FileDownload(long taskId)
        {
            try
            {
                // Writes the chunks collected in the session to a local copy, then hashes the
                // source file at FilePath, not the collected bytes, for the client to compare with
                // what it received.
                if (ClsConstClassHT.LstDocBuffer.Where(a => a.TaskID == taskId).Any())
                {
                    ClsHTDocDownloadBuffer buffer = ClsConstClassHT.LstDocBuffer.Where(a => a.TaskID == taskId).FirstOrDefault();
                    Download_LocalHTDoc(buffer.FileName, buffer.Folder, buffer.Data);
                    Byte[] fileData = System.IO.File.ReadAllBytes(buffer.FilePath);
                    return ClsConstClass.MD5SHA1(fileData);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                // The session is removed whether hashing succeeded, failed or threw, so each
                // download needs a new Begin_HT_Doc_Download. Remove with no matching entry does
                // nothing.
                try
                {
                    ClsConstClassHT.LstDocBuffer.Remove(ClsConstClassHT.LstDocBuffer.Where(x => x.TaskID == taskId).FirstOrDefault());
                }
                catch { }
            }
        }

        public void Download_LocalHTDoc(string filename, string folder, byte[] Data)
        {
            // find the last index of the '.'
            int i = filename.LastIndexOf(".");
            // ignore if '.' is not present
            if (i >= 0) filename = filename.Substring(0, i);
            // The copy goes under TEST_PATH_HT_DOC and folder, named as the base name plus .doc.
            // The folder is created on first use, and WriteAllBytes replaces an existing file of
            // that name.
            string local = ClsConstClass.TEST_PATH_HT_DOC + @"\" + folder;
            if (!System.IO.Directory.Exists(local)) System.IO.Directory.CreateDirectory(local);
            string filePath = local + @"\" + filename + ".doc";
            File.WriteAllBytes(filePath, Data);
        }

        /// <summary>
        /// Starts HT Document Upload Procedure.
        /// </summary>
        /// <param name="UserID">Current logged User ID</param>
        /// <param name="TaskId">TaskId of InhouseWorkFlow</param>
        /// <returns></returns>
        public bool BeginDocUpload(int UserID, int TaskId)
        {
            // Starts an upload session for a finished document. For non-QC2 users the task's
            // single active HomeTrans row must be theirs. For QC2 users the workflow must be
            // waiting for QC2 and claimed by them. In both cases Get_FileStatus must accept the
            // workflow status for the user's role.
            if (ClsConstClassHT.LstHTBuffer == null)
            {
                ClsConstClassHT.LstHTBuffer = new List<ClsHTBuffer>();
            }
            WELDETECEntities db = new WELDETECEntities();
            int Role = db.Users.Where(x => x.ID == UserID).Select(p => p.Role).FirstOrDefault().ToInt();
            if (Role != ClsConstClass.QC2)
            {
                //if file complies with the taskid and userid, and task is allocated to the user
                HomeTran HT = db.HomeTrans.Where(x => x.TaskID == TaskId && x.Active == ClsConstClassHT.HomeTrans_Active).SingleOrDefault();
                if (HT != null)
                {
                    bool FileStatus;
                    FileStatus = Get_FileStatus(TaskId, UserID);
                    if (UserID == HT.UserID && FileStatus == true)
                    {
                        // Any earlier session for this task is replaced by an empty buffer at
                        // position 0, so a restarted upload begins from scratch.
                        ClsConstClassHT.LstHTBuffer.Remove(ClsConstClassHT.LstHTBuffer.Where(x => x.TaskID == TaskId).FirstOrDefault());
                        ClsConstClassHT.LstHTBuffer.Add(new ClsHTBuffer { Position = 0, Buffer = new byte[0], TaskID = TaskId, UserID = UserID });
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                //if file complies with the taskid and userid, and task is allocated to the user
                InhouseWorkFlow workflow = db.InhouseWorkFlows.Where(x => x.TaskID == TaskId && x.WorkStatus == ClsConstClassHT.ReadyFor_QC2 && x.QC2 == UserID).SingleOrDefault();
                // The QC2 claim checked here is the one GetHTFilesQC2 writes when it lists the
                // file.
                if (workflow != null)
                {
                    bool FileStatus;
                    FileStatus = Get_FileStatus(TaskId, UserID);
                    if (UserID == workflow.QC2 && FileStatus == true)
                    {
                        ClsConstClassHT.LstHTBuffer.Remove(ClsConstClassHT.LstHTBuffer.Where(x => x.TaskID == TaskId).FirstOrDefault());
                        ClsConstClassHT.LstHTBuffer.Add(new ClsHTBuffer { Position = 0, Buffer = new byte[0], TaskID = TaskId, UserID = UserID });
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Get the File Status based on Role
        /// </summary>
        /// <param name="TaskID">Requested TaskID</param>
        /// <param name="UserID">Current logged User ID</param>
        /// <returns>True/False</returns>
        private bool Get_FileStatus(int TaskID, int UserID)
        {
            int Status = 0;
            // GetUserRole gives 0 for an unknown user; 0 and every role other than MLS, QA and QC
            // fall through to the QC2 rule below.
            int Role = GetUserRole(UserID);
            WELDETECEntities db = new WELDETECEntities();
            InhouseWorkFlow InWf = db.InhouseWorkFlows.Where(b => b.TaskID == TaskID).SingleOrDefault();
            if (InWf != null)
            {
                Status = InWf.WorkStatus.Value;
                bool VoiceStatus = false;
                // Allowed statuses by role: MLS only ReadyFor_MLS; QA either ReadyFor_MLS or
                // ReadyFor_QA, so QA can also take first-stage work; QC only ReadyFor_QC; every
                // other role only ReadyFor_QC2. A missing workflow row gives false.
                if (Role == ClsConstClassHT.MLS)
                {
                    if (Status == ClsConstClassHT.ReadyFor_MLS)
                    { VoiceStatus = true; }
                    else
                    { VoiceStatus = false; }
                }
                else if (Role == ClsConstClassHT.QA)
                {
                    if (Status == ClsConstClassHT.ReadyFor_MLS || Status == ClsConstClassHT.ReadyFor_QA)
                    { VoiceStatus = true; }
                    else
                    { VoiceStatus = false; }
                }
                else if (Role == ClsConstClassHT.QC)
                {
                    if (Status == ClsConstClassHT.ReadyFor_QC)
                    { VoiceStatus = true; }
                    else
                    { VoiceStatus = false; }
                }
                else
                {
                    if (Status == ClsConstClassHT.ReadyFor_QC2)
                    { VoiceStatus = true; }
                    else
                    { VoiceStatus = false; }
                }
                return VoiceStatus;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Get the User Role
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <returns>User Role</returns>
        public int GetUserRole(int UserID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // Returns 0 when the user does not exist; SingleOrDefault throws if the ID appears
            // twice.
            User user = db.Users.Where(b => b.ID == UserID).SingleOrDefault();
            if (user != null)
            {
                return user.Role.Value;
            }
            else {
                return 0;
            }
        }
        /// <summary>
        /// Get the User Login ID
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <returns>Login ID</returns>
        public string GetUser(int UserID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // Save_HT_Local uses this Name as a folder name. An unknown user gives an empty
            // string.
            User user = db.Users.Where(b => b.ID == UserID).SingleOrDefault();
            if (user != null)
            {
                return user.Name;
            }
            else {
                return "";
            }
        }

        /// <summary>
        /// Appends one uploaded chunk to the task's session. FilePosition must be greater than the
        /// byte count already held, and the position then becomes the total received. Example:
        /// after a 4,096 byte chunk Position is 4,096, so the next call must pass more than 4,096.
        /// A repeated or backward position discards the whole session and returns false, so the
        /// client must call BeginDocUpload again.
        /// </summary>
        public bool UploadDocChunk(int TaskID, byte[] Data, int FilePosition)
        {
            try
            {
                if (ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).Any())
                {
                    ClsHTBuffer buffer = ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).FirstOrDefault();
                    if (buffer.Position < FilePosition)
                    {
                        buffer.Buffer = ClsConstClassHT.Combine(buffer.Buffer, Data);
                        buffer.Position = buffer.Buffer.Length;
                        return true;
                    }
                    else
                    {
                        ClsConstClassHT.LstHTBuffer.Remove(ClsConstClassHT.LstHTBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault());
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception while appending also drops the session.
                ClsConstClassHT.LstHTBuffer.Remove(ClsConstClassHT.LstHTBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault());
                return false;
            }
        }


        public bool EndDocUpload(int TaskID, string Hash, HTDemo Demo, Acc Acc_)
        {
            string LocalHash = "";
            int UserID = 0, Role;
            try
            {
                if (ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).Any())
                {
                    // The assembled buffer is hashed with MD5SHA1 and must equal the client's
                    // Hash. On a mismatch the method returns false, and the finally block discards
                    // the upload.
                    LocalHash = ClsConstClassHT.MD5SHA1(ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).Select(a => a.Buffer).FirstOrDefault());
                    if (LocalHash == Hash)
                    {
                        // UserID comes from the session, so the role belongs to the user who began
                        // the upload.
                        UserID = ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).Select(a => a.UserID).FirstOrDefault();
                        Role = GetUserRole(UserID);
                        DataTable dt = new DataTable();
                        String fileName = "";
                        String Folder = "";
                        // The role picks where the file name and folder come from: the active
                        // HomeTrans row for most roles, or the workflow row for QC2, who have no
                        // HomeTrans row. No row means false.
                        if (Role != ClsConstClassHT.QC2)
                        {
                            dt = GetFileInfo(TaskID);
                        }
                        else {
                            dt = GetFileInfoQC2(TaskID);
                        }
                        if (dt.Rows.Count == 0) { return false; }
                        fileName = dt.Rows[0]["FileName"].ToString();
                        Folder = dt.Rows[0]["Folder"].ToString();
                        // The document is stored as the base file name plus .doc under path_, then
                        // Folder, then Doc, replacing any earlier version.
                        String Local_Path = ClsConstClass.path_ + @"\" + Folder + @"\" + "Doc";
                        if (!System.IO.Directory.Exists(Local_Path)) System.IO.Directory.CreateDirectory(Local_Path);
                        fileName = Path.GetFileNameWithoutExtension(fileName);
                        fileName = fileName + ".doc";
                        String filePath = Local_Path + @"\" + fileName;
                        System.IO.File.WriteAllBytes(filePath, ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).Select(a => a.Buffer).FirstOrDefault());
                        // Save_HT_Local and Update_Inhouse both look up this session in
                        // LstHTBuffer, so they must run before the finally block removes it.
                        Save_HT_Local(TaskID, Role, fileName, Folder);
                        WELDETECEntities db = new WELDETECEntities();
                        // The allotment is closed as finished and no longer active, which drops it
                        // from GetHTFiles. The return value then depends only on Update_Inhouse.
                        HomeTran ht = db.HomeTrans.Where(b => b.TaskID == TaskID && b.Active == ClsConstClassHT.HomeTrans_Active).SingleOrDefault();
                        if (ht != null)
                        {
                            ht.Status = ClsConstClassHT.HomeTrans_Finished;
                            ht.Active = ClsConstClassHT.HomeTrans_Over;
                            db.SaveChanges();
                        }
                        return Update_Inhouse(TaskID, Demo, Acc_) == 1;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                try
                {
                    ClsConstClassHT.LstHTBuffer.Remove(ClsConstClassHT.LstHTBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault());
                }
                catch { }
            }
        }

        /// <summary>
        /// Put the File into Local Directory
        /// </summary>
        /// <param name="TaskID">Requested TaskID</param>
        /// <param name="Role">Requested User Role</param>
        /// <param name="FileName">InhouseWorkflows Filename</param>
        /// <param name="Folder">InhouseWorkflows Folder</param>
        public void Save_HT_Local(long TaskID, int Role, string FileName, string Folder)
        {
            try
            {
                // Keeps a second copy under HTpath_, then Folder, then a role folder (MLS, QA, QC,
                // or QC2 for any other role), then the user name. Errors are swallowed, so a
                // failed copy does not stop EndDocUpload.
                if (ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).Any())
                {
                    ClsHTBuffer buf = ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).FirstOrDefault();
                    String RoleFolder = "";
                    if (Role == ClsConstClass.MLS)
                    {
                        RoleFolder = "MLS";
                    }
                    else if (Role == ClsConstClass.QA)
                    {
                        RoleFolder = "QA";
                    }
                    else if (Role == ClsConstClass.QC)
                    {
                        RoleFolder = "QC";
                    }
                    else
                    {
                        RoleFolder = "QC2";
                    }
                    String UserName = GetUser(buf.UserID);
                    String Local_Path = ClsConstClass.HTpath_ + @"\" + Folder + @"\" + RoleFolder + @"\" + UserName;
                    if (!System.IO.Directory.Exists(Local_Path)) System.IO.Directory.CreateDirectory(Local_Path);
                    String filePath = Local_Path + @"\" + FileName;
                    System.IO.File.WriteAllBytes(filePath, buf.Buffer);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Update the Task status in Tables.
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="Demo"></param>
        /// <param name="Acc_"></param>
        /// <returns></returns>
        public int Update_Inhouse(int TaskID, HTDemo Demo, Acc Acc_)
        {
            // Picks the next workflow status from the uploader's role and, for QC roles,
            // Acc_.FinishedStatus. It then writes demographics, stage attribution, audit and
            // follow-up rows with one SaveChanges. Role stays 0 without a session, which takes the
            // final else branch and sends the file to QA.
            int status = 0, Role = 0, UserID = 0;
            if (ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).Any())
            {
                UserID = ClsConstClassHT.LstHTBuffer.Where(a => a.TaskID == TaskID).Select(a => a.UserID).FirstOrDefault();
                Role = GetUserRole(UserID);
            }
            // MLS sends to QA and QA sends to QC. QC sends to FR, QC2 or Finished depending on
            // FinishedStatus; QC2 sends to FR or Finished. Example: a QC user with FinishedStatus
            // File_QC2 sets ReadyFor_QC2, which GetHTFilesQC2 then offers.
            if (Role == ClsConstClassHT.MLS)
            {
                status = ClsConstClassHT.ReadyFor_QA;
            }
            else if (Role == ClsConstClassHT.QA)
            {
                status = ClsConstClassHT.ReadyFor_QC;
            }
            else if (Role == ClsConstClassHT.QC)
            {
                if (Acc_.FinishedStatus == ClsConstClassHT.File_FR)
                {
                    status = ClsConstClassHT.ReadyFor_FR;
                }
                else if (Acc_.FinishedStatus == ClsConstClassHT.File_QC2)
                {
                    status = ClsConstClassHT.ReadyFor_QC2;
                }
                else
                {
                    status = ClsConstClassHT.Finished;
                }
            }
            else if (Role == ClsConstClassHT.QC2)
            {
                if (Acc_.FinishedStatus == ClsConstClassHT.File_FR)
                {
                    status = ClsConstClassHT.ReadyFor_FR;
                }
                else
                {
                    status = ClsConstClassHT.Finished;
                }
            }
            else
            {
                status = ClsConstClassHT.ReadyFor_QA;
            }
            WELDETECEntities db = new WELDETECEntities();
            InhouseWorkFlow INfw = db.InhouseWorkFlows.Where(b => b.TaskID == TaskID).SingleOrDefault();
            if (INfw != null)
            {
                // Demographics from the client overwrite the stored ones, and every claim flag is
                // cleared, so the file returns to the pool for the next stage's users.
                INfw.PatientName = Demo.PatientName;
                INfw.DOB = Demo.DOB;
                INfw.MRN = Demo.MRN;
                INfw.DictatorInitials = Demo.DictatorInitials;
                INfw.Inuse = ClsConstClassHT.NotInuse;
                INfw.Allotted = ClsConstClassHT.NotAlloted;
                INfw.AutoSaved = ClsConstClassHT.AutoSaved_No;
                INfw.HomeTrans = ClsConstClassHT.HomeTransFile_False;
                INfw.AutoSavedUser = 0;
                INfw.WorkStatus = status;
                if (Role == ClsConstClassHT.MLS)
                {
                    INfw.MLS = UserID;
                    INfw.MLSLC = Demo.LC;
                    INfw.MLSDate = DateTime.Now;
                }
                else if (Role == ClsConstClassHT.QA)
                {
                    // When the QA user is also the recorded MLS user, both stages are stamped with
                    // this user's LC and time.
                    if (INfw.MLS != UserID)
                    {
                        INfw.QA = UserID;
                        INfw.QALC = Demo.LC;
                        INfw.QADate = DateTime.Now;
                    }
                    else
                    {
                        INfw.MLS = UserID;
                        INfw.MLSLC = Demo.LC;
                        INfw.MLSDate = DateTime.Now;
                        INfw.QA = UserID;
                        INfw.QALC = Demo.LC;
                        INfw.QADate = DateTime.Now;
                    }
                }
                else if (Role == ClsConstClassHT.QC)
                {
                    INfw.QC = UserID;
                    INfw.QCLC = Demo.LC;
                    INfw.QCDate = DateTime.Now;
                }
                else if (Role == ClsConstClassHT.QC2)
                {
                    INfw.QC2 = UserID;
                    INfw.QC2LC = Demo.LC;
                    INfw.QC2Date = DateTime.Now;
                }
                int AuditedUserID = 0, AuditType = 0;
                // QC and QC2 submissions audit the previous stage: QC grades the recorded QA user
                // and QC2 grades the recorded QC user. Grave, Major, Minor, Comments and Accuracy
                // come from Acc_, and the remark fields start empty. GetAccuracyReport reads these
                // rows.
                if (Role == ClsConstClassHT.QC || Role == ClsConstClassHT.QC2)
                {
                    if (Role == ClsConstClassHT.QC)
                    {
                        AuditedUserID = INfw.QA.ToInt();
                        AuditType = ClsConstClassHT.QA;
                    }
                    else if (Role == ClsConstClassHT.QC2)
                    {
                        AuditedUserID = INfw.QC.ToInt();
                        AuditType = ClsConstClassHT.QC;
                    }
                    HomeTransAudit audit = new HomeTransAudit();
                    audit.TaskID = TaskID;
                    audit.FileName = INfw.FileName;
                    audit.Date = DateTime.Now;
                    audit.AuditType = AuditType;
                    audit.UserID = AuditedUserID;
                    audit.AuditUserID = UserID;
                    audit.Grave = Acc_.Grave;
                    audit.Major = Acc_.Major;
                    audit.Minor = Acc_.Minor;
                    audit.Comments = Acc_.Comments;
                    audit.Accuracy = Acc_.Accuracy;
                    audit.PM_Remarks = "";
                    audit.GM_Approval = "";
                    db.HomeTransAudits.Add(audit);
                }
                // ReadyFor_FR queues an FR list entry with no user yet and pending status, copying
                // file details from the workflow. Finished instead marks the task Ready.
                if (status == ClsConstClassHT.ReadyFor_FR)
                {
                    FRFileList Fr = new FRFileList();
                    Fr.TaskID = TaskID;
                    Fr.UserID = 0;
                    Fr.Date = INfw.Date;
                    Fr.AllotmentDate = DateTime.Now;
                    Fr.Folder = INfw.Folder;
                    Fr.FileName = INfw.FileName;
                    Fr.Duration = INfw.Duration;
                    Fr.Priority = INfw.Priority;
                    Fr.Status = ClsConstClass.FR_Pending;
                    Fr.Active = ClsConstClass.FR_Active;
                    db.FRFileLists.Add(Fr);
                }
                else if (status == ClsConstClassHT.Finished)
                {
                    Task task = db.Tasks.SingleOrDefault(b => b.TaskID == TaskID);
                    if (task != null)
                    {
                        task.status = ClsConstClassHT.Ready;
                    }
                }
                // Every change above is saved together. 1 means saved; 0 means the save failed or
                // the workflow row was missing.
                try
                {
                    db.SaveChanges();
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
        /// Get the Filename and Folder for QC2
        /// </summary>
        /// <param name="TaskID">Requested TaskID</param>
        /// <returns>DataTable(FileName, Folder)</returns>
        public DataTable GetFileInfoQC2(long TaskID)
        {
            // Returns a table with one row for the workflow's file, or with no rows if the
            // workflow row is missing. The column names match what EndDocUpload reads.
            WELDETECEntities db = new WELDETECEntities();
            InhouseWorkFlow Hs = db.InhouseWorkFlows.Where(b => b.TaskID == TaskID).SingleOrDefault();
            DataTable dt = new DataTable();
            dt.Columns.Add("FileName", typeof(string));
            dt.Columns.Add("Folder", typeof(string));
            if (Hs != null)
            {
                dt.Rows.Add(new Object[] { Hs.FileName, Hs.Folder });
            }
            return dt;
        }
        public DataTable GetFileInfo(long TaskID)
        {
            WELDETECEntities db = new WELDETECEntities();
            InhouseWorkFlow Hs = db.InhouseWorkFlows.Where(b => b.TaskID == TaskID).SingleOrDefault();
            DataTable dt = new DataTable();
            dt.Columns.Add("FileName", typeof(string));
            dt.Columns.Add("Folder", typeof(string));
            // Rows come from active HomeTrans entries for the task, so a task with no active
            // allotment yields an empty table and EndDocUpload returns false.
            var q = from x in db.HomeTrans
                    where x.TaskID == TaskID && x.Active == ClsConstClassHT.HomeTrans_Active
                    select new { x.FileName, x.Folder };
            foreach (var a in q)
            {
                dt.Rows.Add(new Object[] { a.FileName, a.Folder });
            }
            return dt;
        }

        //-------------------------------AccuracyReport-------------------------//
        /// <summary>
        /// Get the Accuracy Report
        /// </summary>
        /// <param name="UserID">Request UserID</param>
        /// <param name="DtFrom">StartingDate</param>
        /// <param name="DtTo">EndingDate</param>
        /// <returns>List of AccuracyReport</returns>
        public List<AccuracyRpt> GetAccuracyReport(int UserID, DateTime DtFrom, DateTime DtTo)
        {
            DateTime DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            DateTime DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            WELDETECEntities db = new WELDETECEntities();

            // Lists audits in which the given user was the one graded, over whole days from DtFrom
            // to DtTo. SLNO numbers rows from 1 in the order returned, and dates are shown as
            // dd/MM/yyyy.
            var report = db.HomeTransAudits.Where(b => b.UserID == UserID && b.Date >= DtStart && b.Date <= DtEnd).
                Select(a => new
                {
                    TaskID = a.TaskID,
                    FileName = a.FileName,
                    Date = a.Date,
                    Grave = a.Grave,
                    Major = a.Major,
                    Minor = a.Minor,
                    Accuracy = a.Accuracy,
                    Comments = a.Comments,
                    PM_Remarks = a.PM_Remarks,
                    GM_Approval = a.GM_Approval
                }).ToList().
                Select((x, index) => new
                {
                    SLNO = index + 1,
                    TaskID = x.TaskID.Value,
                    FileName = x.FileName,
                    date = x.Date.Value.ToString("dd/MM/yyyy"),
                    Grave = x.Grave.Value,
                    Major = x.Major.Value,
                    Minor = x.Minor.Value,
                    Accuracy = x.Accuracy.Value,
                    Comments = x.Comments,
                    PM_Remarks = x.PM_Remarks,
                    GM_Approval = x.GM_Approval
                }).ToList().Select(x => new AccuracyRpt
                {
                    SLNO = x.SLNO,
                    TaskID = x.TaskID,
                    FileName = x.FileName,
                    Date = x.date,
                    Grave = x.Grave,
                    Major = x.Major,
                    Minor = x.Minor,
                    Accuracy = x.Accuracy,
                    Comments = x.Comments,
                    PM_Remarks = x.PM_Remarks,
                    GM_Approval = x.GM_Approval
                }).ToList();

            return report;
        }

        //ThemeCode-----------
        /// <summary>
        /// Gets the Specified Range of Theme ID records
        /// </summary>
        /// <param name="MaxThemeID">Top Themme Status</param>
        /// <returns></returns>
        public List<HTThemes> GetHTThemes(int MaxThemeID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // Returns only themes whose ThemeID is above MaxThemeID, so a client can pass its
            // highest known ID and receive just the newer themes. Passing 0 returns every theme
            // with a positive ID.
            List<HTThemes> Themes = db.ThemeHomeTrans.Where(a => a.ThemeID > MaxThemeID).Select(x => new HTThemes
            {
                ThemeID = x.ThemeID,
                ThemeName = x.ThemeName,
                BsrwColor = x.BsrwColor,
                PnlColor = x.PnlColor,
                BtnColor = x.BtnColor,
                LblFColor = x.LblFColor,
                GrdBColor = x.GrdBColor,
                GrdFColor = x.GrdFColor,
                AGrdBColor = x.AGrdBColor,
                AGrdFColor = x.AGrdFColor,
                ImageName = x.ImageName,
                DefaultStatus = x.DefaultStatus.Value
            }).ToList();
            return Themes;
        }
        /// <summary>
        /// Gets the Version Values for Latest Version and Default Themeid
        /// </summary>
        /// <returns></returns>
        public HTCurrentVersion GetVersion()
        {
            WELDETECEntities db = new WELDETECEntities();
            // Reads the first CurrentVersion row and the first theme flagged with DefaultStatus 1.
            // Each value is read with FirstOrDefault and then converted with ToInt.
            return new HTCurrentVersion
            {
                CurrentVersion = db.HTVersions.Select(a => a.CurrentVersion).FirstOrDefault().ToInt(),
                DefaultThemeID = db.ThemeHomeTrans.Where(x => x.DefaultStatus == 1).Select(a => a.ThemeID).FirstOrDefault().ToInt()
            };
        }
        /// <summary>
        /// Checks the given User Status to check whether thems has to be applied one the system.
        /// </summary>
        /// <param name="UserID">Requeted User</param>
        /// <returns>True/False</returns>
        public bool Theme_Applicable(int UserID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // Themes apply for any Theme value that converts to something other than 0.
            int ThemeStatus = db.Users.Where(x => x.ID == UserID).Select(a => a.Theme).FirstOrDefault().ToInt();
            if (ThemeStatus == 0) { return false; }
            else { return true; }
        }

        /// <summary>
        /// Start accepting the themes as file
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <param name="Filename">Theme File to be Uploaded</param>
        /// <returns>True/False</returns>
        public bool BeginImgUpload(int UserID, string Filename)
        {
            // Starts a theme image transfer keyed by user and file name. UploadImgChunk then reads
            // the image from FALCON_THEME and returns it to the client in chunks. An existing
            // session for the same pair is replaced.
            try
            {
                if (ClsConstClassHT.LstImgBuffer == null)
                {
                    ClsConstClassHT.LstImgBuffer = new List<ClsHTThemeImage>();
                }
                if (ClsConstClassHT.LstImgBuffer.Where(a => a.UserID == UserID && a.FileName == Filename).Any())
                {
                    ClsConstClassHT.LstImgBuffer.Remove(ClsConstClassHT.LstImgBuffer.Where(a => a.UserID == UserID && a.FileName == Filename).FirstOrDefault());
                }
                try
                {
                    ClsConstClassHT.LstImgBuffer.Add(new ClsHTThemeImage
                    {
                        UserID = UserID,
                        FileName = Filename,
                        FilePosition = 0,
                        Data = new byte[0],
                        Status = false
                    });
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the Image chunk and status
        /// </summary>
        /// <param name="UserID">Requested User</param>
        /// <param name="Filename">Filename not Path</param>
        /// <param name="FilePosition">Current File Position</param>
        /// <returns>DownloadChunk(Data, EndOfFile)</returns>
        public DownloadChunk UploadImgChunk(int UserID, string Filename, int FilePosition)
        {
            if (ClsConstClassHT.LstImgBuffer.Where(a => a.UserID == UserID && a.FileName == Filename).Any())
            {
                try
                {
                    ClsHTThemeImage buffer = ClsConstClassHT.LstImgBuffer.Where(a => a.UserID == UserID && a.FileName == Filename).FirstOrDefault();
                    // The client must ask for exactly the session's FilePosition; any other
                    // position gets an empty final chunk and leaves the session unchanged.
                    if (buffer.FilePosition == FilePosition)
                    {
                        // Only a bare file name is accepted, so the read stays inside the
                        // FALCON_THEME folder; anything else ends the transfer with an empty
                        // chunk.
                        if (!IsPlainFileName(Filename))
                        {
                            return new DownloadChunk { Data = new byte[0], EndOfFile = true };
                        }
                        Byte[] ImageData = System.IO.File.ReadAllBytes(ClsConstClassHT.FALCON_THEME + Filename);
                        long len = 0;
                        // Example with a 10,000 byte image and a chunk size of 4,096: reads at 0
                        // and 4,096 return full chunks with Status false. The read at 8,192 takes
                        // the tail branch and returns 1,808 bytes with Status true.
                        if (ImageData.Length > (buffer.FilePosition + ClsConstClass.Default_ArraySize))
                        {
                            len = ClsConstClass.Default_ArraySize;
                        }
                        else
                        {
                            len = ImageData.Length - buffer.FilePosition;
                        }
                        byte[] temp, retVal;
                        if (buffer.FilePosition < ImageData.Length)
                        {
                            if (ImageData.Length >= (buffer.FilePosition + ClsConstClass.Default_ArraySize))
                            {
                                temp = new byte[len];
                                Array.Copy(ImageData, buffer.FilePosition, temp, 0, len);
                                buffer.FilePosition += ClsConstClass.Default_ArraySize;
                                if (ImageData.Length == buffer.FilePosition)
                                {
                                    buffer.Status = true;
                                }
                                else
                                {
                                    buffer.Status = false;
                                }
                                retVal = temp;
                            }
                            else
                            {
                                long usedLength = ImageData.Length - buffer.FilePosition;
                                temp = new byte[usedLength];
                                Array.Copy(ImageData, buffer.FilePosition, temp, 0, usedLength);
                                buffer.FilePosition += usedLength;
                                buffer.Status = true;
                                retVal = temp;
                            }
                        }
                        else
                        {
                            temp = new byte[0];
                            return new DownloadChunk { Data = temp, EndOfFile = true };
                        }
                        // Each chunk sent is appended to Data, so EndImgUpload can hash exactly
                        // what was served. Any error while reading ends the transfer with an empty
                        // chunk.
                        buffer.Data = ClsConstClass.Combine_Download(buffer.Data, retVal);
                        DownloadChunk chunk = new DownloadChunk();
                        chunk.Data = retVal;
                        chunk.EndOfFile = buffer.Status;
                        return chunk;
                    }
                    else
                    {
                        Byte[] retVal = new Byte[0];
                        DownloadChunk chunk = new DownloadChunk();
                        chunk.Data = retVal;
                        chunk.EndOfFile = true;
                        return chunk;
                    }
                }
                catch
                {
                    Byte[] retVal = new Byte[0];
                    DownloadChunk chunk = new DownloadChunk();
                    chunk.Data = retVal;
                    chunk.EndOfFile = true;
                    return chunk;
                }
            }
            else
            {
                Byte[] retVal = new Byte[0];
                DownloadChunk chunk = new DownloadChunk();
                chunk.Data = retVal;
                chunk.EndOfFile = true;
                return chunk;
            }
        }

        private static bool IsPlainFileName(string name)
        {
            // Path.GetFileName returns the name unchanged only when it has no directory part, so
            // the equality rules out separators; empty, . and .. are rejected separately.
            return !string.IsNullOrEmpty(name) && name != "." && name != ".." && Path.GetFileName(name) == name;
        }

        /// <summary>
        /// Accepts the Hash value for End of File
        /// </summary>
        /// <param name="UserID">Requested UserID</param>
        /// <param name="Filename">Requested Filename</param>
        /// <param name="Hash">MD5 Hash</param>
        /// <returns>True/False</returns>
        public bool EndImgUpload(int UserID, string Filename, string Hash)
        {
            string LocalHash = "";
            try
            {
                if (ClsConstClassHT.LstImgBuffer.Where(a => a.UserID == UserID && a.FileName == Filename).Any())
                {
                    // Hashes the bytes served during this session and compares them with the
                    // client's hash. The finally block removes the session whatever the outcome,
                    // so each transfer needs a new BeginImgUpload.
                    LocalHash = ClsConstClassHT.MD5SHA1(ClsConstClassHT.LstImgBuffer.Where(a => a.UserID == UserID && a.FileName == Filename).Select(a => a.Data).FirstOrDefault());
                    if (LocalHash == Hash)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                try
                {
                    ClsConstClassHT.LstImgBuffer.Remove(ClsConstClassHT.LstImgBuffer.Where(x => x.UserID == UserID && x.FileName == Filename).FirstOrDefault());
                }
                catch { }
            }
        }
    }

}
