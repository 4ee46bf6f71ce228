/*
 * Stores templates uploaded as byte streams as .doc files under a template root, lists them, moves
 * deleted ones under a separate deleted-templates root, and serves them back in chunks. Uploads
 * and downloads are sessions kept in static lists on ClsConstClassHT: upload buffers keyed by
 * user, download buffers keyed by user and file name. Each session runs begin, then repeated chunk
 * calls, then end, and the end call removes it. Every path built from caller input is checked with
 * IsWithinFolder against its root before the disk is touched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SelmeLor
{
    public class ClsDBTemplate
    {
        #region TEMPLATE UPLOAD TO SERVER
        /// <summary>
        /// Opens an upload session, but only for users whose Role in the Users table equals
        /// ClsConstClass.FRMANAGER; other users get false and no buffer.
        /// </summary>
        public bool BeginTemplateUpload(int UserID)
        {
            if (ClsConstClassHT.LstTempBuffer == null)
            {
                ClsConstClassHT.LstTempBuffer = new List<ClsTemplateBuffer>();
            }

            WELDETECEntities db = new WELDETECEntities();
            int Role = Extensions.ToInt(db.Users.Where(x => x.ID == UserID).Select(p => p.Role).FirstOrDefault());
            if (Role == ClsConstClass.FRMANAGER)
            {
                // Drops any earlier session for this user so the new one starts at position 0.
                // When there is none, FirstOrDefault gives null and Remove finds nothing to
                // remove.
                ClsConstClassHT.LstTempBuffer.Remove(ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).FirstOrDefault());
                ClsConstClassHT.LstTempBuffer.Add(new ClsTemplateBuffer() { Position = 0, Buffer = new byte[0], UserID = UserID });
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one chunk to the user's upload buffer. FilePosition must be greater than the
        /// bytes already held. For example, after a 500-byte first chunk the position is 500, so
        /// the next chunk must be sent with a FilePosition above 500.
        /// </summary>
        public bool UploadTemplateChunk(int UserID, byte[] Data, int FilePosition)
        {
            try
            {
                if (ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).Any())
                {
                    ClsTemplateBuffer objTmpBuffer = ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).FirstOrDefault();
                    if (objTmpBuffer.Position < FilePosition)
                    {
                        objTmpBuffer.Buffer = ClsConstClassHT.Combine(objTmpBuffer.Buffer, Data);
                        objTmpBuffer.Position = objTmpBuffer.Buffer.Length;
                        return true;
                    }
                    else
                    {
                        // A repeated or out-of-order chunk discards the whole buffer, so the
                        // client must restart with BeginTemplateUpload.
                        ClsConstClassHT.LstTempBuffer.Remove(ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).FirstOrDefault());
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
                ClsConstClassHT.LstTempBuffer.Remove(ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).FirstOrDefault());
                return false;
            }
        }

        /// <summary>
        /// Writes the buffer to disk only if its MD5SHA1 value matches the caller's Hash exactly as
        /// a string.
        /// </summary>
        public bool EndTemplateUpload(int UserID, String Folder, String FileName, String Hash)
        {
            try
            {
                if (ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).Any())
                {
                    string HashCode = ClsConstClassHT.MD5SHA1(ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).Select(a => a.Buffer).FirstOrDefault());
                    if (HashCode == Hash)
                    {
                        string folderPath = ClsConstClass.Template_Path + "\\" + Folder;
                        // The .doc extension is always appended, so callers pass the name without
                        // it.
                        FileName = FileName + ".doc";

                        string templateFilePath = folderPath + "\\" + FileName;
                        // Rejects names or folders containing segments such as .. that resolve
                        // outside the template root.
                        if (!IsWithinFolder(templateFilePath, ClsConstClass.Template_Path))
                            return false;
                        if (!Directory.Exists(folderPath))
                            Directory.CreateDirectory(folderPath);
                        File.WriteAllBytes(templateFilePath, ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).Select(a => a.Buffer).FirstOrDefault());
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
                    // Runs on success, mismatch and error alike, so each End call closes the
                    // session and a failed upload must be resent from the start.
                    ClsConstClassHT.LstTempBuffer.Remove(ClsConstClassHT.LstTempBuffer.Where(x => x.UserID == UserID).FirstOrDefault());
                }
                catch { }
            }
        }

        /// <summary>
        /// Does not delete the file; it moves it into a matching folder under
        /// Deleted_Template_Path.
        /// </summary>
        public bool DeleteTemplate(int UserID, String Folder, string FileName)
        {
            try
            {
                string FileNameOriginal = FileName;
                FileName = FileName + ".doc";
                // Folder is appended with no separator in between, so it is expected to start with
                // one, as the relative paths returned by GetTemplateFolders do when the root has
                // no trailing separator.
                string templateFilePath = ClsConstClass.Template_Path + Folder + "\\" + FileName;
                if (!IsWithinFolder(templateFilePath, ClsConstClass.Template_Path))
                {
                    return false;
                }
                if (!File.Exists(templateFilePath))
                {
                    return false;
                }
                String DeletedPath = ClsConstClass.Deleted_Template_Path + Folder;
                // The archived name is the original name, the user ID and a minute-precision
                // timestamp, such as Report_7_ followed by ddMMyyyyHHmm. If the same user deletes
                // the same name twice within one minute, the target already exists, File.Move
                // throws, and the catch returns false.
                string deletedFilepath = ClsConstClass.Deleted_Template_Path + Folder + "\\" + FileNameOriginal + "_" + UserID.ToString() + "_" + DateTime.Now.ToString("ddMMyyyyHHmm") + ".doc";
                if (!IsWithinFolder(deletedFilepath, ClsConstClass.Deleted_Template_Path))
                {
                    return false;
                }
                if (!Directory.Exists(DeletedPath))
                    Directory.CreateDirectory(DeletedPath);
                File.Move(templateFilePath, deletedFilepath);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Lists every subfolder at any depth, with the root path text removed to leave paths
        /// relative to the root.
        /// </summary>
        public List<ClsTemplateFileFolders> GetTemplateFolders()
        {
            String TemplatePath = ClsConstClass.Template_Path;
            string[] allfolders = System.IO.Directory.GetDirectories(TemplatePath, "*", System.IO.SearchOption.AllDirectories);

            List<String> FolderList = allfolders.ToList<String>();
            List<ClsTemplateFileFolders> ObjFolderList = FolderList.Select(x => new ClsTemplateFileFolders()
            {
                TemplatePath = x.Replace(TemplatePath, ""),
            }
            ).ToList();

            return ObjFolderList;
        }

        /// <summary>
        /// Lists files at any depth below one folder, giving paths relative to that folder plus
        /// full server paths, sizes and MD5SHA1 values. An out-of-root folder yields an empty list.
        /// </summary>
        public List<ClsTemplateFile> GetTemplateFileList(String Folder)
        {
            // The trailing separator makes the Replace below strip the separator as well, so local
            // paths have no leading one.
            String TemplatePath_ = ClsConstClass.Template_Path + Folder + Path.DirectorySeparatorChar;
            if (!IsWithinFolder(TemplatePath_, ClsConstClass.Template_Path))
                return new List<ClsTemplateFile>();
            string[] allfiles = System.IO.Directory.GetFiles(TemplatePath_, "*", System.IO.SearchOption.AllDirectories);

            List<String> FileList = allfiles.ToList<String>();
            List<ClsTemplateFile> ObjFileList = FileList.Select(x => new ClsTemplateFile()
                {
                    TemplateLocalPath =x.Replace(TemplatePath_, ""),
                    TemplateServerPath = x,
                    FileSize = new FileInfo(x).Length,
                    HashCode = ClsConstClassHT.MD5SHA1(x),
                    TemplateName = Path.GetFileName(x)
                }
                ).ToList();

            return ObjFileList;
        }

        /// <summary>
        /// Same listing as GetTemplateFileList but over the whole root, so the relative paths
        /// include the subfolder.
        /// </summary>
        public List<ClsTemplateFile> GetTemplateFileList_()
        {
            String TemplatePath_ = ClsConstClass.Template_Path;
            string[] allfiles = System.IO.Directory.GetFiles(TemplatePath_, "*", System.IO.SearchOption.AllDirectories);

            List<String> FileList = allfiles.ToList<String>();
            List<ClsTemplateFile> ObjFileList = FileList.Select(x => new ClsTemplateFile()
            {
                TemplateLocalPath = x.Replace(TemplatePath_, ""),
                TemplateServerPath = x,
                FileSize = new FileInfo(x).Length,
                HashCode = ClsConstClassHT.MD5SHA1(x),
                TemplateName = Path.GetFileName(x)
            }
                ).ToList();

            return ObjFileList;
        }

        #endregion

        #region TEMPLATE DOWNLOAD FROM SERVER
        /// <summary>
        /// Opens a download session for one file. TemplateServerPath comes from the caller's
        /// object, which is why it is checked against the root here.
        /// </summary>
        public bool BeginTemplatDownload(int UserID, string PID, ClsTemplateFile ObjTemp)
        {
            if (ClsConstClassHT.LstTemplateBuffer == null)
            {
                ClsConstClassHT.LstTemplateBuffer = new List<ClsTemplateDownloadBuffer>();
            }

            // Only one session per user and file name; starting again resets the position to 0.
            if (ClsConstClassHT.LstTemplateBuffer.Where(a => a.UserID == UserID && a.FileName == ObjTemp.TemplateName).Any())
            {
                ClsConstClassHT.LstTemplateBuffer.Remove(ClsConstClassHT.LstTemplateBuffer.Where(a => a.UserID == UserID && a.FileName == ObjTemp.TemplateName).FirstOrDefault());
            }

            try
            {
                if (!IsWithinFolder(ObjTemp.TemplateServerPath, ClsConstClass.Template_Path))
                    return false;
                ClsConstClassHT.LstTemplateBuffer.Add(new ClsTemplateDownloadBuffer()
                {
                    FileName = ObjTemp.TemplateName,
                    Data = new byte[0],
                    FilePath = ObjTemp.TemplateServerPath,
                    FilePosition = 0,
                    UserID = UserID,
                    Status = true
                });
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the next chunk only when filePosition equals the session's position, so the
        /// client sends back the offset it has received so far. For a file two and a half chunks
        /// long, the first two calls return full chunks with EndOfFile false and the third returns
        /// the half chunk with EndOfFile true.
        /// </summary>
        public DownloadChunk Download_TemplateChunk(int UserID, string FileName, long filePosition)
        {
            if (ClsConstClassHT.LstTemplateBuffer.Where(a => a.FileName == FileName && a.UserID == UserID).Any())
            {
                ClsTemplateDownloadBuffer objBuff = ClsConstClassHT.LstTemplateBuffer.Where(a => a.FileName == FileName && a.UserID == UserID).FirstOrDefault();
                if (objBuff.FilePosition == filePosition)
                {
                    // The whole file is read again on every call; only the slice at the current
                    // position is returned.
                    byte[] FileData = File.ReadAllBytes(objBuff.FilePath);
                    long len = 0;
                    // EndOfFile is read from Status after SubByteArray has updated it, so it is
                    // false here because data remains after this chunk.
                    if (FileData.Length > objBuff.FilePosition + ClsConstClassHT.Default_ArraySize)
                    {
                        len = ClsConstClassHT.Default_ArraySize;
                        byte[] SubData = SubByteArray(UserID, FileName, FileData, len);
                        objBuff.Data = ClsConstClassHT.Combine(objBuff.Data, SubData);
                        DownloadChunk Chunk = new DownloadChunk();
                        Chunk.Data = SubData;
                        Chunk.EndOfFile = objBuff.Status;
                        return Chunk;
                    }
                    else if (FileData.Length < objBuff.FilePosition + ClsConstClassHT.Default_ArraySize)
                    {
                        len = FileData.Length - objBuff.FilePosition;
                        byte[] SubData = SubByteArray(UserID, FileName, FileData, len);
                        objBuff.Data = ClsConstClassHT.Combine(objBuff.Data, SubData);
                        DownloadChunk Chunk = new DownloadChunk();
                        Chunk.Data = SubData;
                        Chunk.EndOfFile = objBuff.Status;
                        return Chunk;
                    }
                    else
                    {
                        // Exactly one chunk remains, so this is the final chunk.
                        len = ClsConstClassHT.Default_ArraySize;
                        byte[] SubData = SubByteArray(UserID, FileName, FileData, len);
                        objBuff.Data = ClsConstClassHT.Combine(objBuff.Data, SubData);
                        DownloadChunk Chunk = new DownloadChunk();
                        Chunk.Data = SubData;
                        Chunk.EndOfFile = true;
                        return Chunk;
                    }
                }
                else
                {
                    // A position mismatch returns an empty chunk marked EndOfFile, which looks the
                    // same as a finished download except for the empty data.
                    byte[] SubData = new byte[0];
                    DownloadChunk Chunk = new DownloadChunk();
                    Chunk.Data = SubData;
                    Chunk.EndOfFile = true;
                    return Chunk;
                }
            }
            else
            {
                byte[] SubData = new byte[0];
                DownloadChunk Chunk = new DownloadChunk();
                Chunk.Data = SubData;
                Chunk.EndOfFile = true;
                return Chunk;
            }

        }

        /// <summary>
        /// Cuts the next slice from byteArray at the session's FilePosition and moves the position
        /// forward, which is the state Download_TemplateChunk relies on.
        /// </summary>
        public byte[] SubByteArray(int UserID, string FileName, byte[] byteArray, long len)
        {
            if (ClsConstClassHT.LstTemplateBuffer.Where(a => a.UserID == UserID && a.FileName == FileName).Any())
            {
                ClsTemplateDownloadBuffer objBuff = ClsConstClassHT.LstTemplateBuffer.Where(a => a.UserID == UserID && a.FileName == FileName).FirstOrDefault();
                if (objBuff.FilePosition < byteArray.Length)
                {
                    // This branch advances by Default_ArraySize while copying len bytes; the shown
                    // callers pass len equal to Default_ArraySize whenever this branch is taken,
                    // so the two agree.
                    if (byteArray.Length >= objBuff.FilePosition + ClsConstClassHT.Default_ArraySize)
                    {
                        byte[] buffer = new byte[len];
                        Array.Copy(byteArray, objBuff.FilePosition, buffer, 0, len);
                        objBuff.FilePosition = objBuff.FilePosition + ClsConstClassHT.Default_ArraySize;
                        if (byteArray.Length == objBuff.FilePosition)
                        {
                            objBuff.Status = true;
                        }
                        else
                        {
                            objBuff.Status = false;
                        }
                        return buffer;
                    }
                    else
                    {
                        // Copies whatever is left and marks the session complete.
                        long LenRem = byteArray.Length - objBuff.FilePosition;
                        byte[] buffer = new byte[LenRem];
                        Array.Copy(byteArray, objBuff.FilePosition, buffer, 0, LenRem);
                        objBuff.FilePosition = objBuff.FilePosition + LenRem;
                        objBuff.Status = true;
                        return buffer;
                    }

                }
                else
                {
                    byte[] buffer = new byte[0];
                    return buffer;
                }
            }
            else
            {
                byte[] buffer = new byte[0];
                return buffer;
            }
        }

        /// <summary>
        /// Returns the MD5SHA1 value of the file now on disk so the client can check what it
        /// received. It returns an empty string when there is no session or reading fails.
        /// </summary>
        public string End_Template_Download(int UserID, String FileName)
        {
            try
            {
                if (ClsConstClassHT.LstTemplateBuffer.Where(a => a.UserID == UserID && a.FileName == FileName).Any())
                {
                    ClsTemplateDownloadBuffer objBuff = ClsConstClassHT.LstTemplateBuffer.Where(a => a.UserID == UserID && a.FileName == FileName).FirstOrDefault();
                    // Hashes the file as re-read, not the accumulated Data, so a file changed
                    // during the download will not match.
                    byte[] FileData = File.ReadAllBytes(objBuff.FilePath);
                    return ClsConstClassHT.MD5SHA1(FileData);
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
                try
                {
                    // Closes the session whatever the outcome, so a second End call returns an
                    // empty string.
                    ClsConstClassHT.LstTemplateBuffer.Remove(ClsConstClassHT.LstTemplateBuffer.Where(a => a.UserID == UserID && a.FileName == FileName).FirstOrDefault());
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form, so segments such as .. are collapsed, then tests a
        /// prefix match that ignores case. A path equal to the base itself passes. An empty base
        /// means the current directory.
        /// </summary>
        private static bool IsWithinFolder(string path, string baseFolder)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // Trimming and then adding exactly one separator keeps a sibling such as C:\T2 from
            // matching base C:\T, because C:\T2\ does not start with C:\T\.
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd(separators) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(separators) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
