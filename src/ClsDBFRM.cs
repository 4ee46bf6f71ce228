/*
 * Serves audio and document files tied to a task ID in fixed-size chunks, and also lists task
 * files by date and reads an update flag, using the WELDETECEntities context and files under
 * ClsConstClass.path_. A download is three independent calls: a Begin method returns a name and
 * size, a Download chunk method is called with a byte position and returns a slice with an
 * end-of-file flag, and an End method returns ClsConstClassHT.MD5SHA1 of the whole file. No state
 * is kept between calls, so the caller tracks the position. Each call opens a new context, looks
 * up the record again and rereads the entire file. A missing record or file is reported as an
 * "ERROR" name, an empty chunk marked end of file, or an empty string.
 */
namespace SelmeLor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.IO;
    using System.Data.Entity;

    public class ClsDBFRM
    {
        /// <summary>
        /// Reads the name and size from the Tasks table, not from InhouseWorkFlows, which the audio
        /// chunk and End calls use. The size therefore comes from the stored fileSize column rather
        /// than from the file on disk, and a null fileSize becomes 0. SingleOrDefault throws if
        /// more than one task has the same ID.
        /// </summary>
        public AudioInfo Begin_FRM_AudioDownload(int TaskID)
        {
            var entities = new WELDETECEntities();
            var task = entities.Tasks.SingleOrDefault(b => b.TaskID == TaskID);
            if (task != null)
            {
                AudioInfo info = new AudioInfo();
                info.FileName = task.fileName;
                info.FileSize = task.fileSize.GetValueOrDefault();
                return info;
            }
            else
            {
                // "ERROR" with size 0 marks an unknown task, and no exception is raised, so the
                // name is the only signal.
                AudioInfo info = new AudioInfo();
                info.FileName = "ERROR";
                info.FileSize = 0;
                return info;
            }
        }

        /// <summary>
        /// Returns the slice of the audio file that starts at byte Position, rereading the whole
        /// file on every call.
        /// </summary>
        public AudioChunk Download_FRM_AudioChunk(int TaskID, int Position)
        {
            var entities = new WELDETECEntities();
            InhouseWorkFlow Details = entities.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
            if (Details != null)
            {
                // No separator is added between path_ and Folder. With Folder T1 and FileName
                // a.wav the result is path_ followed by T1\Audio\a.wav.
                string FilePath = ClsConstClass.path_ + Details.Folder.ToString() + "\\Audio\\" + Details.FileName.ToString();
                if (File.Exists(FilePath))
                {
                    Byte[] FileData = File.ReadAllBytes(FilePath);
                    long length = 0;
                    // The three branches choose the length and the end flag. With a 10-byte file
                    // and a chunk size of 4, positions 0 and 4 land here and return 4 bytes with
                    // EndOfFile false. Position 8 takes the next branch and returns the last 2
                    // bytes with EndOfFile true.
                    if (FileData.Length > (Position + ClsConstClassHT.Default_ArraySize))
                    {
                        length = ClsConstClassHT.Default_ArraySize;
                        ClsAudioChunkResult data = SubByteArray(FileData, length, Position);
                        AudioChunk chunk = new AudioChunk();
                        chunk.Data = data.Data;
                        chunk.EndOfFile = data.EndofFile;
                        return chunk;
                    }
                    else if (FileData.Length < (Position + ClsConstClassHT.Default_ArraySize))
                    {
                        // If Position is at or past the end, this length is zero or negative.
                        // SubByteArray ignores it in that case and returns an empty array with
                        // EndofFile true.
                        length = FileData.Length - Position;
                        ClsAudioChunkResult data = SubByteArray(FileData, length, Position);
                        AudioChunk chunk = new AudioChunk();
                        chunk.Data = data.Data;
                        chunk.EndOfFile = data.EndofFile;
                        return chunk;
                    }
                    else
                    {
                        length = ClsConstClassHT.Default_ArraySize;
                        ClsAudioChunkResult data = SubByteArray(FileData, length, Position);
                        AudioChunk chunk = new AudioChunk();
                        chunk.Data = data.Data;
                        chunk.EndOfFile = true;
                        return chunk;
                    }
                }
                else
                {
                    // A missing file gets the same result as an unknown task or a position past
                    // the end: an empty chunk flagged as the end, so the cases cannot be told
                    // apart.
                    byte[] nulldata = new byte[0];
                    AudioChunk chunk = new AudioChunk();
                    chunk.Data = nulldata;
                    chunk.EndOfFile = true;
                    return chunk;
                }
            }
            else
            {
                byte[] nulldata = new byte[0];
                AudioChunk chunk = new AudioChunk();
                chunk.Data = nulldata;
                chunk.EndOfFile = true;
                return chunk;
            }
        }

        /// <summary>
        /// Hashes the entire audio file at the same path the chunk call uses, and returns an empty
        /// string when the record or file is missing. Unlike the doc variant, exceptions are not
        /// caught here.
        /// </summary>
        public string End_FRM_AudioDownload(int TaskID)
        {
            var entities = new WELDETECEntities();
            InhouseWorkFlow Details = entities.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
            if (Details != null)
            {
                string FilePath = ClsConstClass.path_ + Details.Folder.ToString() + "\\Audio\\" + Details.FileName.ToString();
                if (File.Exists(FilePath))
                {
                    Byte[] FileData = File.ReadAllBytes(FilePath);
                    return (ClsConstClassHT.MD5SHA1(FileData));
                }
                return "";
            }
            return "";
        }


        /// <summary>
        /// The document name is the record's FileName with its extension replaced by .doc (abc.wav
        /// becomes abc.doc), found under the Doc folder. The size is the byte count actually read
        /// from disk, unlike the audio Begin call.
        /// </summary>
        public DocInfo Begin_FRM_DocDownload(long TaskID)
        {
            var entities = new WELDETECEntities();
            DocInfo info = new DocInfo();
            InhouseWorkFlow Details = entities.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == TaskID);
            if (Details != null)
            {
                string FilePath = ClsConstClass.path_ + Details.Folder.ToString() + "\\Doc\\" + Path.GetFileNameWithoutExtension(Details.FileName.ToString()) + ".doc";
                if (File.Exists(FilePath))
                {
                    info.FileName = Path.GetFileNameWithoutExtension(Details.FileName.ToString()) + ".doc";
                    Byte[] FileData = File.ReadAllBytes(FilePath);
                    info.FileSize = FileData.Length;
                    return info;
                }
                else
                {
                    info.FileName = "ERROR";
                    info.FileSize = 0;
                    return info;
                }
            }
            else
            {
                info.FileName = "ERROR";
                info.FileSize = 0;
                return info;
            }
        }

        /// <summary>
        /// Uses the same chunking as Download_FRM_AudioChunk, but reads the .doc path built as in
        /// Begin_FRM_DocDownload and returns a DownloadChunk via SubByteArrayDoc. The ID is a long
        /// here, while the audio calls take an int.
        /// </summary>
        public DownloadChunk Download_FRM_DocFileChunk(long taskId, int filePosition)
        {
            DownloadChunk Chunk = new DownloadChunk();
            var entities = new WELDETECEntities();
            InhouseWorkFlow Details = entities.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == taskId);
            if (Details != null)
            {
                string FilePath = ClsConstClass.path_ + Details.Folder.ToString() + "\\Doc\\" + Path.GetFileNameWithoutExtension(Details.FileName.ToString()) + ".doc";
                if (File.Exists(FilePath))
                {
                    Byte[] FileData = File.ReadAllBytes(FilePath);
                    long length = 0;
                    if (FileData.Length > (filePosition + ClsConstClassHT.Default_ArraySize))
                    {
                        length = ClsConstClassHT.Default_ArraySize;
                        DownloadChunk data = SubByteArrayDoc(FileData, length, filePosition);
                        Chunk.Data = data.Data;
                        Chunk.EndOfFile = data.EndOfFile;
                        return Chunk;
                    }
                    else if (FileData.Length < (filePosition + ClsConstClassHT.Default_ArraySize))
                    {
                        length = FileData.Length - filePosition;
                        DownloadChunk data = SubByteArrayDoc(FileData, length, filePosition);
                        Chunk.Data = data.Data;
                        Chunk.EndOfFile = data.EndOfFile;
                        return Chunk;
                    }
                    else
                    {
                        length = ClsConstClassHT.Default_ArraySize;
                        DownloadChunk data = SubByteArrayDoc(FileData, length, filePosition);
                        Chunk.Data = data.Data;
                        Chunk.EndOfFile = true;
                        return Chunk;
                    }
                }
                else
                {
                    byte[] nulldata = new byte[0];
                    Chunk.Data = nulldata;
                    Chunk.EndOfFile = true;
                    return Chunk;
                }
            }
            else
            {
                byte[] nulldata = new byte[0];
                Chunk.Data = nulldata;
                Chunk.EndOfFile = true;
                return Chunk;
            }

        }

        /// <summary>
        /// Any exception, such as a lookup matching several rows or a failed read, becomes an empty
        /// string. That is the same value returned for a missing record or file.
        /// </summary>
        public string End_FRM_DocFileDownload(long taskId)
        {
            try
            {
                var entities = new WELDETECEntities();
                InhouseWorkFlow Details = entities.InhouseWorkFlows.SingleOrDefault(b => b.TaskID == taskId);
                if (Details != null)
                {
                    string FilePath = ClsConstClass.path_ + Details.Folder.ToString() + "\\Doc\\" + Path.GetFileNameWithoutExtension(Details.FileName).ToString() + ".doc";
                    if (File.Exists(FilePath))
                    {
                        Byte[] FileData = File.ReadAllBytes(FilePath);
                        return (ClsConstClassHT.MD5SHA1(FileData));
                    }
                    return "";
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Copies the chunk at position out of byteArray. When a full Default_ArraySize chunk fits,
        /// len bytes are copied, so len must not exceed the bytes remaining; both callers pass
        /// Default_ArraySize in that case. Otherwise len is ignored and everything from position to
        /// the end is copied.
        /// </summary>
        public ClsAudioChunkResult SubByteArray(Byte[] byteArray, long len, int position)
        {
            ClsAudioChunkResult clsByte = new ClsAudioChunkResult();
            Byte[] subBytes;
            if (position >= 0 && position < byteArray.Length)
            {
                if (byteArray.Length >= (position + ClsConstClassHT.Default_ArraySize))
                {
                    subBytes = new byte[len];
                    Array.Copy(byteArray, position, subBytes, 0, len);
                    // Reaching the last byte exactly counts as the end. A file whose length is a
                    // multiple of the chunk size therefore needs no extra call that returns an
                    // empty chunk.
                    if (byteArray.Length == position + ClsConstClassHT.Default_ArraySize)
                    {
                        clsByte.Data = subBytes;
                        clsByte.EndofFile = true;
                    }
                    else
                    {
                        clsByte.Data = subBytes;
                        clsByte.EndofFile = false;
                    }
                    return clsByte;
                }
                else
                {
                    long length = byteArray.Length - position;
                    subBytes = new byte[length];
                    Array.Copy(byteArray, position, subBytes, 0, length);
                    clsByte.Data = subBytes;
                    clsByte.EndofFile = true;
                    return clsByte;
                }
            }
            else
            {
                // A negative or past-the-end position returns an empty chunk with EndofFile true.
                subBytes = new byte[0];
                clsByte.Data = subBytes;
                clsByte.EndofFile = true;
                return clsByte;
            }
        }

        /// <summary>
        /// Same logic as SubByteArray, but it fills a DownloadChunk and sets its EndOfFile
        /// property.
        /// </summary>
        public DownloadChunk SubByteArrayDoc(Byte[] byteArray, long len, int position)
        {
            DownloadChunk clsByte = new DownloadChunk();
            Byte[] subBytes;
            if (position >= 0 && position < byteArray.Length)
            {
                if (byteArray.Length >= (position + ClsConstClassHT.Default_ArraySize))
                {
                    subBytes = new byte[len];
                    Array.Copy(byteArray, position, subBytes, 0, len);
                    if (byteArray.Length == position + ClsConstClassHT.Default_ArraySize)
                    {
                        clsByte.Data = subBytes;
                        clsByte.EndOfFile = true;
                    }
                    else
                    {
                        clsByte.Data = subBytes;
                        clsByte.EndOfFile = false;
                    }
                    return clsByte;
                }
                else
                {
                    long length = byteArray.Length - position;
                    subBytes = new byte[length];
                    Array.Copy(byteArray, position, subBytes, 0, length);
                    clsByte.Data = subBytes;
                    clsByte.EndOfFile = true;
                    return clsByte;
                }
            }
            else
            {
                subBytes = new byte[0];
                clsByte.Data = subBytes;
                clsByte.EndOfFile = true;
                return clsByte;
            }
        }

        /// <summary>
        /// Returns FileName and TaskID for workflow rows whose Date lies between
        /// ClsConstClass.AbsoluteStart(Dt) and AbsoluteEnd(Dt), with both bounds inclusive. The
        /// query runs against the database only when ToList is called.
        /// </summary>
        public List<FRMFileList> GetFRMFiles(DateTime Dt)
        {
            var entities = new WELDETECEntities();

            DateTime DtStart = ClsConstClass.AbsoluteStart(Dt);
            DateTime DtEnd = ClsConstClass.AbsoluteEnd(Dt);
            var Query = entities.InhouseWorkFlows
                 .Where(x => x.Date >= DtStart && x.Date <= DtEnd)
                 .Select(v => new FRMFileList()
                 {
                     FileName = v.FileName,
                     TaskID = (long)v.TaskID,
                 });
            return Query.ToList();
        }

        /// <summary>
        /// Reads only the first UpdateFRs row, with no ordering applied. Update_FR maps to Status:
        /// 0 stays 0, and any other value, negatives included, becomes 1.
        /// </summary>
        public FrUpdate GetFRUpdate()
        {
            var entities = new WELDETECEntities();
            var updateRow = entities.UpdateFRs.FirstOrDefault();
            FrUpdate update = new FrUpdate();
            if (updateRow.Update_FR == 0)
            {
                update.Status = 0;
            }
            else
            {
                update.Status = 1;
            }
            return update;
        }
    }
}
