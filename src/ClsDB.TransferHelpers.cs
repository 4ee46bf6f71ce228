/*
 * Reads and updates task data for the file recognition flow, and serves file contents in
 * fixed-size chunks. The query methods each open their own WELDETECEntities context and shape
 * Tasks, FRFileLists, InhouseWorkFlows and FolderRules rows into FrFileList_, FRFileUploadDetails,
 * FileDetails_Upload_ and Transcription objects; dates are formatted in memory after AsEnumerable.
 * The three SubByteArray methods keep their read position and done flag in static ClsConstClass
 * fields, one pair per stream, so chunks come out in call order and the position carries over
 * between calls. Download_Local writes the bytes held in ClsConstClass.File_Download to a .doc
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Data.Entity;
using System.Linq.Expressions;
using System.ServiceModel;

namespace SelmeLor
{
    public partial class ClsDB
    {
        #region  File Recognition Process


        #region  File Recognition Get

        /// <summary>
        /// Lists the user's recognition files that are both in processing status and active, each
        /// paired with its workflow row by TaskID; a file with no workflow row is dropped by the
        /// inner join.
        /// </summary>
        public List<FrFileList_> GetFRTasks_(int UserID)
        {
            WELDETECEntities Entities = new WELDETECEntities();
            List<FrFileList_> listOfFileList_;

            var details = from F in Entities.FRFileLists
                         join I in Entities.InhouseWorkFlows
                           on F.TaskID equals I.TaskID
                        where (F.UserID == UserID && F.Status == ClsConstClass.FR_Processing
                            && F.Active == ClsConstClass.FR_Active)
                         select new {F, I};
                          

               // SLNO is numbered in memory after ToList, 1-based in result order, so the first
               // row gets 1. Calling .Value on a null TaskID, HospitalID or Priority throws, and a
               // null DOB becomes an empty string.
               listOfFileList_ = details.ToList().Select((x, index) => new FrFileList_
                         {
                             SLNO=index+1,
                             FRID = x.F.FRID,
                             TaskID = x.F.TaskID.Value,
                             HospitalID = x.I.HospitalID.Value,
                             ClientNo = x.I.ClientNumber,
                             PatientName = x.I.PatientName,
                             DOB = x.I.DOB != null ? x.I.DOB : "",
                             HospitalNo = x.I.MRN,
                             DictatorInitials = x.I.DictatorInitials,
                             Folder = x.F.Folder,
                             FileName = x.F.FileName,
                             Priority = x.F.Priority.Value
                         }).ToList();
               return listOfFileList_;

        }


        /// <summary>
        /// Returns the task's file name without its extension and its date as the folder name, or
        /// null when no task has this ID.
        /// </summary>
        private FRFileUploadDetails GetFileDetails(long TaskID)
        {
            WELDETECEntities Entities = new WELDETECEntities();
            // ToString with a format string runs only after AsEnumerable, in memory. A task dated
            // 5 March 2024 gives the folder "05032024", and a null date makes .Value throw.
            var details = (from p in Entities.Tasks
                           where p.TaskID == TaskID

                           select new
                           {
                               date = p.date,
                               fileName = p.fileName,

                           }).AsEnumerable().Select(a => new { date = a.date.Value.ToString("ddMMyyyy"), filename = a.fileName });

            var fileUploadDetails = (from x in details

                                     select new FRFileUploadDetails
                                     {
                                         // Only the last extension is removed, so "rec.part1.wav"
                                         // becomes "rec.part1".
                                         FileName = Path.GetFileNameWithoutExtension(x.filename),
                                         Folder = x.date,

                                     }).FirstOrDefault();
            return fileUploadDetails;
        }

        /// <summary>
        /// Same lookup as GetFileDetails, but it keeps the full file name with its extension and
        /// adds the file size and client number. It returns null when the task is missing.
        /// </summary>
        private FileDetails_Upload_ GetFileDetails_(long TskId)
        {
            WELDETECEntities Entities = new WELDETECEntities();
            var details = (from p in Entities.Tasks
                           where p.TaskID == TskId

                           select new
                           {
                               fileName = p.fileName,
                               date = p.date,
                               fileSize = p.fileSize,
                               clientNumber = p.clientNumber,
                           }).AsEnumerable().Select(a => new
                           {
                               fileName = a.fileName,
                               date = a.date.Value.ToString("ddMMyyyy"),
                               fileSize = a.fileSize,
                               clientNo = a.clientNumber,
                           });

            var fileUploadDetails = (from x in details

                                     select new FileDetails_Upload_
                                     {
                                         Filename = x.fileName,
                                         Date_ = x.date,
                                         FileSize_ = x.fileSize.Value,
                                         ClientNumber_ = x.clientNo
                                     }).FirstOrDefault();
            return fileUploadDetails;
        }

        /// <summary>
        /// Marks the task's upload as completed and saves it. A missing task changes nothing, and
        /// more than one row with this TaskID makes SingleOrDefault throw.
        /// </summary>
        private void CompleteUploadTask(long TaskID)
        {
            WELDETECEntities Entities = new WELDETECEntities();
            var result_Task = Entities.Tasks.SingleOrDefault(b => b.TaskID == TaskID);
            if (result_Task != null)
            {
                result_Task.uploadstatus = ClsConstClass.UploadStatus_Completed;
                Entities.SaveChanges();
            }
        }

        /// <summary>
        /// Builds the Transcription for a task. Dictator initials are parsed from the workflow file
        /// name and used to find the dictator's folder rule, then task and workflow fields are
        /// joined and formatted. It returns null when no joined row exists.
        /// </summary>
        private Transcription Get_Transcription(long TaskID)
        {
            WELDETECEntities Entities = new WELDETECEntities();
            string fileName = "", DictatorInitials = "";
            var result = Entities.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
            string DictatorFolder = "";
            if (result != null)
            {
                fileName = result.FileName;

                try
                {
                    // The initials are the first four characters between the first "(" and the
                    // last ")". For "rec (ABCD 01).wav", start is just after "(", sub is "ABCD 01"
                    // and the initials are "ABCD".
                    if (fileName.Contains("(") && fileName.Contains(")"))
                    {
                        string Full = fileName.Trim();
                        int start = Full.IndexOf("(") + "(".Length;
                        int end = Full.LastIndexOf(")");
                        string sub = Full.Substring(start, end - start);
                        DictatorInitials = sub.Substring(0, 4);
                    }
                }
                catch (Exception) { }
                if (DictatorInitials != "")
                {
                    // The rule has to match the initials, hospital and client number together. No
                    // match leaves DictatorFolder empty, and several matches make SingleOrDefault
                    // throw.
                    var resultFolderRule = Entities.FolderRules.SingleOrDefault(x => (x.Initials == DictatorInitials && x.HospitalID ==
                         result.HospitalID && x.ClientNo == result.ClientNumber));
                    if (resultFolderRule != null)
                    {
                        DictatorFolder = resultFolderRule.Folder;
                    }
                }
            }


            // DictatorFolder is a local value passed into the query, so every row carries the same
            // folder, and FileSize is always 0.
            var file = (from t in Entities.InhouseWorkFlows
                        join T in Entities.Tasks
                        on t.TaskID equals T.TaskID
                        select new { I = t, T }).
                        Where(D => D.T.TaskID == TaskID).
                        Select(G => new
                        {
                            fileName = G.T.fileName,
                            date = G.T.date,
                            DictatorInitials = G.I.DictatorInitials,
                            PatientName = G.I.PatientName,
                            MRN = G.I.MRN,
                            DOB = G.I.DOB,
                            department = G.T.department,
                            DictatorFolder_ = DictatorFolder,
                            FileSize_ = 0
                        }).
                        AsEnumerable().
                        Select(G => new
                        {
                            fileName = G.fileName,
                            date = G.date.Value.ToString("dd-MM-yyyy"),
                            DictatorInitials = G.DictatorInitials,
                            PatientName = G.PatientName,
                            MRN = G.MRN,
                            DOB = G.DOB != null ? G.DOB : "",
                            department = G.department,
                            PathDate = G.date.Value.ToString("ddMMyy"),
                            Folder = G.date.Value.ToString("ddMMyyyy"),
                            DictatorFolder_ = G.DictatorFolder_,
                            FileSize_ = G.FileSize_
                        });

            var filesToshow = (from x in file
                               select new Transcription
                               {
                                   FileName = x.fileName,
                                   File_Date = x.date,
                                   DictatoInitials = x.DictatorInitials,
                                   PatientName = x.PatientName,
                                   HospitalNo = x.MRN,
                                   DOB = x.DOB,
                                   Department = x.department,
                                   Path_Date = x.PathDate,
                                   Folder = x.Folder,
                                   Dictator_Folder = x.DictatorFolder_,
                                   FileSize = x.FileSize_
                               }).FirstOrDefault();
            return filesToshow;
        }

        /// <summary>
        /// Returns the next chunk of byteArray starting at the shared FilePosition_Download and
        /// moves that position forward. status_Download is set true once the end is reached, and an
        /// empty array comes back when the position is already at or past the end. Nothing here
        /// resets the position between files.
        /// </summary>
        public byte[] SubByteArray(byte[] byteArray, long len)
        {
            byte[] data;
            if (ClsConstClass.FilePosition_Download < byteArray.Length)
            {
                // Fewer than Default_ArraySize bytes remain, so all of them are returned. With
                // length 10, chunk 4 and position 8, two bytes are copied and the position becomes
                // 10.
                if (byteArray.Length < ClsConstClass.FilePosition_Download + ClsConstClass.Default_ArraySize)
                {
                    long remaining = byteArray.Length - ClsConstClass.FilePosition_Download;
                    data = new byte[remaining];
                    Array.Copy(byteArray, ClsConstClass.FilePosition_Download, data, 0, remaining);
                    ClsConstClass.FilePosition_Download += remaining;
                    ClsConstClass.status_Download = true;
                    return data;
                }
                else
                {
                    // The array holds len bytes, but the position always moves by
                    // Default_ArraySize. With length 8, chunk 4 and position 4, the sum equals the
                    // length, so this is the last chunk and the flag is set true.
                    data = new byte[len];
                    if (byteArray.Length == ClsConstClass.FilePosition_Download + ClsConstClass.Default_ArraySize)
                    {
                        Array.Copy(byteArray, ClsConstClass.FilePosition_Download, data, 0, len);
                        ClsConstClass.FilePosition_Download += ClsConstClass.Default_ArraySize;
                        ClsConstClass.status_Download = true;
                    }
                    else
                    {
                        // More data follows. With length 10, chunk 4 and position 0, four bytes
                        // are copied, the position becomes 4 and the flag stays false.
                        Array.Copy(byteArray, ClsConstClass.FilePosition_Download, data, 0, len);
                        ClsConstClass.FilePosition_Download += ClsConstClass.Default_ArraySize;
                        ClsConstClass.status_Download = false;
                    }
                    return data;
                }
            }
            else
            {
                // Position is at or past the end; the flag is left as it was.
                data = new byte[0];
                return data;
            }
        }


        /// <summary>
        /// Works the same way as SubByteArray but uses its own FilePosition_Download_FR_Audio and
        /// status_Download_FR_Audio, so an audio stream keeps its position apart from the other two
        /// streams.
        /// </summary>
        public byte[] SubByteArrayFRAudio(byte[] byteArray, long len)
        {
            byte[] data;
            if (ClsConstClass.FilePosition_Download_FR_Audio < byteArray.Length)
            {
                if (byteArray.Length < ClsConstClass.FilePosition_Download_FR_Audio + ClsConstClass.Default_ArraySize)
                {
                    long remaining = byteArray.Length - ClsConstClass.FilePosition_Download_FR_Audio;
                    data = new byte[remaining];
                    Array.Copy(byteArray, ClsConstClass.FilePosition_Download_FR_Audio, data, 0, remaining);
                    ClsConstClass.FilePosition_Download_FR_Audio += remaining;
                    ClsConstClass.status_Download_FR_Audio = true;
                    return data;
                }
                else
                {
                    data = new byte[len];
                    // The position moves by Default_ArraySize first and is then compared with the
                    // length. Reaching it exactly marks the last chunk, which gives the same
                    // result as the check before the copy in SubByteArray.
                    Array.Copy(byteArray, ClsConstClass.FilePosition_Download_FR_Audio, data, 0, len);
                    ClsConstClass.FilePosition_Download_FR_Audio += ClsConstClass.Default_ArraySize;
                    if (byteArray.Length == ClsConstClass.FilePosition_Download_FR_Audio)
                    {
                        ClsConstClass.status_Download_FR_Audio = true;
                    }
                    else
                    {
                        ClsConstClass.status_Download_FR_Audio = false;
                    }


                    return data;
                }
            }
            else
            {
                data = new byte[0];
                return data;
            }
        }

        /// <summary>
        /// Chunked read over the recognition document, using its own FilePosition_Download_FR_Doc
        /// and status_Download_FR_Doc with the same three cases: the remainder, a full chunk, or
        /// empty once past the end.
        /// </summary>
        public byte[] SubByteArrayFRDoc(byte[] byteArray, long len)
        {
            byte[] data;
            if (ClsConstClass.FilePosition_Download_FR_Doc < byteArray.Length)
            {
                if (byteArray.Length < ClsConstClass.FilePosition_Download_FR_Doc + ClsConstClass.Default_ArraySize)
                {
                    long remaining = byteArray.Length - ClsConstClass.FilePosition_Download_FR_Doc;
                    data = new byte[remaining];
                    Array.Copy(byteArray, ClsConstClass.FilePosition_Download_FR_Doc, data, 0, remaining);
                    ClsConstClass.FilePosition_Download_FR_Doc += remaining;
                    ClsConstClass.status_Download_FR_Doc = true;
                    return data;
                }
                else
                {
                    data = new byte[len];
                    Array.Copy(byteArray, ClsConstClass.FilePosition_Download_FR_Doc, data, 0, len);
                    // The flag turns true only when the moved position equals the length exactly.
                    // Otherwise a later call returns the remainder.
                    ClsConstClass.FilePosition_Download_FR_Doc += ClsConstClass.Default_ArraySize;
                    if (byteArray.Length == ClsConstClass.FilePosition_Download_FR_Doc)
                    {
                        ClsConstClass.status_Download_FR_Doc = true;
                    }
                    else
                    {
                        ClsConstClass.status_Download_FR_Doc = false;
                    }

                    return data;
                }
            }
            else
            {
                data = new byte[0];
                return data;
            }
        }

        /// <summary>
        /// Writes the bytes in ClsConstClass.File_Download to TEST_PATH\folder\name.doc. The last
        /// extension is replaced, so "note.v1.wav" becomes "note.v1.doc".
        /// </summary>
        public void Download_Local(string filename, string folder)
        {
            int i = filename.LastIndexOf(".");
            if (i >= 0) filename = filename.Substring(0, i);
            string FolderPath = ClsConstClass.TEST_PATH + "\\" + folder;
            // CreateDirectory also creates any missing parent folders, and WriteAllBytes replaces
            // a file that already exists.
            if (!Directory.Exists(FolderPath)) Directory.CreateDirectory(FolderPath);
            string FilePath = FolderPath + "\\" + filename + ".doc";
            File.WriteAllBytes(FilePath, ClsConstClass.File_Download);
        }

        #endregion

        #endregion
    }
}
