/*
 * Handles users, task status changes, and chunked uploads and downloads over the WELDETECEntities
 * context. An upload goes BeginFileUpload, then UploadFileChunk once per chunk, then
 * EndFileUpload. These three share a ClsUploadBuffer in ClsConstClass.LstUploadBuffer, keyed by
 * TaskID. EndFileUpload writes that buffer to disk, checks its MD5 and size, and turns it into an
 * InhouseWorkFlow row. The plain download path goes BeginFileDownload, DownloadFileChunk,
 * EndFileDownload and shares one set of static ClsConstClass fields, so it tracks a single
 * download at a time; the FR document and audio paths keep one entry per task in LstFRDBuffer and
 * LstFRABuffer instead. Most failures are caught, written through Enter_Log, and reported to the
 * caller as 0, -1, false, an empty string or an empty chunk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Data;
using System.IO;
using System.Security.Cryptography;

namespace SelmeLor
{
    public partial class ClsDB
    {

        #region FR User Management

        /// <summary>
        /// Inserts a User row with Role ClsConstClass.FR and all numeric settings (Target,
        /// DirectUpload, HomeTrans, HTMinutes, Status) at 0, storing the password string as passed.
        /// The method itself does not check for an existing user with the same name.
        /// </summary>
        public void AddFR(string User, string Pasword)
        {
            using (WELDETECEntities entities = new WELDETECEntities())
            {
                SelmeLor.User obj = new SelmeLor.User { Name = User, Password = Pasword, Role = ClsConstClass.FR, Target=0, DirectUpload=0, HomeTrans=0, HTMinutes=0, Status=0 };
                entities.Users.Add(obj);
                entities.SaveChanges();
            }
        }

        /// <summary>
        /// Replaces the password of the user with this ID; an unknown ID is a silent no-op.
        /// SingleOrDefault throws if more than one row has the ID.
        /// </summary>
        public void UpdateFRPassword(int UsrID,string Password)
        {
            using (WELDETECEntities entities = new WELDETECEntities())
            {
                User obj = entities.Users.SingleOrDefault(x => x.ID == UsrID);

                if (obj != null)
                {
                    obj.Password = Password;
                    entities.SaveChanges();
                }
            }
        }

        #endregion

        #region FR Server Task only

        /// <summary>
        /// Moves the task to Status_Ready, not Status_Complete; if no task has this ID, nothing is
        /// saved.
        /// </summary>
        public void CompleteTaskFR(long TaskID)
        {
            using (WELDETECEntities entities = new WELDETECEntities())
            {
                Task TaskDet = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID);

                if (TaskDet != null)
                {
                    TaskDet.status = ClsConstClass.Status_Ready;
                    entities.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Readies the task and finishes its FR file-list row, committing both in one SaveChanges.
        /// Returns 1 when the save succeeds and 0 when it throws; if neither row exists there is
        /// nothing to write and the result is still 1.
        /// </summary>
        public int CompleteTaskFR_(long TaskID)
        {
            using (WELDETECEntities entities = new WELDETECEntities())
            {
                Task TaskDet = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID);
                if (TaskDet != null)
                {
                    TaskDet.status = ClsConstClass.Status_Ready;
                }

                // Rows already marked FR_Rejected are skipped. If two other rows exist for the
                // task, SingleOrDefault throws here, before the try block, so that exception
                // reaches the caller instead of becoming 0.
                FRFileList FRFLDet = entities.FRFileLists.SingleOrDefault(x => x.TaskID == TaskID && x.Status != ClsConstClass.FR_Rejected);

                if (FRFLDet != null)
                {
                    FRFLDet.Status = ClsConstClass.FR_Finished;
                }

                try
                {
                    entities.SaveChanges(); return 1;
                }
                catch
                {
                    return 0;
                }
            }
        }

        #endregion

        #region Completion/Failure/Cancellation

        /// <summary>
        /// Sets only the overall status to Status_Complete; downloadstatus is left as it was,
        /// unlike CompleteDownload.
        /// </summary>
        public void CompleteTask(long TaskID)
        {

            using (WELDETECEntities entities = new WELDETECEntities())
            {
                Task TaskDet = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID);

                if (TaskDet != null)
                {
                    TaskDet.status = ClsConstClass.Status_Complete;
                    entities.SaveChanges();
                }
            }

        }

        /// <summary>
        /// Marks both the download and the task complete in one save; EndFileDownload calls this
        /// once the file has been handed over.
        /// </summary>
        public void CompleteDownload(long TaskID)
        {

            using (WELDETECEntities entities = new WELDETECEntities())
            {
                Task TaskDet = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID);

                if (TaskDet != null)
                {
                    TaskDet.downloadstatus = ClsConstClass.DownloadStatus_Completed;
                    TaskDet.status = ClsConstClass.Status_Complete;
                    entities.SaveChanges();
                }
            }

        }

        /// <summary>
        /// Sets Status_Cancelled; the retry counters and upload/download statuses are left
        /// unchanged.
        /// </summary>
        public void CancelTask(long TaskID)
        {
            using (WELDETECEntities entities = new WELDETECEntities())
            {
                Task TaskDet = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID);

                if (TaskDet != null)
                {
                    TaskDet.status = ClsConstClass.Status_Cancelled;
                    entities.SaveChanges();
                }
            }
        }

        #endregion


        #region Fileuplaod



        /// <summary>
        /// Renames the task's file and resets uploadRetryCount and status to 0, so the next
        /// BeginFileUpload starts with a full set of attempts. Returns -1 if the upload already
        /// completed, 0 if the task is unknown, otherwise the TaskID. Example: a task stuck at
        /// retry count 3 goes back to 0 and can be uploaded again.
        /// </summary>
        public long Edit_FileName_Error(long TaskID, string Filename)
        {



            using (WELDETECEntities entities = new WELDETECEntities())
            {

                // Existence is tested with Any, then the row is loaded with a second query;
                // between the two, SingleOrDefault is expected to find it.
                if (entities.Tasks.Any(u => u.TaskID == TaskID))
                {
                    Task taskDetails = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID);
                    if (taskDetails.uploadstatus == ClsConstClass.UploadStatus_Completed)
                    {
                        return -1;
                    }
                    else
                    {
                        taskDetails.fileName = Filename;
                        taskDetails.uploadRetryCount = 0;
                        taskDetails.status = 0;
                        entities.SaveChanges();
                        return taskDetails.TaskID;
                    }
                }
                else
                {
                    return 0;
                }
            }

        }


        /// <summary>
        /// Starts or restarts an upload. It returns -1 if the task's upload is already complete,
        /// and the TaskID once a fresh buffer is registered. It returns 0 if the retries are used
        /// up, the insert fails or anything throws. Chunks sent for the task are accepted only
        /// after this has returned the TaskID.
        /// </summary>
        public long BeginFileUpload(long TaskID_, string clientNumber, DateTime Date_, string fileName,

            long fileSize, string department, int HospitalId)

        {

            try

            {

                // Discards any buffer left from an earlier attempt for this task, so a restart
                // never appends to stale bytes; with no earlier buffer the list stays as it is.
                ClsConstClass.LstUploadBuffer.Remove(ClsConstClass.LstUploadBuffer.Where(x => x.TaskID == TaskID_).FirstOrDefault());

                // The new buffer starts at position 0 with no data. Its HospitalID and Date are
                // read back later by Fill_InhouseData.
                ClsUploadBuffer Upload = new ClsUploadBuffer { TaskID = TaskID_, HospitalID = HospitalId, Date = Date_, FilePosition = 0, Data = new byte[0] };



                using (WELDETECEntities entities = new WELDETECEntities())

                {

                    if (entities.Tasks.Any(u => u.TaskID == TaskID_))

                    {

                        Task taskDetails = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID_);

                        if (taskDetails.uploadstatus == ClsConstClass.UploadStatus_Completed)

                        {

                            return -1;

                        }

                        // For an existing task, counts 0, 1 and 2 are allowed and incremented.
                        // Example: count 2 becomes 3 and the TaskID is returned; the next call
                        // sees 3, logs, sets Status_UploadFailed and returns 0.
                        if (taskDetails.uploadRetryCount < 3)

                        {

                            taskDetails.uploadRetryCount++;

                            entities.SaveChanges();

                            // The buffer is registered only after the incremented count is saved;
                            // if that save throws, the outer catch returns 0 and no buffer exists.
                            ClsConstClass.LstUploadBuffer.Add(Upload);

                            return taskDetails.TaskID;

                        }

                        Enter_Log("Err", DateTime.Now.ToString() + " : Begin file upload failed after 3 attempts for file : " + fileName + " and TaskID :" + TaskID_.ToString());

                        taskDetails.status = ClsConstClass.Status_UploadFailed;

                        entities.SaveChanges();

                        return 0;

                    }



                    // A first upload creates the Task row with every status and counter at 0 and
                    // an empty message.
                    Task newTask = new Task

                    {

                        TaskID = TaskID_,

                        HospitalID = HospitalId,

                        date = Date_,

                        clientNumber = clientNumber,

                        fileName = fileName,

                        fileSize = fileSize,

                        department = department,

                        message = "",

                        uploadstatus = 0,

                        uploadRetryCount = 0,

                        downloadstatus = 0,

                        downloadRetryCount = 0,

                        status = 0

                    };

                    entities.Tasks.Add(newTask);

                    try

                    {

                        entities.SaveChanges();

                        // Registered only after the insert succeeds; a duplicate key or other
                        // database error is logged and returns 0 with no buffer in the list.
                        ClsConstClass.LstUploadBuffer.Add(Upload);

                        return TaskID_;

                    }

                    catch

                    {

                        Enter_Log("Err", DateTime.Now.ToString() + " : Begin file upload DB insertion failed for file : " + fileName + " and TaskID :" + TaskID_.ToString());

                        return 0;

                    }

                }

            }

            catch (Exception EX)

            {

                Enter_Log("Err", DateTime.Now.ToString() + " : Begin file upload failed for file : " + fileName + " and TaskID :" + TaskID_.ToString() + " [MESSAGE:] " + EX.Message);

                return 0;

            }

        }

        /// <summary>
        /// Accepts a chunk only when filePosition equals the number of bytes already buffered.
        /// Example: after Begin the position is 0; a 4096-byte chunk at 0 is appended and the
        /// position becomes 4096; resending it at 0 is then refused with false, so it is not added
        /// twice. With no buffer for the task the result is also false.
        /// </summary>
        public bool UploadFileChunk(long TaskId, byte[] data, long filePosition)
        {

            try
            {

                ClsUploadBuffer Upload = ClsConstClass.LstUploadBuffer.Where(x => x.TaskID == TaskId).FirstOrDefault();
                if (Upload != null && Upload.FilePosition == filePosition)
                {
                    // The combined array replaces the buffer, and its length becomes the position
                    // the next chunk must carry.
                    Upload.Data = ClsConstClass.Combine(Upload.Data, data);
                    Upload.FilePosition = Upload.Data.Length;
                    return true;
                }
                else
                {
                    Enter_Log("Err", DateTime.Now.ToString() + " : Upload file chunk failed with Taskid / file position mismatch for file with TaskID :" + TaskId.ToString());
                    return false;
                }

            }
            catch (Exception EX)
            {
                Enter_Log("Err", DateTime.Now.ToString() + " : Upload file chunk failed for file with TaskID :" + TaskId.ToString() + " [MESSAGE:] " + EX.Message);
                return false;
            }

        }


        /// <summary>
        /// Writes the buffered bytes under path_ + date + "\Audio" and checks the file's MD5
        /// against hashSum and its length against the stored file size. Only when both match is the
        /// file queued and the upload completed, and only then is true returned. The finally block
        /// removes the buffer on every outcome, so another attempt must begin again with
        /// BeginFileUpload.
        /// </summary>
        public bool EndFileUpload(long TasID, string hashSum)
        {
            // Looked up before the try. If no buffer exists, Upload is null, File.WriteAllBytes
            // throws further down, and the catch returns false.
            ClsUploadBuffer Upload = ClsConstClass.LstUploadBuffer.Where(x => x.TaskID == TasID).FirstOrDefault();
            try

            {
                // The stored task details supply the date folder, file name, expected size and
                // client number; the caller passes only the task ID and hash.
                FileDetails_Upload_ FileDets = GetFileDetails_(TasID);
                string Date_ = FileDets.Date_;
                string Filename = FileDets.Filename;
                long FileSize = FileDets.FileSize_;
                string Client_No_ = FileDets.ClientNumber_;
                string filepath = ClsConstClass.path_ + Date_ + "\\Audio";
                // GetFullPath collapses ".." segments, so the containment check below compares the
                // real target location.
                string fullFilePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(filepath, Filename));

                // Rejects names that resolve outside the audio folder. Example: folder C:\d\Audio
                // with name "..\a.wav" resolves to C:\d\a.wav, which does not start with
                // C:\d\Audio\, so nothing is written.
                if (!IsInsideFolder(filepath, fullFilePath))
                {
                    Enter_Log("Err", DateTime.Now.ToString() + " : End file upload failed with invalid file name for file with TaskID :" + TasID.ToString());
                    return false;
                }

                if (!Directory.Exists(filepath)) Directory.CreateDirectory(filepath);

                File.WriteAllBytes(fullFilePath, Upload.Data);

                // The hash comes from the file as written, not from the buffer. The == comparison
                // is case-sensitive, so hashSum must use the same letter case that CalculateMD5
                // returns.
                string CalMd5 = ClsConstClass.CalculateMD5(fullFilePath);

                long Size = new System.IO.FileInfo(fullFilePath).Length;

                if (CalMd5 == hashSum && FileSize == Size)
                {
                    // This must run before the finally block, because Fill_InhouseData reads
                    // HospitalID and Date from the same buffer. If queuing fails,
                    // CompleteUploadTask is not called and false is returned.
                    if (!Fill_InhouseData(Filename, TasID, Date_, Client_No_)) return false;
                    CompleteUploadTask(TasID);
                    return true;
                }
                else
                {
                    Enter_Log("Err", DateTime.Now.ToString() + " : End file upload failed with hash mismatch for file with TaskID :" + TasID.ToString());
                    // A mismatch spends one attempt through ErrorUploadTask. The written file
                    // stays on disk and is overwritten by the next attempt's write.
                    ErrorUploadTask(TasID);
                    return false;
                }

            }
            catch (Exception EX)
            {
                Enter_Log("Err", DateTime.Now.ToString() + " : End file upload failed for file with TaskID :" + TasID.ToString() + " [MESSAGE:] " + EX.Message);
                return false;
            }
            finally
            {
                // Runs after success, mismatch and exceptions alike, so a finished or failed
                // upload never leaves its bytes held in memory.
                ClsConstClass.LstUploadBuffer.Remove(Upload);
            }
        }


        /// <summary>
        /// Normalises the folder and ends it with exactly one separator, so a sibling such as
        /// "Audio2\x" is not treated as inside "Audio"; the prefix test ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string fullPath)
        {
            string root = System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same limit of 3 as BeginFileUpload on the same counter, so hash failures and
        /// restarts both use up attempts. From a new task at count 0: mismatch gives 1, begin gives
        /// 2, mismatch gives 3, and the next begin or mismatch sets Status_UploadFailed.
        /// </summary>
        private void ErrorUploadTask(long TaskID)
        {
            using (WELDETECEntities entities = new WELDETECEntities())
            {
                Task TaskDet = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID);

                if (TaskDet != null)
                {
                    if (TaskDet.uploadRetryCount < 3)
                    {
                        TaskDet.uploadRetryCount++;
                        entities.SaveChanges();
                    }
                    else
                    {
                        TaskDet.status = ClsConstClass.Status_UploadFailed;
                        entities.SaveChanges();
                    }
                    entities.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Adds the uploaded file to the in-house workflow as ReadyFor_MLS. All counters,
        /// accuracies and flags are 0, every stage date is today, and Status is 1. Folder is the
        /// date string, and the duration comes from ClsAudioDuration for that folder and name. A
        /// failed save is logged and returns false.
        /// </summary>
        private bool Fill_InhouseData(string FileName, long TaskID, string Folder, string ClientNo)
        {

            ClsAudioDuration ObjAudioDuration = new ClsAudioDuration();

            WELDETECEntities entities = new WELDETECEntities();

            // The upload buffer must still be in the list, because HospitalID and Date come from
            // it rather than from the Task row.
            ClsUploadBuffer Upload = ClsConstClass.LstUploadBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault();

            // Get_Duration runs while the object is built, outside the try below, so an error in
            // it reaches EndFileUpload's catch rather than being logged here.
            InhouseWorkFlow objWorkFlow = new InhouseWorkFlow { TaskID = TaskID, HospitalID = Upload.HospitalID, Date = Upload.Date, FileName = FileName, Duration = ObjAudioDuration.Get_Duration(Folder, FileName), Folder = Folder, ClientNumber = ClientNo, MLS = 0, MLSLC = 0, MLSAccuracy = 0, MLSDate = DateTime.Today, QA = 0, QALC = 0, QAAccuracy = 0, QADate = DateTime.Today, QC = 0, QCLC = 0, QCAccuracy = 0, QCDate = DateTime.Today, QC2 = 0, QC2LC = 0, QC2Date = DateTime.Today, FR = 0, FRLC = 0, FRDate = DateTime.Today, Comments = "", Inuse = 0, Allotted = 0, WorkStatus = ClsConstClass.ReadyFor_MLS, Priority = 0, AutoSaved = 0, AutoSavedUser = 0, HomeTrans = 0, OutSourced = 0, Vendor = 0, Status = 1 };

            entities.InhouseWorkFlows.Add(objWorkFlow);

            try

            {

                entities.SaveChanges();

                return true;

            }

            catch (Exception EX)

            {

                Enter_Log("Err", DateTime.Now.ToString() + " : End file upload failed to queue the file with TaskID :" + TaskID.ToString() + " [MESSAGE:] " + EX.Message);

                return false;

            }

        }


        /// <summary>
        /// Appends one line to LogPath + LogFilename + ".txt", creating the directory and file
        /// first; all callers in this document pass "Err". LogPath is concatenated directly, so it
        /// has to end with a separator. Nothing here catches exceptions, so a logging failure
        /// inside a caller's catch block escapes that caller.
        /// </summary>
        public void Enter_Log(string LogFilename, string FileDetils)
        {
            if (!Directory.Exists(ClsConstClass.LogPath)) Directory.CreateDirectory(ClsConstClass.LogPath);
            string Path = ClsConstClass.LogPath + LogFilename + ".txt";
            if (!File.Exists(Path))
            {
                // Disposing the stream returned by File.Create releases the file before
                // AppendAllText opens it.
                File.Create(Path).Dispose();
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(FileDetils);
            File.AppendAllText(Path, sb.ToString() + Environment.NewLine);
            sb.Clear();
        }

        #endregion

        #region Download

        /// <summary>
        /// Resets the shared static download state, then fills it from Get_Transcription for this
        /// task and finds the document under path_Download + folder + "\Doc\". The returned
        /// transcription carries the found file's length as FileSize. Because the state is a single
        /// static set, starting a download drops whatever download was being tracked before.
        /// </summary>
        public Transcription BeginFileDownload(long TaskID)
        {
            try
            {
                // Cleared first so that if Get_Transcription or the file search throws, no fields
                // from the previous download are left behind for DownloadFileChunk to match.
                ClsConstClass.TaskID_Download = 0;
                ClsConstClass.filename_Download = "";
                ClsConstClass.filepath_Download = "";
                ClsConstClass.folder_Download = "";
                ClsConstClass.FilePosition_Download = 0;
                ClsConstClass.File_Download = new byte[0];
                ClsConstClass.status_Download = true;

                Transcription TransDet = Get_Transcription(TaskID);

                ClsConstClass.TaskID_Download = TaskID;
                ClsConstClass.filename_Download = TransDet.FileName;
                ClsConstClass.folder_Download = TransDet.Folder;

                string dir_Folder = TransDet.Folder;
                string strFolderPath = ClsConstClass.path_Download + dir_Folder + "\\Doc\\";

                string FileSearch = TransDet.FileName;

                // The extension is stripped so the search finds the document whatever its
                // extension; "rec01.wav" becomes the pattern "rec01.*".
                int pos = FileSearch.LastIndexOf(".");
                if (pos >= 0)
                    FileSearch = FileSearch.Substring(0, pos);



                DirectoryInfo dir = new DirectoryInfo(strFolderPath);
                FileInfo[] TheFiles = dir.GetFiles(FileSearch + ".*");


                string FilePath = "";
                string FileName = "";
                long LenghtR = 0;
                // If several files match, the last one enumerated wins. If none match, the path
                // stays empty and FileSize is 0, and the chunk reads that follow go to their
                // catch.
                foreach (FileInfo file in TheFiles)
                {
                    FilePath = file.FullName;
                    FileName = file.Name;
                    LenghtR = file.Length;
                }

                ClsConstClass.filepath_Download = FilePath;
                TransDet.FileSize = LenghtR;

                ClsConstClass.FilePosition_Download = 0;
                ClsConstClass.File_Download = new byte[0];

                return TransDet;
            }
            catch (Exception EX)
            {
                Enter_Log("Err", DateTime.Now.ToString() + " : Begin file download failed for file with TaskID :" + TaskID.ToString() + " [MESSAGE:] " + EX.Message);
                Transcription TransDet = new Transcription();
                TransDet.FileName = "";
                TransDet.Department = "";
                TransDet.DictatoInitials = "";
                TransDet.Dictator_Folder = "";
                TransDet.DOB = "";
                TransDet.File_Date = "";
                TransDet.FileSize = 0;
                TransDet.Folder = "";
                TransDet.HospitalNo = "";
                TransDet.Path_Date = "";
                TransDet.PatientName = "";
                return TransDet;
            }

        }

        /// <summary>
        /// Serves the next chunk only when both taskId and filePosition match the static state;
        /// otherwise it logs and returns an empty chunk. The whole file is read on each call, and
        /// the chunk length is Default_ArraySize or the remainder. Example: a 2500-byte file at
        /// position 2000 with a 1000-byte chunk size gives a 500-byte chunk.
        /// </summary>
        public DownloadChunk DownloadFileChunk(long taskId, long filePosition)
        {
            try
            {
                if (taskId == ClsConstClass.TaskID_Download && filePosition == ClsConstClass.FilePosition_Download)
                {
                    byte[] fileBytes = File.ReadAllBytes(ClsConstClass.filepath_Download);
                    long chunkSize = 0;
                    // With >=, a file whose remaining bytes exactly equal one chunk takes this
                    // branch and gets a full chunk.
                    if (fileBytes.Length >= ClsConstClass.FilePosition_Download + ClsConstClass.Default_ArraySize)
                    {
                        chunkSize = ClsConstClass.Default_ArraySize;
                    }
                    else
                    {
                        chunkSize = fileBytes.Length - ClsConstClass.FilePosition_Download;
                    }
                    byte[] Send_Array = SubByteArray(fileBytes, chunkSize);
                    if (ClsConstClass.File_Download == null)
                    {
                        ClsConstClass.File_Download = new byte[0];
                    }
                    // The sent bytes are appended to File_Download, and EndOfFile reports whatever
                    // status_Download holds at this point.
                    ClsConstClass.File_Download = ClsConstClass.Combine_Download(ClsConstClass.File_Download, Send_Array);
                    DownloadChunk downloadChunk = new DownloadChunk();
                    downloadChunk.Data = Send_Array;
                    downloadChunk.EndOfFile = ClsConstClass.status_Download;
                    return downloadChunk;
                }
                else
                {
                    Enter_Log("Err", DateTime.Now.ToString() + " : Download file chunk failed with task id/ file position mismatch for file with TaskID :" + taskId.ToString());
                    byte[] Send_Array = new byte[0];
                    DownloadChunk downloadChunk = new DownloadChunk();
                    downloadChunk.Data = Send_Array;
                    downloadChunk.EndOfFile = true;
                    return downloadChunk;
                }
            }
            catch (Exception EX)
            {
                Enter_Log("Err", DateTime.Now.ToString() + " : Download file chunk failed for file with TaskID :" + taskId.ToString() + " [MESSAGE:] " + EX.Message);
                byte[] Send_Array = new byte[0];
                DownloadChunk downloadChunk = new DownloadChunk();
                downloadChunk.Data = Send_Array;
                downloadChunk.EndOfFile = true;
                return downloadChunk;
            }
        }


        /// <summary>
        /// Only for the task currently tracked: it calls Download_Local with the stored name and
        /// folder, clears the static state, marks the task downloaded and complete, and returns the
        /// file's MD5 in upper case. For any other task, or on an exception, it returns an empty
        /// string.
        /// </summary>
        public string EndFileDownload(long taskId)
        {
            try
            {
                if (taskId == ClsConstClass.TaskID_Download)
                {
                    Download_Local(ClsConstClass.filename_Download, ClsConstClass.folder_Download);

                    // The path is copied before the reset below, because the hash is computed
                    // after the static fields are cleared.
                    string fileName_FP = ClsConstClass.filepath_Download;

                    ClsConstClass.TaskID_Download = 0;
                    ClsConstClass.filename_Download = "";
                    ClsConstClass.filepath_Download = "";
                    ClsConstClass.folder_Download = "";
                    ClsConstClass.FilePosition_Download = 0;
                    ClsConstClass.File_Download = new byte[0];
                    ClsConstClass.status_Download = true;

                    // The task is completed before hashing, so a failure while hashing returns ""
                    // but leaves the task already marked complete.
                    CompleteDownload(taskId);

                    return ClsConstClass.CalculateMD5(fileName_FP).ToUpper();
                }
                else
                {
                    Enter_Log("Err", DateTime.Now.ToString() + " : End file download failed with task id mismatch for file with TaskID :" + taskId.ToString());
                    return "";
                }



            }
            catch (Exception EX)
            {
                Enter_Log("Err", DateTime.Now.ToString() + " : End file download failed for file with TaskID :" + taskId.ToString() + " [MESSAGE:] " + EX.Message);
                return "";
            }
        }

        /// <summary>
        /// Handles a failed download. Below 3 retries it increments the count and sets the download
        /// back to initial and the task back to ready, so the task is offered again. Example: count
        /// 2 becomes 3 and the task is ready again; the next failure sets Status_DownloadFailed.
        /// </summary>
        public void FailedTask(long TaskID)
        {
            using (WELDETECEntities entities = new WELDETECEntities())
            {
                Task TaskDet = entities.Tasks.SingleOrDefault(x => x.TaskID == TaskID);

                if (TaskDet != null)
                {
                    if (TaskDet.downloadRetryCount < 3)
                    {
                        TaskDet.downloadRetryCount++;
                        TaskDet.downloadstatus = ClsConstClass.DownloadStatus_Initial;
                        TaskDet.status = ClsConstClass.Status_Ready;
                        entities.SaveChanges();
                    }
                    else
                    {
                        TaskDet.status = ClsConstClass.Status_DownloadFailed;
                        entities.SaveChanges();
                    }

                }
            }
        }



        #endregion






        #region FR document Download

        /// <summary>
        /// Keeps one buffer entry per task, replacing any earlier entry for the same task, so
        /// downloads of different tasks do not share state. Unlike BeginFileDownload, the returned
        /// FileName has no extension, and exceptions are not caught here.
        /// </summary>
        public Transcription Begin_FR_Doc_Download(long TaskID)
        {

            // The list is created on first use; the chunk and end methods assume it exists.
            if (ClsConstClass.LstFRDBuffer == null)
            {
                ClsConstClass.LstFRDBuffer = new List<ClsFRDBuffer>();
            }
            if (ClsConstClass.LstFRDBuffer.Where(x => x.TaskID_FRD == TaskID).Any())
            {
                ClsConstClass.LstFRDBuffer.Remove(ClsConstClass.LstFRDBuffer.Where(x => x.TaskID_FRD == TaskID).FirstOrDefault());
            }

            Transcription TransDet = Get_Transcription(TaskID);


            string dir_Folder = TransDet.Folder;
            string strFolderPath = ClsConstClass.path_Download + dir_Folder + "\\Doc\\";

            string FileSearch = TransDet.FileName;

            int pos = FileSearch.LastIndexOf(".");
            if (pos >= 0)
                FileSearch = FileSearch.Substring(0, pos);



            DirectoryInfo dir = new DirectoryInfo(strFolderPath);
            FileInfo[] TheFiles = dir.GetFiles(FileSearch + ".*");


            string FilePath = "";
            string FileName = "";
            long LenghtR = 0;
            foreach (FileInfo file in TheFiles)
            {
                FilePath = file.FullName;
                FileName = file.Name;
                LenghtR = file.Length;
            }

            // The name comes from the file actually found. If nothing matched, FileName is "" and
            // so is the returned name.
            TransDet.FileName = System.IO.Path.GetFileNameWithoutExtension(FileName);
            TransDet.FileSize = LenghtR;

            // Each entry starts at position 0 with no data and Status_FRD true, which the first
            // chunk reports as EndOfFile.
            ClsConstClass.LstFRDBuffer.Add(new ClsFRDBuffer()
            {
                TaskID_FRD = TaskID,
                FileName_FRD = TransDet.FileName,
                FilePath_FRD = FilePath,
                Folder_FRD = TransDet.Folder,
                FilePosition_FRD = 0,
                Data_FRD = new byte[0],
                Status_FRD = true
            });

            return TransDet;
        }


        /// <summary>
        /// Works like DownloadFileChunk but takes its state from the task's own buffer entry, and
        /// there is no logging or catch, so file read errors reach the caller. With &gt; instead of
        /// &gt;=, both branches give the same length when exactly one chunk remains.
        /// </summary>
        public DownloadChunk Download_FR_Doc_FileChunk(long taskId, long filePosition)
        {
            if (ClsConstClass.LstFRDBuffer.Where(x => x.TaskID_FRD == taskId).Any())
            {
                var buffer = ClsConstClass.LstFRDBuffer.Where(x => x.TaskID_FRD == taskId).FirstOrDefault();
                if (buffer.FilePosition_FRD == filePosition)
                {
                    byte[] fileBytes = File.ReadAllBytes(buffer.FilePath_FRD);
                    long chunkSize = 0;
                    if (fileBytes.Length > buffer.FilePosition_FRD + ClsConstClass.Default_ArraySize)
                    {
                        chunkSize = ClsConstClass.Default_ArraySize;
                    }
                    else
                    {
                        chunkSize = fileBytes.Length - buffer.FilePosition_FRD;
                    }
                    // The task ID is passed along with the bytes and length, so the chunk is cut
                    // for this task's entry.
                    byte[] Send_Array = SubByteArrayFRD(taskId, fileBytes, chunkSize);
                    buffer.Data_FRD = ClsConstClass.Combine_Download(buffer.Data_FRD, Send_Array);
                    DownloadChunk downloadChunk = new DownloadChunk();
                    downloadChunk.Data = Send_Array;
                    downloadChunk.EndOfFile = buffer.Status_FRD;
                    return downloadChunk;

                }
                else
                {
                    byte[] Send_Array = new byte[0];
                    DownloadChunk downloadChunk = new DownloadChunk();
                    downloadChunk.Data = Send_Array;
                    downloadChunk.EndOfFile = true;
                    return downloadChunk;
                }
            }
            else
            {
                byte[] Send_Array = new byte[0];
                DownloadChunk downloadChunk = new DownloadChunk();
                downloadChunk.Data = Send_Array;
                downloadChunk.EndOfFile = true;
                return downloadChunk;
            }
        }


        /// <summary>
        /// Returns the ClsConstClass.MD5SHA1 value of the whole file's bytes, or "" if the task has
        /// no buffer or anything throws. Unlike EndFileDownload, it changes no task status.
        /// </summary>
        public string End_FR_Doc_FileDownload(long taskId)
        {
            try
            {
                if (ClsConstClass.LstFRDBuffer.Where(x => x.TaskID_FRD == taskId).Any())
                {
                    var buffer = ClsConstClass.LstFRDBuffer.Where(x => x.TaskID_FRD == taskId).FirstOrDefault();
                    string fileName_FP = buffer.FilePath_FRD;
                    byte[] contentBytes = File.ReadAllBytes(fileName_FP);

                    string ret = ClsConstClass.MD5SHA1(contentBytes);

                    return ret;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                // The entry is removed on every outcome. The inner catch stops an error here from
                // replacing the result already being returned.
                try
                {
                    ClsConstClass.LstFRDBuffer.Remove(ClsConstClass.LstFRDBuffer.Where(x => x.TaskID_FRD == taskId).FirstOrDefault());
                }
                catch
                {

                }
            }
        }


        #endregion

        #region FR Audio Download

        /// <summary>
        /// Mirrors Begin_FR_Doc_Download but searches path_Download + folder + "\Audio\" and
        /// records into LstFRABuffer. It keeps FileName exactly as Get_Transcription returned it
        /// rather than taking it from the found file; only the size comes from the file.
        /// </summary>
        public Transcription Begin_FR_Audio_Download(long TaskID)
        {

            if (ClsConstClass.LstFRABuffer == null)
            {
                ClsConstClass.LstFRABuffer = new List<ClsFRABuffer>();
            }
            if (ClsConstClass.LstFRABuffer.Where(x => x.TaskID_FRA == TaskID).Any())
            {
                ClsConstClass.LstFRABuffer.Remove(ClsConstClass.LstFRABuffer.Where(x => x.TaskID_FRA == TaskID).FirstOrDefault());
            }

            Transcription TransDet = Get_Transcription(TaskID);


            string dir_Folder = TransDet.Folder;
            string strFolderPath = ClsConstClass.path_Download + dir_Folder + "\\Audio\\";

            string FileSearch = TransDet.FileName;

            int pos = FileSearch.LastIndexOf(".");
            if (pos >= 0)
                FileSearch = FileSearch.Substring(0, pos);



            DirectoryInfo dir = new DirectoryInfo(strFolderPath);
            FileInfo[] TheFiles = dir.GetFiles(FileSearch + ".*");


            string FilePath = "";
            string FileName = "";
            long LenghtR = 0;
            foreach (FileInfo file in TheFiles)
            {
                FilePath = file.FullName;
                FileName = file.Name;
                LenghtR = file.Length;
            }

            TransDet.FileSize = LenghtR;

            ClsConstClass.LstFRABuffer.Add(new ClsFRABuffer()
            {
                TaskID_FRA = TaskID,
                FileName_FRA = TransDet.FileName,
                FilePath_FRA = FilePath,
                Folder_FRA = TransDet.Folder,
                FilePosition_FRA = 0,
                Data_FRA = new byte[0],
                Status_FRA = true
            });

            return TransDet;
        }

        #endregion
    }
}
