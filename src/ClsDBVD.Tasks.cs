/*
 * Handles a vendor's file work: it releases allotted files from vendor users, lists a user's
 * allotted tasks, and serves audio and doc files. A release marks the task's OutTrans row inactive
 * and clears the role-matching slots on its OutSourced row. An audio download runs in three steps:
 * Begin checks the allotment and returns the name and size, Download_VD_Audio_Chunk is called with
 * growing byte positions until EndOfFile, and End returns ClsConstClassHT.MD5SHA1 of the whole
 * file. A missing audio file or workflow row sets the task's active OutTrans to the error status.
 * Begin_VD_Doc_Download resets the task's entry in the static list ClsConstClassVD.LstDocBuffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace SelmeLor
{
    public partial class ClsDBVD
    {
        #region VD Allocation Kill Specific Task
        /// <summary>
        /// One context serves the whole loop, and SaveChanges runs once per OSID. If a later OSID
        /// throws, the OSIDs already handled stay saved.
        /// </summary>
        public void EditAllotFiles(int vendorID, List<VendorAllotOSID> LstOsid)
        {

            WELDETECEntities dbcontect = new WELDETECEntities();
            OutTran OutTransdt;
            User userdt;
            OutSourced outSourceddt;
            int roleId = 0;

            foreach (VendorAllotOSID Osid in LstOsid)
            {
                // Only the first active, unfinished OutTrans row for this vendor and OSID is
                // released. An OSID with no such row is skipped.
                int userID = 0; OutTransdt = dbcontect.OutTrans.Where(a => a.OSID == Osid.OSID
                && a.VendorID == vendorID && a.Active == ClsConstClassVD.OutTrans_Active
                && a.Status != ClsConstClassVD.Finished).FirstOrDefault();
                if (OutTransdt != null)
                {
                    // Throws if the row has no UserID.
                    userID = OutTransdt.UserID.Value;
                    // The user must belong to the same vendor. If not, the OutTrans row stays
                    // active and nothing is changed for this OSID.
                    userdt = dbcontect.Users.Where(x => x.ID == userID && x.VendorID == vendorID).FirstOrDefault();
                    if (userdt != null)
                    {
                        userID = userdt.ID;
                        roleId = userdt.Role.Value;
                        OutTransdt.Active = ClsConstClassVD.Inactive;
                        // SingleOrDefault throws if more than one OutSourced row with Status 0
                        // exists for the OSID.
                        outSourceddt = dbcontect.OutSourceds.SingleOrDefault(b => b.OSID == Osid.OSID
                        && b.Status == 0);
                        if (outSourceddt != null)
                        {

                            // An MLS user's release always clears the MLS slot, whoever is
                            // recorded in it.
                            if (roleId == ClsConstClassVD.MLS)
                            {
                                outSourceddt.MLS = 0;
                                outSourceddt.MLSLC = 0;
                            }
                            else if (roleId == ClsConstClassVD.QA)
                            {
                                // A QA user who also holds the MLS slot loses both. For example,
                                // with MLS = 17 and QA user 17, MLS, MLSLC, QA and QALC all become
                                // 0.
                                if (outSourceddt.MLS == userID)
                                {
                                    outSourceddt.MLS = 0;
                                    outSourceddt.MLSLC = 0;
                                    outSourceddt.QA = 0;
                                    outSourceddt.QALC = 0;
                                }
                                else
                                {
                                    outSourceddt.QA = 0;
                                    outSourceddt.QALC = 0;
                                }
                            }
                            else
                            {
                                // Any role other than MLS or QA clears the QC slot.
                                outSourceddt.QC = 0;
                                outSourceddt.QCLC = 0;
                            }
                            // Allotted is reset for every role, once an OutSourced row was found.
                            outSourceddt.Allotted = ClsConstClassVD.NotAlloted;

                        }

                    }

                    try
                    {
                        dbcontect.SaveChanges();
                    }
                    catch (Exception) { throw; }
                }
            }





        }
        #endregion

        public HTTask[] GetVDTasks(int UserID)
        {
            return GetVDFiles(UserID).ToArray();
        }


        public List<HTTask> GetVDFiles(int UserID)
        {
            WELDETECEntities db = new WELDETECEntities();
            List<HTTask> transcriptionsList;

            // This is an inner join, so OutTrans rows with no InhouseWorkFlow row for their TaskID
            // are dropped.
            var qry = from H in db.OutTrans
                      join I in db.InhouseWorkFlows on H.TaskID equals I.TaskID
                      select new { H, I };

            // ToList runs before the projection, so the casts and the DOB fallback run in memory.
            // The casts throw if TaskID or Priority is null.
            transcriptionsList = (from a in qry.Where(x => x.H.UserID == UserID && x.H.Status == ClsConstClassVD.OutTrans_Allotted && x.H.Active == ClsConstClassVD.OutTrans_Active).ToList()
                                  select new HTTask()
                                  {
                                      HTID = a.H.OTID,
                                      TaskID = (long)a.H.TaskID,
                                      PatientName = a.I.PatientName,
                                      DOB = a.I.DOB != null ? a.I.DOB : "",
                                      HospitalNo = a.I.MRN,
                                      DictatorInitials = a.I.DictatorInitials,
                                      Folder = a.H.Folder,
                                      FileName = a.H.FileName,
                                      Priority = (int)a.H.Priority,
                                  }).ToList();
            return transcriptionsList;
        }

        #region VD - Audio Files
        public AudioInfo Begin_VD_Audio_Download(int TaskID, int UserID)
        {
            WELDETECEntities db = new WELDETECEntities();

            int role = db.Users.Where(x => x.ID == UserID).Select(p => p.Role).FirstOrDefault().ToInt();
            OutTran outTran = db.OutTrans.Where(x => x.TaskID == TaskID && x.Status == ClsConstClassVD.OutTrans_Allotted && x.Active == ClsConstClassVD.OutTrans_Active).FirstOrDefault();

            // Only the user the task is allotted to gets real data. Anyone else gets FileName
            // "ERROR" and FileSize 0.
            if (outTran != null && UserID == outTran.UserID)
            {
                Task task = db.Tasks.SingleOrDefault(b => b.TaskID == TaskID);
                if (task != null)
                {
                    AudioInfo audio = new AudioInfo();
                    audio.FileName = task.fileName;
                    // Throws if the task row has no fileSize.
                    audio.FileSize = task.fileSize.Value;
                    return audio;
                }
                else
                {
                    AudioInfo audio = new AudioInfo();
                    audio.FileName = "ERROR";
                    audio.FileSize = 0;
                    return audio;
                }
            }

            else
            {
                AudioInfo audio = new AudioInfo();
                audio.FileName = "ERROR";
                audio.FileSize = 0;
                return audio;
            }
        }

        /// <summary>
        /// The whole file is read again on every call, and the chunk is cut at Position. For
        /// example, a 10-byte file with a chunk size of 4 gives 4 bytes at position 0 (not the
        /// end), 4 bytes at position 4 (not the end), and then 2 bytes at position 8 with EndOfFile
        /// true.
        /// </summary>
        public AudioChunk Download_VD_Audio_Chunk(int TaskID, int Position)
        {
            WELDETECEntities db = new WELDETECEntities();

            InhouseWorkFlow ih = db.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
            if (ih != null)
            {
                // Throws a NullReferenceException if Folder or FileName is null.
                string filePath = ClsConstClass.path_ + "\\" + ih.Folder.ToString() + "\\Audio\\" + ih.FileName.ToString();
                if (System.IO.File.Exists(filePath))
                {
                    byte[] byteArray = System.IO.File.ReadAllBytes(filePath);
                    long len = 0;
                    // At least one full chunk remains after Position, so SubByteArray copies a
                    // full chunk and reports EndOfFile false.
                    if (byteArray.Length > Position + ClsConstClassHT.Default_ArraySize)
                    {
                        len = ClsConstClassHT.Default_ArraySize;
                        ClsAudioChunkResult reslt = SubByteArray(byteArray, len, Position);
                        AudioChunk audioChunk = new AudioChunk();
                        audioChunk.Data = reslt.Data;
                        audioChunk.EndOfFile = reslt.EndofFile;
                        return audioChunk;
                    }
                    else if (byteArray.Length < Position + ClsConstClassHT.Default_ArraySize)
                    {
                        len = byteArray.Length - Position;
                        ClsAudioChunkResult reslt = SubByteArray(byteArray, len, Position);
                        AudioChunk audioChunk = new AudioChunk();
                        audioChunk.Data = reslt.Data;
                        audioChunk.EndOfFile = reslt.EndofFile;
                        return audioChunk;
                    }
                    else
                    {
                        // The file ends exactly at the end of this chunk.
                        len = ClsConstClassHT.Default_ArraySize;
                        ClsAudioChunkResult reslt = SubByteArray(byteArray, len, Position);
                        AudioChunk audioChunk = new AudioChunk();
                        audioChunk.Data = reslt.Data;
                        audioChunk.EndOfFile = true;
                        return audioChunk;
                    }


                }
                else
                {
                    // A missing file gives an empty, final chunk and marks the task as an error.
                    byte[] byteArray = new byte[0];
                    AudioChunk audioChunk = new AudioChunk();
                    audioChunk.Data = byteArray;
                    audioChunk.EndOfFile = true;
                    Insert_FileError(TaskID);
                    return audioChunk;
                }
            }
            else
            {
                byte[] byteArray = new byte[0];
                AudioChunk audioChunk = new AudioChunk();
                audioChunk.Data = byteArray;
                audioChunk.EndOfFile = true;
                Insert_FileError(TaskID);
                return audioChunk;
            }
        }

        /// <summary>
        /// Setting the error status drops the task from GetVDFiles and Begin_VD_Audio_Download,
        /// since both ask for the Allotted status.
        /// </summary>
        public void Insert_FileError(int TaskID)
        {
            WELDETECEntities db = new WELDETECEntities();
            // SingleOrDefault throws if the task has more than one active OutTrans row.
            OutTran ot = db.OutTrans.SingleOrDefault(b => b.TaskID == TaskID && b.Active == ClsConstClassVD.OutTrans_Active);

            if (ot != null)
            {
                ot.Status = ClsConstClassVD.OutTrans_Error;
                db.SaveChanges();
            }
        }
        /// <summary>
        /// The branch is chosen by ClsConstClassHT.Default_ArraySize, not by len. When a full chunk
        /// fits, len bytes are copied, and callers pass len equal to that size there. Otherwise
        /// only the remainder is copied, and len is ignored.
        /// </summary>
        public ClsAudioChunkResult SubByteArray(byte[] byteArray, long len, int position)
        {
            ClsAudioChunkResult reslt = new ClsAudioChunkResult();
            byte[] chunk;

            // A position at or past the end gives an empty array with EndofFile true.
            if (position < byteArray.Length)
            {

                if (byteArray.Length >= position + ClsConstClassHT.Default_ArraySize)
                {
                    chunk = new byte[len];
                    Array.Copy(byteArray, position, chunk, 0, len);
                    // If the chunk reaches exactly the last byte, it is the final one.
                    if (byteArray.Length == position + ClsConstClassHT.Default_ArraySize)
                    {
                        reslt.Data = chunk;
                        reslt.EndofFile = true;
                    }
                    else
                    {
                        reslt.Data = chunk;
                        reslt.EndofFile = false;
                    }
                    return reslt;
                }
                else
                {
                    long remaining = byteArray.Length - position;
                    chunk = new byte[remaining];
                    Array.Copy(byteArray, position, chunk, 0, remaining);
                    //If Desired Length is greater than Array Length
                    reslt.Data = chunk;
                    reslt.EndofFile = true;
                    return reslt;
                }
            }
            else
            {
                chunk = new byte[0];
                reslt.Data = chunk;
                reslt.EndofFile = true;
                return reslt;
            }

        }

        /// <summary>
        /// Builds the same path as the chunk download, so the returned value covers the same bytes
        /// that were served. It returns "" if the workflow row or the file is missing.
        /// </summary>
        public string End_VD_Audio_Download(int TaskID)
        {
            WELDETECEntities db = new WELDETECEntities();

            InhouseWorkFlow ih = db.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
            if (ih != null)
            {
                string filePath = ClsConstClass.path_ + "\\" + ih.Folder.ToString() + "\\Audio\\" + ih.FileName.ToString();
                if (System.IO.File.Exists(filePath))
                {
                    byte[] byteArray = System.IO.File.ReadAllBytes(filePath);
                    return ClsConstClassHT.MD5SHA1(byteArray);
                }
                else
                    return "";
            }
            else
                return "";
        }
        #endregion

        #region VD - Doc File Downloads
        public Transcription Begin_VD_Doc_Download(long TaskID)
        {

            Transcription t;
            string folder;
            string path;
            string baseName;
            System.IO.DirectoryInfo dir;
            System.IO.FileInfo[] files;
            string docPath, docName;
            long fileSize;


            // The list is static, so it is shared by every ClsDBVD instance and outlives this
            // call.
            if (ClsConstClassVD.LstDocBuffer == null)
                ClsConstClassVD.LstDocBuffer = new List<ClsVDDocDownloadBuffer>();
            // Only the first existing entry for this TaskID is removed. A restarted download then
            // begins again at position 0.
            if (ClsConstClassVD.LstDocBuffer.Where(a => a.TaskID == TaskID).Any())
                ClsConstClassVD.LstDocBuffer.Remove(ClsConstClassVD.LstDocBuffer.Where(a => a.TaskID == TaskID).FirstOrDefault());


            t = Get_Transcription(TaskID);

            folder = t.Folder;
            // path_Download is joined to the folder with no separator, so any separator between
            // them must come from its value.
            path = ClsConstClass.path_Download + folder + "\\Doc\\";
            baseName = Path.GetFileNameWithoutExtension(t.FileName);

            dir = new System.IO.DirectoryInfo(path);
            // Any extension counts, as long as the file name before it equals the task's base
            // name.
            files = dir.GetFiles(baseName + ".*");

            docPath = ""; docName = ""; fileSize = 0;
            // The loop leaves the values of the last file that GetFiles returns, and .NET does not
            // promise that order. If no file matches, docPath and docName stay "" and the size
            // stays 0.
            foreach (var fileInfo in files)
            {
                docPath = fileInfo.FullName;
                docName = fileInfo.Name;
                fileSize = fileInfo.Length;
            }

            // The returned name has its extension removed, while the buffer keeps the full path in
            // docPath.
            t.FileName = Path.GetFileNameWithoutExtension(docName);
            t.FileSize = fileSize;


            // The new entry starts at position 0 with an empty Data array, ready for the next
            // download steps to fill.
            ClsConstClassVD.LstDocBuffer.Add(new ClsVDDocDownloadBuffer
            {
                TaskID = TaskID,
                FileName = t.FileName,
                FilePath = docPath,
                Folder = t.Folder,
                FilePosition = 0,
                Data = new byte[0],
                Status = true
            });

            return t;
        }
        #endregion
    }
}
