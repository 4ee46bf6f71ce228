/*
 * Holds the service's shared settings and state: folder roots read once from appSettings, the
 * integer codes stored in workflow, task, file recognition, home transcription and vendor tables,
 * and the static buffers and position fields that chunked transfers keep between calls.
 * ClsConstClassHT and ClsConstClassVD take their shared codes from ClsConstClass, so the three
 * sets stay equal, and each adds its own codes and transfer lists. Combine and MD5SHA1 serve chunk
 * assembly and hash checks, and the date helpers turn a day into inclusive query bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace SelmeLor
{
    /// <summary>
    /// Shared constants, folders and the upload/download state of the service. Folder paths are
    /// read from the appSettings of Web.config and always end with a separator.
    /// </summary>
    public class ClsConstClass
    {
        #region Folders
        /// <summary>
        /// Must stay above path_Download: static initializers run in text order, so if path_ were
        /// declared later it would still be null when copied.
        /// </summary>
        public static string path_ = Folder("path_");
        // The download stage reads what the upload stage wrote, so both name one folder.
        public static string path_Download = path_;
        public static string TEST_PATH = Folder("TEST_PATH");
        public static string TEST_PATH_HT_DOC = Folder("TEST_PATH_HT_DOC");
        public static string HTpath_ = Folder("HTpath_");
        public static string LogPath = Folder("LogPath");
        public static string Template_Path = Folder("Template_Path");
        public static string Deleted_Template_Path = Folder("Deleted_Template_Path");

        internal static string Folder(string Key)
        {
            // A missing key becomes an empty string, which the next line turns into a lone
            // separator.
            string value = ConfigurationManager.AppSettings[Key] ?? "";
            // Adds the platform separator only when neither slash ends the value: "D:\Files"
            // becomes "D:\Files\", while "D:\Files/" stays as it is.
            if (!value.EndsWith("\\") && !value.EndsWith("/")) value += Path.DirectorySeparatorChar;
            return value;
        }
        #endregion

        #region Work status (InhouseWorkFlow.WorkStatus) and roles (Users.Role)
        public const int ReadyFor_MLS = 1;
        public const int ReadyFor_QA = 2;
        public const int ReadyFor_QC = 3;
        public const int ReadyFor_QC2 = 4;
        public const int ReadyFor_FR = 5;
        public const int RejectedBy_FR = 6;
        public const int Finished = 7;

        /// <summary>
        /// Roles reuse the work status numbers, so MLS through QC2 equal ReadyFor_MLS through
        /// ReadyFor_QC2 (1 to 4). FR (5) and FRMANAGER (6) match ReadyFor_FR and RejectedBy_FR only
        /// by value, because roles are stored in Users.Role, not in WorkStatus.
        /// </summary>
        public const int MLS = ReadyFor_MLS;
        public const int QA = ReadyFor_QA;
        public const int QC = ReadyFor_QC;
        public const int QC2 = ReadyFor_QC2;
        public const int FR = 5;
        public const int FRMANAGER = 6;
        #endregion

        #region Task status (Tasks.status, uploadstatus, downloadstatus)
        /// <summary>
        /// Status_Cancelled is 10, apart from the run of 1 to 4; the upload and download status
        /// codes belong to separate columns and reuse 0 and 1.
        /// </summary>
        public const int Status_Ready = 1;
        public const int Status_Complete = 2;
        public const int Status_UploadFailed = 3;
        public const int Status_DownloadFailed = 4;
        public const int Status_Cancelled = 10;
        public const int UploadStatus_Completed = 1;
        public const int DownloadStatus_Initial = 0;
        public const int DownloadStatus_Completed = 1;
        #endregion

        #region File recognition list (FRFileLists.Status, Active) and checks
        public const int FR_Pending = 0;
        public const int FR_Processing = 1;
        public const int FR_Finished = 2;
        public const int FR_Rejected = 3;
        /// <summary>
        /// An active list row stores 0 in Active, unlike WELDETECPath.Status, where
        /// ClsClientNumber.Active is 1.
        /// </summary>
        public const int FR_Active = 0;
        /// <summary>
        /// Both FR checks and upload checks use 1 for success, 0 for failure and -1 for an error.
        /// </summary>
        public const int FR_Check_Success = 1;
        public const int FR_Check_Failed = 0;
        public const int FR_Check_Error = -1;
        public const int Upload_Check_Success = 1;
        public const int Upload_Check_Failed = 0;
        public const int Upload_Check_Error = -1;
        public const int Alloted = 1;
        #endregion

        /// <summary>
        /// Chunk size of every chunked transfer.
        /// </summary>
        public const int Default_ArraySize = 102400;

        #region Hospital upload and download session
        /// <summary>
        /// Static, so an entry outlives the request that added it and is seen by every later call.
        /// </summary>
        public static BufferList<ClsUploadBuffer> LstUploadBuffer = new BufferList<ClsUploadBuffer>();

        /// <summary>
        /// Unlike the buffer lists, these are single static values, so every caller reads and moves
        /// the same position. File_Download and File_Download_FR_Doc start as empty arrays so that
        /// Combine can append to them.
        /// </summary>
        public static long TaskID_Download = 0;
        public static string filename_Download = "";
        public static string filepath_Download = "";
        public static string folder_Download = "";
        public static long FilePosition_Download = 0;
        public static byte[] File_Download = new byte[0];
        public static bool status_Download = true;

        public static long FilePosition_Download_FR_Audio = 0;
        public static bool status_Download_FR_Audio = true;
        public static long FilePosition_Download_FR_Doc = 0;
        public static bool status_Download_FR_Doc = true;
        public static byte[] File_Download_FR_Doc = new byte[0];
        public static long FilePosition_Download_HT_Doc = 0;
        public static bool status_Download_HT_Doc = true;

        public static BufferList<ClsFRABuffer> LstFRABuffer = new BufferList<ClsFRABuffer>();
        public static BufferList<ClsFRDBuffer> LstFRDBuffer = new BufferList<ClsFRDBuffer>();
        public static BufferList<ClsFRDDBuffer> LstFRDDBuffer = new BufferList<ClsFRDDBuffer>();
        #endregion

        #region Helpers
        /// <summary>
        /// Allocates a new array as long as both inputs and copies First, then Second; 3 and 2
        /// bytes give 5, with Second starting at offset 3. Neither input changes, and a null input
        /// throws.
        /// </summary>
        public static byte[] Combine(byte[] First, byte[] Second)
        {
            byte[] ret = new byte[First.Length + Second.Length];
            Buffer.BlockCopy(First, 0, ret, 0, First.Length);
            Buffer.BlockCopy(Second, 0, ret, First.Length, Second.Length);
            return ret;
        }

        public static byte[] Combine_Download(byte[] First, byte[] Second)
        {
            return Combine(First, Second);
        }

        /// <summary>
        /// Lower-case hex MD5 of the bytes; every transfer's hash uses this format.
        /// </summary>
        public static string MD5SHA1(byte[] Data)
        {
            using (MD5 md5 = MD5.Create())
            {
                // BitConverter writes bytes as upper-case pairs joined by dashes, such as "0A-1B";
                // removing the dashes and lowering the case gives "0a1b", 32 characters for a
                // 16-byte MD5.
                return BitConverter.ToString(md5.ComputeHash(Data)).Replace("-", "").ToLowerInvariant();
            }
        }

        public static string CalculateMD5(string FileName)
        {
            // Reads the whole file into memory before hashing, so a missing file throws from
            // File.ReadAllBytes.
            return MD5SHA1(File.ReadAllBytes(FileName));
        }

        public static DateTime AbsoluteStart(DateTime Dt)
        {
            return Dt.Date;
        }

        public static DateTime AbsoluteEnd(DateTime Dt)
        {
            // The last tick of the day, one tick before the next midnight, so a query using <=
            // AbsoluteEnd takes every time on that day and none from the next.
            return Dt.Date.AddDays(1).AddTicks(-1);
        }

        public static DateTime AbsoluteStartSummary()
        {
            return AbsoluteStart(DateTime.Today);
        }

        public static DateTime AbsoluteEndSummary()
        {
            return AbsoluteEnd(DateTime.Today);
        }

        // Pending work is looked at over the same three days as the FR status summary.
        public static DateTime AbsoluteStartSummaryPending()
        {
            // Today minus two days, so the window spans the day before yesterday, yesterday and
            // today.
            return AbsoluteStart(DateTime.Today.AddDays(-2));
        }

        public static DateTime AbsoluteEndSummaryPending()
        {
            return AbsoluteEnd(DateTime.Today);
        }
        #endregion
    }

    /// <summary>
    /// Home transcription constants; shared names carry ClsConstClass's values.
    /// </summary>
    public class ClsConstClassHT
    {
        /// <summary>
        /// These constants are fixed at compile time from ClsConstClass, so a change there reaches
        /// the HT values on the next build.
        /// </summary>
        public const int ReadyFor_MLS = ClsConstClass.ReadyFor_MLS;
        public const int ReadyFor_QA = ClsConstClass.ReadyFor_QA;
        public const int ReadyFor_QC = ClsConstClass.ReadyFor_QC;
        public const int ReadyFor_QC2 = ClsConstClass.ReadyFor_QC2;
        public const int ReadyFor_FR = ClsConstClass.ReadyFor_FR;
        public const int Finished = ClsConstClass.Finished;
        public const int MLS = ClsConstClass.MLS;
        public const int QA = ClsConstClass.QA;
        public const int QC = ClsConstClass.QC;
        public const int QC2 = ClsConstClass.QC2;
        public const int Ready = ClsConstClass.Status_Ready;
        public const int Alloted = ClsConstClass.Alloted;
        /// <summary>
        /// NotAlloted, NotInuse, AutoSaved_No and HomeTransFile_False all use 0 as the false or
        /// empty value of their columns.
        /// </summary>
        public const int NotAlloted = 0;
        public const int NotInuse = 0;
        public const int AutoSaved_No = 0;
        public const int HomeTransFile_False = 0;
        public const int HomeTransFile_True = 1;
        public const int Default_ArraySize = ClsConstClass.Default_ArraySize;
        /// <summary>
        /// Read through ClsConstClass.Folder, so this path also ends with a separator.
        /// </summary>
        public static string FALCON_THEME = ClsConstClass.Folder("FALCON_THEME");

        // Settings.HTAllottmentMode
        public const int HTAllotment_Mode_Manual = 1;
        // Request types of GetHTTasks
        public const int HT_Normal = 0;
        public const int HT_ExtraWork = 1;
        // Acc.FinishedStatus: 0 finishes the file
        public const int File_FR = 1;
        public const int File_QC2 = 2;

        // HomeTrans.Status
        public const int HomeTrans_Allotted = 0;
        /// <summary>
        /// HomeTrans_Finished is 1 here, while OutTrans_Finished is 7 in ClsConstClassVD, so the
        /// two tables' Status codes are not interchangeable.
        /// </summary>
        public const int HomeTrans_Finished = 1;
        public const int HomeTrans_Error = 2;
        // HomeTrans.Active
        public const int HomeTrans_Active = 0;
        public const int HomeTrans_CalledBack = 1;
        public const int HomeTrans_Over = 2;

        /// <summary>
        /// Each transfer kind has its own static list. LstTempBuffer holds template uploads and
        /// LstTemplateBuffer holds template downloads; only their element types tell them apart.
        /// </summary>
        public static BufferList<ClsHTBuffer> LstHTBuffer = new BufferList<ClsHTBuffer>();
        public static BufferList<ClsHTDocDownloadBuffer> LstDocBuffer = new BufferList<ClsHTDocDownloadBuffer>();
        public static BufferList<ClsHTThemeImage> LstImgBuffer = new BufferList<ClsHTThemeImage>();
        public static BufferList<ClsTemplateBuffer> LstTempBuffer = new BufferList<ClsTemplateBuffer>();
        public static BufferList<ClsTemplateDownloadBuffer> LstTemplateBuffer = new BufferList<ClsTemplateDownloadBuffer>();

        public static byte[] Combine(byte[] First, byte[] Second)
        {
            return ClsConstClass.Combine(First, Second);
        }

        public static string MD5SHA1(byte[] Data)
        {
            return ClsConstClass.MD5SHA1(Data);
        }

        public static string MD5SHA1(string FilePath)
        {
            return ClsConstClass.CalculateMD5(FilePath);
        }

        /// <summary>
        /// One column per public property, with nullable types unwrapped, one row per item in list
        /// order.
        /// </summary>
        public static DataTable ToDataTable<T>(IList<T> Data)
        {
            // Columns follow the order TypeDescriptor gives the properties, and an empty list
            // yields a table with columns but no rows.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in props)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in Data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in props)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }
    }

    /// <summary>
    /// Vendor (outsourcing) constants; shared names carry ClsConstClass's values.
    /// </summary>
    public class ClsConstClassVD
    {
        public const int ReadyFor_MLS = ClsConstClass.ReadyFor_MLS;
        public const int ReadyFor_QA = ClsConstClass.ReadyFor_QA;
        public const int ReadyFor_QC = ClsConstClass.ReadyFor_QC;
        public const int ReadyFor_QC2 = ClsConstClass.ReadyFor_QC2;
        public const int Finished = ClsConstClass.Finished;
        public const int MLS = ClsConstClass.MLS;
        public const int QA = ClsConstClass.QA;
        public const int QC = ClsConstClass.QC;
        public const int Alloted = ClsConstClass.Alloted;
        public const int NotAlloted = ClsConstClassHT.NotAlloted;
        public const int NotInuse = ClsConstClassHT.NotInuse;
        public const int AutoSaved_No = ClsConstClassHT.AutoSaved_No;
        public const int File_QC2 = ClsConstClassHT.File_QC2;

        // OutSourceds.Active and OutTrans.Active
        public const int Active = 0;
        public const int Inactive = 1;
        // OutTrans.Status
        public const int OutTrans_Allotted = 0;
        /// <summary>
        /// Finished vendor work takes the workflow's Finished value, 7, while the error code stays
        /// at 2.
        /// </summary>
        public const int OutTrans_Finished = Finished;
        public const int OutTrans_Error = 2;
        // OutTrans.Active
        public const int OutTrans_Active = Active;
        /// <summary>
        /// CalledBack shares 1 with Inactive and Over is 2, so Active values run from 0 to 2, as
        /// HomeTrans.Active does.
        /// </summary>
        public const int OutTrans_CalledBack = Inactive;
        public const int OutTrans_Over = 2;

        /// <summary>
        /// Kept apart from the HT lists, so a vendor transfer and a home transcription transfer
        /// with the same task ID never find each other's buffer.
        /// </summary>
        public static BufferList<ClsVDBuffer> LstVDBuffer = new BufferList<ClsVDBuffer>();
        public static BufferList<ClsVDDocDownloadBuffer> LstDocBuffer = new BufferList<ClsVDDocDownloadBuffer>();

        public static byte[] Combine(byte[] First, byte[] Second)
        {
            return ClsConstClass.Combine(First, Second);
        }

        public static string MD5SHA1(byte[] Data)
        {
            return ClsConstClass.MD5SHA1(Data);
        }
    }
}
