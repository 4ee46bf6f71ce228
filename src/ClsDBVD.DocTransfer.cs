/*
 * Moves dictation documents to and from the server in chunks and builds a transcription record for
 * a task. Begin_VD_Doc_Upload checks the task's active assignment and the role-specific workflow
 * stage before seeding an empty per-task buffer, which Upload_VD_Doc_Chunk then appends to. A
 * download calls Download_VD_Doc_FileChunk repeatedly, with SubByteArray advancing a per-task
 * cursor. End_VD_Doc_FileDownload then saves the gathered bytes as a .doc file and hashes the
 * source. Both flows keep their state in static lists on ClsConstClassVD keyed by task ID.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;


namespace SelmeLor
{

    public partial class ClsDBVD
    {
        #region[Get TranscriptionList]
        /// <summary>
        /// Resolves the dictator's initials from the workflow row, then their folder from the
        /// matching folder rule, then joins the workflow and task rows for the remaining fields.
        /// Returns null when no joined row exists. The initials or folder stay empty when a lookup
        /// finds nothing.
        /// </summary>
        private Transcription Get_Transcription(long TaskID)
        {
            var _dbContext = new WELDETECEntities();
            // Each reassignment keeps the same property names, types and order, so the compiler
            // reuses this anonymous type and the variable can be overwritten.
            var Recordinfos = new
            {
                TaskID = TaskID,
                DictatorInitials = "",
                DictatorFolder = ""
            };

            var WorkFlow = _dbContext.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == Recordinfos.TaskID);
            if (WorkFlow != null)
            {
                Recordinfos = new { Recordinfos.TaskID, DictatorInitials = WorkFlow.DictatorInitials, Recordinfos.DictatorFolder };
            }
            if (Recordinfos.DictatorInitials != "")
            {
                var Rule = _dbContext.FolderRules.SingleOrDefault(x => x.Initials == Recordinfos.DictatorInitials);
                if (Rule != null)
                {
                    Recordinfos = new
                    {
                        Recordinfos.TaskID,
                        Recordinfos.DictatorInitials,
                        DictatorFolder = Rule.Folder
                    };
                }
            }
            // AsEnumerable runs the projection in memory, and each date's Value throws when the
            // task has no date. The one date yields three strings: a dashed day-month-year form, a
            // six-digit form with a two-digit year for Path_Date, and an eight-digit form for
            // Folder. A null DOB becomes empty, and FileSize is always 0.
            var TransList = (from I in (_dbContext.InhouseWorkFlows) join T in _dbContext.Tasks on I.TaskID equals T.TaskID where T.TaskID == Recordinfos.TaskID select new { T, I }).AsEnumerable().Select(a => new
            {
                a.T.fileName,
                a.T.date,
                a.I.DictatorInitials,
                a.I.PatientName,
                a.I.MRN,
                a.I.DOB,
                a.T.department,
                DictatorFolder = Recordinfos.DictatorFolder,
            }).Select(x => new
            {
                FileName_ = (x.fileName),
                FileDate_ = (x.date).Value.ToString("dd-MM-yyyy"),
                DictatoInitials_ = (x.DictatorInitials),
                PatientName_ = (x.PatientName),
                HospitalNO_ = (x.MRN),
                DOB_ = (x.DOB != null ? x.DOB : ""),
                Department_ = (x.department),
                PathDate_ = (x.date).Value.ToString("ddMMyy"),
                Folder_ = (x.date).Value.ToString("ddMMyyyy"),
                DictatorFolder_ = (x.DictatorFolder),
                FileSize_ = (0)
            });
            var transcription = TransList.Select(x => new Transcription
            {
                FileName = x.FileName_,
                File_Date = x.FileDate_,
                DictatoInitials = x.DictatoInitials_,
                PatientName = x.PatientName_,
                HospitalNo = x.HospitalNO_,
                DOB = x.DOB_,
                Department = x.Department_,
                Path_Date = x.PathDate_,
                Folder = x.Folder_,
                Dictator_Folder = (x.DictatorFolder_),
                FileSize = x.FileSize_
            }).FirstOrDefault();
            return transcription;
        }
        #endregion

        #region " UPLOAD VD Doc "
        /// <summary>
        /// Succeeds only when the task's single active allotment belongs to this user and
        /// Get_FileStatus accepts the task's stage for the user's role. Success replaces any
        /// existing buffer for the task with an empty one at position 0, discarding bytes received
        /// earlier.
        /// </summary>
        public bool Begin_VD_Doc_Upload(int UserID, int TaskId)
        {
            if (ClsConstClassVD.LstVDBuffer == null)
            {
                ClsConstClassVD.LstVDBuffer = new List<ClsVDBuffer>();
            }
            var _dbContext = new WELDETECEntities();

            int RoleID = Extensions.ToInt(_dbContext.Users.Where(x => x.ID == UserID).Select(p => p.Role).FirstOrDefault());

            var TransAllotted = _dbContext.OutTrans.SingleOrDefault(b => b.TaskID == TaskId && b.Active == ClsConstClassVD.OutTrans_Active);
            if (TransAllotted != null)
            {
                var StCheck = Get_FileStatus(TaskId, UserID);
                if (TransAllotted.UserID == UserID && StCheck == true)
                {
                    ClsConstClassVD.LstVDBuffer.Remove(ClsConstClassVD.LstVDBuffer.Where(x => x.TaskID == TaskId).FirstOrDefault());
                    ClsConstClassVD.LstVDBuffer.Add(new ClsVDBuffer() { Position = 0, Buffer = new byte[0], TaskID = TaskId, UserID = UserID });
                    return true;
                }
                else
                    return false;
            }
            else
                return false;

        }
        /// <summary>
        /// Both the workflow and outsourced records must exist, otherwise the result is false. A
        /// null WorkStatus on either record throws. Roles are tested in order, so the first
        /// matching constant decides.
        /// </summary>
        private bool Get_FileStatus(int TskID, int UsrID)
        {
            int SourceWork = 0, FileWork = 0;
            int UsrRole = GetUserRole(UsrID);
            var _dbContext = new WELDETECEntities();
            bool FileStatus = false;
            var WorkFlow = _dbContext.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TskID);
            if (WorkFlow != null)
            {
                var OutSource = _dbContext.OutSourceds.SingleOrDefault(x => x.TaskID == TskID);
                if (OutSource != null)
                {
                    SourceWork = WorkFlow.WorkStatus.Value;
                    FileWork = OutSource.WorkStatus.Value;

                    if (UsrRole == ClsConstClassVD.MLS)
                    {
                        if (SourceWork == ClsConstClassVD.ReadyFor_MLS && FileWork == ClsConstClassVD.ReadyFor_MLS)
                            FileStatus = true;
                        else
                            FileStatus = false;
                    }
                    else if (UsrRole == ClsConstClassVD.QA)
                    {
                        // QA checks each status separately against ReadyFor_MLS or ReadyFor_QA, so
                        // a workflow at ReadyFor_QA with an outsourced record at ReadyFor_MLS
                        // passes.
                        if (SourceWork == ClsConstClassVD.ReadyFor_MLS || SourceWork == ClsConstClassVD.ReadyFor_QA)
                        {
                            if (FileWork == ClsConstClassVD.ReadyFor_MLS || FileWork == ClsConstClassVD.ReadyFor_QA)
                                FileStatus = true;
                            else
                                FileStatus = false;
                        }
                        else
                            FileStatus = false;
                    }
                    else if (UsrRole == ClsConstClassHT.QC)
                    {
                        // The role is compared with ClsConstClassHT.QC, while both statuses must
                        // equal ClsConstClassVD.ReadyFor_QC.
                        if (SourceWork == ClsConstClassVD.ReadyFor_QC && FileWork == ClsConstClassVD.ReadyFor_QC)
                            FileStatus = true;
                        else
                            FileStatus = false;
                    }
                    else
                    {
                        // Any other role, including 0 for an unknown user, passes when the
                        // workflow status alone is ReadyFor_QC2. The outsourced status is not
                        // consulted here.
                        if (SourceWork == ClsConstClassVD.ReadyFor_QC2)
                            FileStatus = true;
                        else
                            FileStatus = false;
                    }
                }
                return FileStatus;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns 0 when no user has the ID, and throws when the matched user's role is null.
        /// </summary>
        public int GetUserRole(int UserID)
        {
            var _dbContext = new WELDETECEntities();
            var UserOut = _dbContext.Users.SingleOrDefault(b => b.ID == UserID);
            if (UserOut != null)
            {
                return UserOut.Role.Value;
            }
            else
                return 0;
        }


        /// <summary>
        /// FilePosition must exceed the bytes already held. With 4096 bytes held, a chunk sent at
        /// 8192 is appended and Position becomes the combined length, while a resend at 4096 fails.
        /// Only this ordering is checked, not that FilePosition equals the new length. A rejected
        /// chunk or an exception drops the whole buffer, so the upload must restart from
        /// Begin_VD_Doc_Upload.
        /// </summary>
        public bool Upload_VD_Doc_Chunk(int TaskID, byte[] Data, int FilePosition)
        {
            try
            {
                if (ClsConstClassVD.LstVDBuffer.Any(x => x.TaskID == TaskID))
                {
                    var CurrChunk = ClsConstClassVD.LstVDBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault();
                    if (CurrChunk.Position < FilePosition)
                    {
                        CurrChunk.Buffer = ClsConstClassVD.Combine(CurrChunk.Buffer, Data);
                        CurrChunk.Position = CurrChunk.Buffer.Length;
                        return true;
                    }
                    else
                    {
                        //Clear Buffer..
                        ClsConstClassVD.LstVDBuffer.Remove(ClsConstClassVD.LstVDBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault());
                        return false;
                    }
                }
                else
                    return false;
            }
            catch (Exception)
            {
                ClsConstClassVD.LstVDBuffer.Remove(ClsConstClassVD.LstVDBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault());
                return false;
            }
        }
        #endregion

        #region [Download VD Doc Chunk]
        /// <summary>
        /// Serves a slice only when filePosition equals the entry's cursor. Any other position, or
        /// a task without an entry, gets empty data flagged as end of file. The whole source file
        /// is reread on every call.
        /// </summary>
        public DownloadChunk Download_VD_Doc_FileChunk(long taskId, long filePosition)
        {
            if (ClsConstClassVD.LstDocBuffer.Where(x => x.TaskID == taskId).Any())
            {
                var CurrChunk = ClsConstClassVD.LstDocBuffer.Where(x => x.TaskID == taskId).FirstOrDefault();
                if (CurrChunk.FilePosition == filePosition)
                {
                    var FileBuffer = File.ReadAllBytes(CurrChunk.FilePath);
                    //Response
                    long Len = 0;
                    // For a 10-byte file and a Default_ArraySize of 4, positions 0, 4 and 8 give
                    // lengths 4, 4 and 2.
                    if (FileBuffer.Length > (CurrChunk.FilePosition + ClsConstClass.Default_ArraySize)) Len = ClsConstClass.Default_ArraySize; else Len = FileBuffer.Length - CurrChunk.FilePosition;
                    var byteSet = SubByteArray(taskId, FileBuffer, Len);
                    // Slices also accumulate in the entry's Data for End_VD_Doc_FileDownload.
                    // EndOfFile mirrors the Status that SubByteArray just set.
                    CurrChunk.Data = ClsConstClass.Combine_Download(CurrChunk.Data, byteSet);
                    var resp = new DownloadChunk { Data = byteSet, EndOfFile = CurrChunk.Status };
                    return resp;
                }
                else
                {
                    var FileBuffer = new byte[0];
                    var resp = new DownloadChunk { Data = FileBuffer, EndOfFile = true };
                    return resp;
                }

            }
            else
            {
                var FileBuffer = new byte[0];
                var resp = new DownloadChunk { Data = FileBuffer, EndOfFile = true };
                return resp;
            }

        }

        /// <summary>
        /// Continuing the 10-byte example, the slices 0 to 4 and 4 to 8 take the full-chunk branch
        /// with Status false, and 8 to 10 takes the remainder branch with Status true. An 8-byte
        /// file reaches its end on the second full chunk and sets Status there. A cursor at or past
        /// the end yields an empty array and leaves Status unchanged.
        /// </summary>
        public byte[] SubByteArray(long TaskID, byte[] byteArray, long len)
        {
            if (ClsConstClassVD.LstDocBuffer.Where(x => x.TaskID == TaskID).Any())
            {
                var CurrChunk = ClsConstClassVD.LstDocBuffer.Where(x => x.TaskID == TaskID).FirstOrDefault();

                if (CurrChunk.FilePosition < byteArray.Length)
                {
                    if (byteArray.Length >= (CurrChunk.FilePosition + ClsConstClass.Default_ArraySize))
                    {
                        // The copy uses len but the cursor moves by Default_ArraySize. The
                        // caller's length calculation makes the two equal in this branch.
                        var returnVal = new byte[len];
                        Array.Copy(byteArray, CurrChunk.FilePosition, returnVal, 0, len);
                        CurrChunk.FilePosition += ClsConstClass.Default_ArraySize;
                        if (byteArray.Length == CurrChunk.FilePosition)
                            CurrChunk.Status = true;
                        else
                            CurrChunk.Status = false;

                        return returnVal;
                    }
                    else
                    {
                        var remainingBytes = byteArray.Length - CurrChunk.FilePosition;

                        var returnVal = new byte[remainingBytes];
                        Array.Copy(byteArray, CurrChunk.FilePosition, returnVal, 0, remainingBytes);
                        CurrChunk.FilePosition += remainingBytes;
                        CurrChunk.Status = true;
                        return returnVal;
                    }
                }
                else
                {
                    var returnVal = new byte[0];
                    return returnVal;
                }
            }
            else
            {
                var returnVal = new byte[0];
                return returnVal;
            }
        }
        #endregion

        #region [End VD Doc Download"

        /// <summary>
        /// The returned hash is of the source file at FilePath, not of the bytes just written. An
        /// unknown task or any exception returns an empty string.
        /// </summary>
        public string End_VD_Doc_FileDownload(long taskId)
        {
            try
            {
                if (ClsConstClassVD.LstDocBuffer.Any(x => x.TaskID == taskId))
                {
                    var CurrChunk = ClsConstClassVD.LstDocBuffer.Where(x => x.TaskID == taskId).FirstOrDefault();

                    Download_LocalVDDoc(CurrChunk.FileName, CurrChunk.Folder, CurrChunk.Data);

                    var filePath = CurrChunk.FilePath;
                    var FileBuffer = File.ReadAllBytes(filePath);
                    return ClsConstClass.MD5SHA1(FileBuffer);
                }
                else
                    return "";
            }
            catch (Exception)
            { return ""; }
            finally
            {
                // The entry is removed on every path, so later chunk requests for the task get
                // empty end-of-file responses.
                try
                {
                    ClsConstClassVD.LstDocBuffer.Remove(ClsConstClassVD.LstDocBuffer.Where(x => x.TaskID == taskId).FirstOrDefault());
                }
                catch { }
            }
        }


        /// <summary>
        /// Only the last extension is replaced, so "a.b.wav" is saved as "a.b.doc" and a name
        /// without a dot just gains ".doc". The folder under TEST_PATH_HT_DOC is created if
        /// missing, and an existing file is overwritten.
        /// </summary>
        public void Download_LocalVDDoc(string filename, string folder, byte[] Data)
        {
            var dotIndex = filename.LastIndexOf(".");
            if (dotIndex >= 0)
                filename = filename.Substring(0, dotIndex);

            var folderPath = ClsConstClass.TEST_PATH_HT_DOC + "\\" + folder;

            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            var filePath = folderPath + "\\" + filename +".doc";

            File.WriteAllBytes(filePath, Data);
        }
        #endregion


    }
}
