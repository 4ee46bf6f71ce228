/*
 * Exposes the outsourcing operations as one flat set of pass-through methods: each call builds a
 * fresh data object of one of six types (ClsDB, ClsDBFRM, ClsDBHT, ClsDBTemplate, ClsDBVD,
 * ClsClientNumber), hands it the arguments unchanged and returns its result, if any. The class
 * holds no fields, so nothing carries over between calls. Multi-step transfers of the Begin, chunk
 * and End kind are linked only by the task ID, user ID or file name the caller repeats on each
 * call. No method validates, converts or catches anything, so bad input and exceptions reach the
 * backing object or the caller as they are.
 */
using System;
using System.Collections.Generic;

namespace SelmeLor
{
    /// <summary>
    /// Implements IKCHOutsourcingService with no instance state; no two calls share a backing
    /// object, since each creates its own.
    /// </summary>
    public class WELDETECOutsourcingService : IKCHOutsourcingService
    {
        public List<ActiveTask> GetActiveTasks()
        {

            // A new ClsDB is created for this call only and dropped when the method returns; this
            // class keeps no reference to it for later calls.
            ClsDB dbObj = new ClsDB();
            return dbObj.GetActiveTasks();
        }
        public List<FRUsers> GetFRUsers()
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRUsers();
        }

        /// <summary>
        /// The user and date range go through as given: there is no check that DtFrom precedes
        /// DtTo, so a reversed range reaches ClsDB unchanged.
        /// </summary>
        public List<FrReport> GetFRReport(int UserID, DateTime DtFrom, DateTime DtTo)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRReport(UserID, DtFrom, DtTo);
        }
        /// <summary>
        /// Returns nothing, so a caller learns of failure only through an exception thrown by
        /// ClsDB, and none is caught here. The password string is passed on as received.
        /// </summary>
        public void AddFR(string User, string Pasword)
        {
            ClsDB dbObj = new ClsDB();
            dbObj.AddFR(User, Pasword);
        }

        /// <summary>
        /// Unlike UpdateFRManagerPassword and UpdateVendorPassword, this takes no old password and
        /// returns no result, so any check can only happen inside ClsDB.
        /// </summary>
        public void UpdateFRPassword(int UsrID, string Password)
        {
            ClsDB dbObj = new ClsDB();
            dbObj.UpdateFRPassword(UsrID, Password);
        }

        public void CompleteTaskFR(long TaskID)
        {
            ClsDB dbObj = new ClsDB();
            dbObj.CompleteTaskFR(TaskID);
        }

        /// <summary>
        /// The Tasks array is passed by reference, not copied, so any element changes ClsDB makes
        /// are visible to the caller afterwards; the bool result is returned unchanged.
        /// </summary>
        public bool AllotTaskFR(TaskList[] Tasks, int FR)
        {
            ClsDB DbObj = new ClsDB();
            return DbObj.AllotTaskFR(Tasks, FR);
        }

        public void FailedTask(long TaskID)
        {
            ClsDB dbObj = new ClsDB();
            dbObj.FailedTask(TaskID);
        }

        /// <summary>
        /// CompleteTask and CompleteTaskFR take the same single task ID but reach different ClsDB
        /// methods; nothing here chooses between them, so the caller decides which one runs.
        /// </summary>
        public void CompleteTask(long TaskID)
        {
            ClsDB dbObj = new ClsDB();
            dbObj.CompleteTask(TaskID);
        }

        public void CancelTask(long TaskID)
        {
            ClsDB dbObj = new ClsDB();
            dbObj.CancelTask(TaskID);
        }

        /// <summary>
        /// Returns ClsDB's int result untouched; no interpretation of the value, such as success or
        /// failure, happens in this layer.
        /// </summary>
        public int FRManagerLogin(string User, string Password)
        {

            ClsDB dbObj = new ClsDB();
            return dbObj.FRManagerLogin(User, Password);
        }

        public List<FrStartupReport> FRStartUP_Report(DateTime Dt)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.FRStartUP_Report(Dt);

        }

        /// <summary>
        /// Type is an int selector passed straight through; any int value is accepted here and its
        /// meaning is left to ClsDB.
        /// </summary>
        public FrSummary FRSummary(int Type)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.FRSummary(Type);
        }

        public FrStautsSummary FRStatusSummary(DateTime Dt)
        {

            ClsDB dbObj = new ClsDB();
            return dbObj.FRStatusSummary(Dt);
        }

        public List<FrDepartment> GetFRDepartment(int HospitalID)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRDepartment(HospitalID);
        }

        public List<FrHospital> GetFRHospital()
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRHospital();
        }

        public List<FRDepartmentReport> GetFRDepartmentRpt(DateTime DtFrom, DateTime DtTo, int Hosp, string Dept)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRDepartmentRpt(DtFrom, DtTo, Hosp, Dept);
        }

        public List<FRManagerReport> GetFRMFileStatusReport(DateTime DtFrom, DateTime DtTo, int Hosp, int Status)
        {

            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRMFileStatusReport(DtFrom, DtTo, Hosp, Status);
        }

        public List<FRManagerReport> GetFRMSearch(FRManagerSearch ObjSearch)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRMSearch(ObjSearch);
        }

        /// <summary>
        /// RejectTasks takes a List&lt;TaskList&gt; while RejectTaskFR below takes a TaskList[]; a
        /// caller holding one form must convert it, for example with ToArray or ToList, to use the
        /// other.
        /// </summary>
        public bool RejectTasks(List<TaskList> TskList)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.RejectTasks(TskList);
        }

        public bool ReUploadTasks(List<TaskList> TskList)
        {

            ClsDB dbObj = new ClsDB();
            return dbObj.ReUploadTasks(TskList);
        }

        public List<FRMAllotment> GetFRMAllotment(DateTime DtFrom, DateTime DtTo, int Hosp)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRMAllotment(DtFrom, DtTo, Hosp);
        }

        public List<FRMFRStatusRpt> GetFRMFRStatusReport(DateTime DtFrom, DateTime DtTo, int User)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRMFRStatusReport(DtFrom, DtTo, User);
        }

        public bool RejectTaskFR(TaskList[] Tasks)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.RejectTaskFR(Tasks);
        }

        public CancelInfo[] GetCancelledFR(CancelInfo[] ActiveTasks)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetCancelledFR(ActiveTasks);
        }

        public List<FRMInvoice> GetFRMInvoice(DateTime DtFrom, DateTime DtTo, int HospitalID)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRMInvoice(DtFrom, DtTo, HospitalID);
        }


        /// <summary>
        /// Takes the old password alongside the new one and returns ClsDB's bool unchanged; any
        /// comparison against OldPassword happens in ClsDB, not here.
        /// </summary>
        public bool UpdateFRManagerPassword(int UsrID, string Password, string OldPassword)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.UpdateFRManagerPassword(UsrID, Password, OldPassword);
        }



        public long Edit_FileName_Error(long TaskID, string Filename)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Edit_FileName_Error(TaskID, Filename);
        }



        /// <summary>
        /// Starts the main upload sequence that UploadFileChunk and EndFileUpload continue. Each of
        /// the three calls creates its own ClsDB, so no in-memory state links them; the only thing
        /// tying them together is the task ID the caller passes to each. The long that ClsDB
        /// returns is handed back unchanged.
        /// </summary>
        public long BeginFileUpload(long TaskID_, string clientNumber, DateTime Date_, string fileName, long fileSize, string department, int HospitalId)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.BeginFileUpload(TaskID_, clientNumber, Date_, fileName, fileSize, department, HospitalId);
        }

        /// <summary>
        /// filePosition is a long, so offsets past int.MaxValue (2,147,483,647) can be expressed
        /// here, unlike the int positions taken by the FR document, HT and VD chunk uploads.
        /// </summary>
        public bool UploadFileChunk(long TaskID, byte[] data, long filePosition)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.UploadFileChunk(TaskID, data, filePosition);
        }

        /// <summary>
        /// hashSum is a string passed through unchanged; which hash it must be and how it is
        /// compared are decided by ClsDB.
        /// </summary>
        public bool EndFileUpload(long TaskID, string hashSum)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.EndFileUpload(TaskID, hashSum);
        }

        public int Is_ValidFRCheck(long TaskID, int UserID)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Is_ValidFRCheck(TaskID, UserID);
        }

        /// <summary>
        /// Is_ValidUploadCheck adds a UserType argument to the pair Is_ValidFRCheck takes; both
        /// return ClsDB's int as is, with no mapping to a bool here.
        /// </summary>
        public int Is_ValidUploadCheck(long TaskID, int UserID, int UserType)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Is_ValidUploadCheck(TaskID, UserID, UserType);
        }

        /// <summary>
        /// Three download sequences share one shape: Begin returns a Transcription, the chunk call
        /// returns a DownloadChunk for a long position, and End returns a string. The FR document
        /// and FR audio sets below follow the same shape with their own ClsDB methods, and every
        /// call gets a new ClsDB.
        /// </summary>
        public Transcription BeginFileDownload(long taskId)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.BeginFileDownload(taskId);
        }

        public DownloadChunk DownloadFileChunk(long taskId, long filePosition)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.DownloadFileChunk(taskId, filePosition);
        }

        public string EndFileDownload(long taskId)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.EndFileDownload(taskId);
        }


        public Transcription Begin_FR_Doc_Download(long taskId)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Begin_FR_Doc_Download(taskId);
        }

        public DownloadChunk Download_FR_Doc_FileChunk(long taskId, long filePosition)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Download_FR_Doc_FileChunk(taskId, filePosition);
        }

        public string End_FR_Doc_FileDownload(long taskId)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.End_FR_Doc_FileDownload(taskId);
        }

        public Transcription Begin_FR_Audio_Download(long taskId)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Begin_FR_Audio_Download(taskId);
        }

        public DownloadChunk Download_FR_Audio_FileChunk(long taskId, long filePosition)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Download_FR_Audio_FileChunk(taskId, filePosition);
        }

        public string End_FR_Audio_FileDownload(long taskId)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.End_FR_Audio_FileDownload(taskId);
        }


        /// <summary>
        /// The FR document upload starts with both task and user, but the chunk and End calls take
        /// only TaskID; the user is not repeated, so any association with it is left to ClsDB.
        /// </summary>
        public bool Begin_FR_Doc_FileUpload(long TaskID, int UserID)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Begin_FR_Doc_FileUpload(TaskID, UserID);
        }

        /// <summary>
        /// FilePosition here is an int, so the largest offset it can carry is 2,147,483,647; a long
        /// offset would need to be narrowed by the caller first.
        /// </summary>
        public bool Upload_FR_Doc_FileChunk(long TaskID, byte[] Data, int FilePosition)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.Upload_FR_Doc_FileChunk(TaskID, Data, FilePosition);
        }

        /// <summary>
        /// End takes the Hash string plus an FrDemo object, both passed through as given; a null
        /// Demo is not rejected here.
        /// </summary>
        public bool End_FR_Doc_FileUpload(long TaskID, string Hash, FrDemo Demo)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.End_FR_Doc_FileUpload(TaskID, Hash, Demo);
        }

        public List<FrFileList> GetFRTasks(int UserID)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRTasks(UserID);
        }

        /// <summary>
        /// GetFRTasks_ returns FrFileList_ items rather than FrFileList, from a separate ClsDB
        /// method; both take the same UserID.
        /// </summary>
        public List<FrFileList_> GetFRTasks_(int UserID)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetFRTasks_(UserID);
        }


        /// <summary>
        /// From here to GetFRUpdate the calls go to ClsDBFRM. The audio task ID is an int, so a
        /// task ID above 2,147,483,647 that fits the long used elsewhere cannot be passed to these
        /// three methods.
        /// </summary>
        public AudioInfo Begin_FRM_AudioDownload(int TaskID)
        {
            ClsDBFRM DbObj = new ClsDBFRM();
            return DbObj.Begin_FRM_AudioDownload(TaskID);
        }

        public AudioChunk Download_FRM_AudioChunk(int TaskID, int Position)
        {
            ClsDBFRM DbObj = new ClsDBFRM();
            return DbObj.Download_FRM_AudioChunk(TaskID, Position);
        }

        public string End_FRM_AudioDownload(int TaskID)
        {
            ClsDBFRM DbObj = new ClsDBFRM();
            return DbObj.End_FRM_AudioDownload(TaskID);
        }

        /// <summary>
        /// The FRM document download takes a long task ID, but Download_FRM_DocFileChunk takes an
        /// int position, so offsets are limited to the int range even though the ID is not.
        /// </summary>
        public DocInfo Begin_FRM_DocDownload(long TaskID)
        {
            ClsDBFRM dbObj = new ClsDBFRM();
            return dbObj.Begin_FRM_DocDownload(TaskID);
        }

        public DownloadChunk Download_FRM_DocFileChunk(long taskId, int filePosition)
        {
            ClsDBFRM dbObj = new ClsDBFRM();
            return dbObj.Download_FRM_DocFileChunk(taskId, filePosition);
        }

        public string End_FRM_DocFileDownload(long taskId)
        {
            ClsDBFRM dbObj = new ClsDBFRM();
            return dbObj.End_FRM_DocFileDownload(taskId);
        }

        public List<FRMFileList> GetFRMFiles(DateTime Dt)
        {
            ClsDBFRM dbObj = new ClsDBFRM();
            return dbObj.GetFRMFiles(Dt);
        }
        public FrUpdate GetFRUpdate()
        {

            ClsDBFRM dbObj = new ClsDBFRM();
            return dbObj.GetFRUpdate();
        }

        /// <summary>
        /// From here the HT task, download and upload calls go to ClsDBHT. Type is an int selector
        /// whose meaning is left to ClsDBHT; GetHTTasksQC2 below is a separate method with no Type
        /// argument.
        /// </summary>
        public HTTask[] GetHTTasks(int UserID, int Type)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.GetHTTasks(UserID, Type);
        }

        public HTTask[] GetHTTasksQC2(int UserID)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.GetHTTasksQC2(UserID);
        }

        /// <summary>
        /// BeginAudioDownload takes a UserID, but DownloadAudioChunk and EndAudioDownload take only
        /// the int TaskID, so the user is supplied once per sequence.
        /// </summary>
        public AudioInfo BeginAudioDownload(int TaskID, int UserID)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.BeginAudioDownload(TaskID, UserID);
        }

        public AudioChunk DownloadAudioChunk(int TaskID, int Position)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.DownloadAudioChunk(TaskID, Position);
        }

        public Transcription Begin_HT_Doc_Download(long taskId)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.Begin_HT_Doc_Download(taskId);
        }

        public DownloadChunk Download_HT_Doc_FileChunk(long taskId, long filePosition)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.Download_HT_Doc_FileChunk(taskId, filePosition);
        }

        public string End_HT_Doc_FileDownload(long taskId)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.End_HT_Doc_FileDownload(taskId);
        }

        /// <summary>
        /// EndAudioDownload finishes the sequence begun by BeginAudioDownload even though it sits
        /// after the HT document methods; it calls ClsDBHT with the TaskID alone.
        /// </summary>
        public string EndAudioDownload(int TaskID)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.EndAudioDownload(TaskID);
        }


        /// <summary>
        /// Arguments are UserID then TaskId, the reverse of Begin_FR_Doc_FileUpload. Both are int
        /// here, so swapping them still compiles and would send the wrong values to ClsDBHT.
        /// </summary>
        public bool BeginDocUpload(int UserID, int TaskId)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.BeginDocUpload(UserID, TaskId);
        }

        public bool UploadDocChunk(int TaskID, byte[] Data, int FilePosition)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.UploadDocChunk(TaskID, Data, FilePosition);
        }

        /// <summary>
        /// The HTDemo and Acc_ objects go to ClsDBHT with the hash exactly as received; nulls are
        /// not filtered here.
        /// </summary>
        public bool EndDocUpload(int TaskID, string Hash, HTDemo Demo, Acc Acc_)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.EndDocUpload(TaskID, Hash, Demo, Acc_);
        }

        public CancelInfo[] GetCancelled(CancelInfo[] ActiveTasks)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.GetCancelled(ActiveTasks);
        }

        public List<AccuracyRpt> GetAccuracyReport(int UserID, DateTime DtFrom, DateTime DtTo)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.GetAccuracyReport(UserID, DtFrom, DtTo);
        }

        public List<HTThemes> GetHTThemes(int MaxThemeID)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.GetHTThemes(MaxThemeID);
        }

        public HTCurrentVersion GetVersion()
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.GetVersion();
        }

        /// <summary>
        /// The image upload is keyed by UserID plus Filename rather than a task ID, and the same
        /// pair is passed again to UploadImgChunk and EndImgUpload, as nothing else links the
        /// calls.
        /// </summary>
        public bool BeginImgUpload(int UserID, string Filename)
        {
            ClsDBHT dbObj = new ClsDBHT();


            return dbObj.BeginImgUpload(UserID, Filename);
        }

        /// <summary>
        /// UploadImgChunk carries no byte array and returns a DownloadChunk; it forwards user, file
        /// name and an int position and hands back whatever ClsDBHT returns.
        /// </summary>
        public DownloadChunk UploadImgChunk(int UserID, string Filename, int FilePosition)
        {
            ClsDBHT dbObj = new ClsDBHT();


            return dbObj.UploadImgChunk(UserID, Filename, FilePosition);
        }

        public bool EndImgUpload(int UserID, string Filename, string Hash)
        {
            ClsDBHT dbObj = new ClsDBHT();


            return dbObj.EndImgUpload(UserID, Filename, Hash);
        }


        public List<HospitalList> GetHospitals()
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetHospitals();
        }



        public List<WELDETECPathList> GetHospitalPaths()
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetHospitalPaths();
        }


        /// <summary>
        /// Template calls go to ClsDBTemplate. The upload is keyed by UserID alone for Begin and
        /// chunk; Folder and FileName are supplied only at EndTemplateUpload.
        /// </summary>
        public bool BeginTemplateUpload(int UserID)
        {

            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.BeginTemplateUpload(UserID);
        }

        public bool UploadTemplateChunk(int UserID, byte[] Data, int FilePosition)
        {
            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.UploadTemplateChunk(UserID, Data, FilePosition);
        }

        public bool EndTemplateUpload(int UserID, string Folder, string FileName, string Hash)
        {
            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.EndTemplateUpload(UserID, Folder, FileName, Hash);
        }

        public bool DeleteTemplate(int UserID, string Folder, string FileName)
        {
            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.DeleteTemplate(UserID, Folder, FileName);
        }

        public List<ClsTemplateFileFolders> GetTemplateFolders()
        {

            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.GetTemplateFolders();
        }

        public List<ClsTemplateFile> GetTemplateFileList(string Folder)
        {
            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.GetTemplateFileList(Folder);
        }

        public List<ClsTemplateFile> GetTemplateFileList_()
        {
            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.GetTemplateFileList_();
        }

        /// <summary>
        /// BeginTemplatDownload returns a bool rather than file details; the chunk and End calls
        /// then identify the file by UserID and FileName, not by PID or ObjTemp.
        /// </summary>
        public bool BeginTemplatDownload(int UserID, string PID, ClsTemplateFile ObjTemp)
        {

            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.BeginTemplatDownload(UserID, PID, ObjTemp);
        }

        public DownloadChunk Download_TemplateChunk(int UserID, string FileName, long filePosition)
        {
            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.Download_TemplateChunk(UserID, FileName, filePosition);
        }

        public string End_Template_Download(int UserID, string FileName)
        {
            ClsDBTemplate dbObj = new ClsDBTemplate();
            return dbObj.End_Template_Download(UserID, FileName);
        }

        /// <summary>
        /// Theme_Applicable sits among the template methods but calls ClsDBHT, not ClsDBTemplate.
        /// </summary>
        public bool Theme_Applicable(int UserID)
        {
            ClsDBHT dbObj = new ClsDBHT();
            return dbObj.Theme_Applicable(UserID);
        }


        /// <summary>
        /// From here to Is_VD_User_Present the calls go to ClsDBVD. VendorLogin returns ClsDBVD's
        /// int as is, with no interpretation here.
        /// </summary>
        public int VendorLogin(string User, string Password)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.VendorLogin(User, Password);
        }

        public List<VendorUsers> GetAllVendorUsers(int VendorID)
        {

            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetAllVendorUsers(VendorID);
        }

        /// <summary>
        /// AddVendor and DeleteVendorUser return a List&lt;VendorUsers&gt; from ClsDBVD rather than
        /// a status; inputType is an int selector whose meaning is left to ClsDBVD.
        /// </summary>
        public List<VendorUsers> AddVendor(VendorUsers objVendorUser, int Vendor, int inputType)
        {

            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.AddVendor(objVendorUser, Vendor, inputType);
        }

        public List<VendorUsers> DeleteVendorUser(int UserID, int Vendor)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.DeleteVendorUser(UserID, Vendor);
        }


        public List<VendorReportSummary> GetVendorReport(int VendorID, int ReportType, DateTime DtFrom, DateTime DtTo)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetVendorReport(VendorID, ReportType, DtFrom, DtTo);
        }

        public List<VendorDetailedReport> GetVendorDetailedReport(int VendorID, int UserID, DateTime DtFrom, DateTime DtTo)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetVendorDetailedReport(VendorID, UserID, DtFrom, DtTo);
        }

        public List<VendorFilesStatus> GetVendorFileStatus(int VendorID, int FileStatus, DateTime DtFrom, DateTime DtTo)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetVendorFileStatus(VendorID, FileStatus, DtFrom, DtTo);
        }

        public List<VendorUsersAllotment> GetAllotmentUsers(int VendorID, int Type)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetAllotmentUsers(VendorID, Type);
        }

        public List<VendorAllotmentFiles> GetVendorAllotmentFiles(int VendorID, int Type, DateTime DtFrom, DateTime DtTo)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetVendorAllotmentFiles(VendorID, Type, DtFrom, DtTo);
        }

        /// <summary>
        /// AllotVendorFiles and EditAllotFiles return nothing, so an exception from ClsDBVD is the
        /// only failure signal a caller receives; none is caught here.
        /// </summary>
        public void AllotVendorFiles(int vendorID, int UserID, List<VendorAllotOSID> LstOsid)
        {
            ClsDBVD dbObj = new ClsDBVD();
            dbObj.AllotVendorFiles(vendorID, UserID, LstOsid);
        }

        public List<VendorFilesStatus> GetVendorFileSearch(int VendorID, DateTime DtFrom, DateTime DtTo, string SearchStr)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetVendorFileSearch(VendorID, DtFrom, DtTo, SearchStr);
        }

        public bool UpdateVendorPassword(int VendorID, string Password, string OldPassword)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.UpdateVendorPassword(VendorID, Password, OldPassword);
        }

        public List<VendorEditFiles> GetVendorEditFiles(int VendorID, int UserID, DateTime DtFrom, DateTime DtTo)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetVendorEditFiles(VendorID, UserID, DtFrom, DtTo);
        }

        public void EditAllotFiles(int vendorID, List<VendorAllotOSID> LstOsid)
        {
            ClsDBVD dbObj = new ClsDBVD();
            dbObj.EditAllotFiles(vendorID, LstOsid);
        }

        public ClientSummary ClientSummary(int Type, int VendorID)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.ClientSummary(Type, VendorID);
        }



        /// <summary>
        /// The VD task methods mirror the HT ones: GetVDTasks returns HTTask[], and
        /// End_VD_Doc_Upload takes the same HTDemo and Acc types as EndDocUpload, but all of them
        /// go to ClsDBVD instead of ClsDBHT.
        /// </summary>
        public HTTask[] GetVDTasks(int UserID)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetVDTasks(UserID);
        }

        /// <summary>
        /// Begin_VD_Audio_Download takes a UserID; the chunk and End calls take only the int
        /// TaskID, as in the HT audio sequence.
        /// </summary>
        public AudioInfo Begin_VD_Audio_Download(int TaskID, int UserID)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.Begin_VD_Audio_Download(TaskID, UserID);
        }

        public AudioChunk Download_VD_Audio_Chunk(int TaskID, int Position)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.Download_VD_Audio_Chunk(TaskID, Position);
        }

        public string End_VD_Audio_Download(int TaskID)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.End_VD_Audio_Download(TaskID);
        }

        public Transcription Begin_VD_Doc_Download(long TaskID)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.Begin_VD_Doc_Download(TaskID);
        }

        public DownloadChunk Download_VD_Doc_FileChunk(long taskId, long filePosition)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.Download_VD_Doc_FileChunk(taskId, filePosition);
        }

        public string End_VD_Doc_FileDownload(long taskId)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.End_VD_Doc_FileDownload(taskId);
        }


        /// <summary>
        /// UserID comes before TaskId and both are int, as in BeginDocUpload, so a swapped call
        /// compiles.
        /// </summary>
        public bool Begin_VD_Doc_Upload(int UserID, int TaskId)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.Begin_VD_Doc_Upload(UserID, TaskId);
        }

        public bool Upload_VD_Doc_Chunk(int TaskID, byte[] Data, int FilePosition)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.Upload_VD_Doc_Chunk(TaskID, Data, FilePosition);
        }

        public bool End_VD_Doc_Upload(int TaskID, string Hash, HTDemo Demo, Acc Acc_)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.End_VD_Doc_Upload(TaskID, Hash, Demo, Acc_);
        }

        public CancelInfo[] GetCancelledOT(CancelInfo[] ActiveTasks)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.GetCancelledOT(ActiveTasks);
        }

        public int Is_ValidUploadCheck_VD(long TaskID, int UserID, int UserType)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.Is_ValidUploadCheck_VD(TaskID, UserID, UserType);
        }

        public bool Is_VD_User_Present(string UserName)
        {
            ClsDBVD dbObj = new ClsDBVD();
            return dbObj.Is_VD_User_Present(UserName);
        }

        /// <summary>
        /// The summary and report calls from here return to ClsDB; date ranges are forwarded
        /// without checking their order.
        /// </summary>
        public List<OverviewSummary> GetSummary(int HospitalID, DateTime DtFrom, DateTime DtTo)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetSummary(HospitalID, DtFrom, DtTo);
        }

        public List<OverviewSumHospital> GetSummaryHospital(DateTime DtFrom, DateTime DtTo, int HospID, int Type)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetSummaryHospital(DtFrom, DtTo, HospID, Type);
        }

        public List<FRDepartmentReport> GetSummaryDepartment(DateTime DtFrom, DateTime DtTo, int Type, int HospID, string Dept)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetSummaryDepartment(DtFrom, DtTo, Type, HospID, Dept);
        }

        public List<ClsDurationReport> GetDuration(int user, DateTime Dt)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetDuration(user, Dt);
        }

        public List<ClsAdminReport> GetRpt(int hospital, DateTime Dt_start, DateTime Dt_End)
        {
            ClsDB dbObj = new ClsDB();
            return dbObj.GetRpt(hospital, Dt_start, Dt_End);
        }


        /// <summary>
        /// ClientList is passed as the same array instance; a null or empty array is not handled
        /// here and reaches ClsDB as is.
        /// </summary>
        public List<ClsAdminReport> GetRptClientWise(int hospital, string[] ClientList, DateTime Dt_start, DateTime Dt_End)
        {

            ClsDB dbObj = new ClsDB();
            return dbObj.GetRptClientWise(hospital, ClientList, Dt_start, Dt_End);
        }

        /// <summary>
        /// The last three calls go to ClsClientNumber, each on a new instance; Insert_department
        /// and RemoveClient return ClsClientNumber's bool unchanged.
        /// </summary>
        public bool Insert_department(int HospitalID, string Dept)
        {
            ClsClientNumber dbObj = new ClsClientNumber();
            return dbObj.Insert_department(HospitalID, Dept);
        }

        public List<ClientList> GetClients(int HospitalID)
        {
            ClsClientNumber dbObj = new ClsClientNumber();
            return dbObj.GetClients(HospitalID);
        }

        public bool RemoveClient(List<RemoveList> RmList)
        {
            ClsClientNumber dbObj = new ClsClientNumber();
            return dbObj.RemoveClient(RmList);
        }

    }
}
