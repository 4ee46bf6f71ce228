/*
 * Declares the WCF service contract that clients call, each method being exposed as a
 * request-reply operation through its OperationContract attribute. The operations cover task
 * queries and status changes, logins and password updates, reports filtered by date ranges and
 * hospital, vendor or user ids, and file transfers split into Begin, chunk and End calls. Within
 * each transfer group the calls share a task id, a user id or a user id and file name, and every
 * chunk call carries its own position. As an interface it holds no state, so nothing here ties the
 * calls of a group together beyond that shared key.
 */
using System.ServiceModel;
using System.Collections.Generic;
using System;

namespace SelmeLor
{
    /// <summary>
    /// WCF builds each operation's action from the method name and each request element from the
    /// parameter name. Renaming a method or a parameter, including names such as TaskID_ and Acc_,
    /// therefore changes the wire contract that existing clients send. Operation names must also be
    /// unique across the contract, so an overload would need its own Name on the OperationContract
    /// attribute.
    /// </summary>
    [ServiceContract]
    public interface IKCHOutsourcingService
    {
        [OperationContract]
        List<ActiveTask> GetActiveTasks();
        [OperationContract]
        List<FRUsers> GetFRUsers();
        [OperationContract]
        List<FrReport> GetFRReport(int UserID, DateTime DtFrom, DateTime DtTo);
        /// <summary>
        /// AddFR returns void but is not one-way, since IsOneWay keeps its default of false. The
        /// caller still waits for a reply and sees any fault the operation raises, as do the other
        /// void operations below.
        /// </summary>
        [OperationContract]
        void AddFR(string User, string Pasword);
        [OperationContract]
        void UpdateFRPassword(int UsrID, string Password);
        [OperationContract]
        void CompleteTaskFR(long TaskID);
        [OperationContract]
        void FailedTask(long TaskID);
        [OperationContract]
        void CompleteTask(long TaskID);
        [OperationContract]
        void CancelTask(long TaskID);
        [OperationContract]
        long Edit_FileName_Error(long TaskID, string Filename);


        /// <summary>
        /// The declared fileSize is a long, matching the long filePosition of UploadFileChunk, so
        /// this upload group is not bounded to the int range.
        /// </summary>
        [OperationContract]
        long BeginFileUpload(long TaskID_, string clientNumber, DateTime Date_, string fileName, long fileSize, string department, int HospitalId);

        /// <summary>
        /// filePosition is the offset of data within the file. With 65,536-byte chunks, the first
        /// goes at 0, the second at 65536 and the third at 131072.
        /// </summary>
        [OperationContract]
        bool UploadFileChunk(long TaskID, byte[] data, long filePosition);

        [OperationContract]
        bool EndFileUpload(long TaskID, string hashSum);

        /// <summary>
        /// Downloads repeat the pattern: Begin returns a Transcription, each chunk call asks for
        /// the DownloadChunk at a long position, and End returns a string. The FR, HT and VD
        /// document downloads below use the same three types.
        /// </summary>
        [OperationContract]
        Transcription BeginFileDownload(long taskId);

        [OperationContract]
        DownloadChunk DownloadFileChunk(long taskId, long filePosition);

        [OperationContract]
        string EndFileDownload(long taskId);

        [OperationContract]
        List<FrFileList> GetFRTasks(int UserID);

        [OperationContract]
        List<FrFileList_> GetFRTasks_(int UserID);

        /// <summary>
        /// Takes and returns CancelInfo arrays, so the client sends entries for the tasks it holds
        /// and gets CancelInfo entries back. GetCancelled and GetCancelledOT have the same shape.
        /// </summary>
        [OperationContract]
        CancelInfo[] GetCancelledFR(CancelInfo[] ActiveTasks);

        [OperationContract]
        Transcription Begin_FR_Doc_Download(long taskId);

        [OperationContract]
        DownloadChunk Download_FR_Doc_FileChunk(long taskId, long filePosition);

        [OperationContract]
        string End_FR_Doc_FileDownload(long taskId);

        [OperationContract]
        Transcription Begin_FR_Audio_Download(long taskId);

        [OperationContract]
        DownloadChunk Download_FR_Audio_FileChunk(long taskId, long filePosition);

        [OperationContract]
        string End_FR_Audio_FileDownload(long taskId);


        [OperationContract]
        int Is_ValidFRCheck(long TaskID, int UserID);

        [OperationContract]
        int Is_ValidUploadCheck(long TaskID, int UserID, int UserType);

        [OperationContract]
        bool Begin_FR_Doc_FileUpload(long TaskID, int UserID);

        /// <summary>
        /// FilePosition is an int here, unlike the long positions of the FR downloads, so offsets
        /// in this upload are limited to Int32.MaxValue, which is 2,147,483,647 bytes.
        /// </summary>
        [OperationContract]
        bool Upload_FR_Doc_FileChunk(long TaskID, byte[] Data, int FilePosition);

        [OperationContract]
        bool End_FR_Doc_FileUpload(long TaskID, string Hash, FrDemo Demo);

        [OperationContract]
        int FRManagerLogin(string User, string Password);

        [OperationContract]
        List<FrStartupReport> FRStartUP_Report(DateTime Dt);

        [OperationContract]
        FrSummary FRSummary(int Type);

        [OperationContract]
        FrStautsSummary FRStatusSummary(DateTime Dt);

        [OperationContract]
        List<FrDepartment> GetFRDepartment(int HospitalID);

        [OperationContract]
        List<FrHospital> GetFRHospital();

        [OperationContract]
        List<FRDepartmentReport> GetFRDepartmentRpt(DateTime DtFrom, DateTime DtTo, int Hosp, string Dept);

        [OperationContract]
        List<FRManagerReport> GetFRMFileStatusReport(DateTime DtFrom, DateTime DtTo, int Hosp, int Status);

        [OperationContract]
        FrUpdate GetFRUpdate();

        [OperationContract]
        List<FRManagerReport> GetFRMSearch(FRManagerSearch ObjSearch);

        /// <summary>
        /// List parameters and results travel as arrays on the wire by default. A generated client
        /// proxy may therefore expose them as arrays, the form AllotTaskFR and RejectTaskFR already
        /// declare.
        /// </summary>
        [OperationContract]
        bool RejectTasks(List<TaskList> TskList);

        [OperationContract]
        bool ReUploadTasks(List<TaskList> TskList);

        [OperationContract]
        List<FRMAllotment> GetFRMAllotment(DateTime DtFrom, DateTime DtTo, int Hosp);


        [OperationContract]
        bool AllotTaskFR(TaskList[] Tasks, int FR);

        [OperationContract]
        List<FRMFRStatusRpt> GetFRMFRStatusReport(DateTime DtFrom, DateTime DtTo, int User);

        [OperationContract]
        bool RejectTaskFR(TaskList[] Tasks);

        [OperationContract]
        List<FRMInvoice> GetFRMInvoice(DateTime DtFrom, DateTime DtTo, int HospitalID);

        [OperationContract]
        bool UpdateFRManagerPassword(int UsrID, string Password, string OldPassword);

        /// <summary>
        /// This audio group uses int task ids and int positions, while the neighbouring FRM
        /// document calls take a long task id. A task id above Int32.MaxValue cannot be passed to
        /// these audio calls.
        /// </summary>
        [OperationContract]
        AudioInfo Begin_FRM_AudioDownload(int TaskID);

        [OperationContract]
        AudioChunk Download_FRM_AudioChunk(int TaskID, int Position);

        [OperationContract]
        string End_FRM_AudioDownload(int TaskID);

        [OperationContract]
        DocInfo Begin_FRM_DocDownload(long TaskID);

        [OperationContract]
        DownloadChunk Download_FRM_DocFileChunk(long taskId, int filePosition);

        [OperationContract]
        string End_FRM_DocFileDownload(long taskId);

        [OperationContract]
        List<FRMFileList> GetFRMFiles(DateTime Dt);

        [OperationContract]
        HTTask[] GetHTTasks(int UserID, int Type);

        [OperationContract]
        HTTask[] GetHTTasksQC2(int UserID);

        [OperationContract]
        Transcription Begin_HT_Doc_Download(long taskId);

        [OperationContract]
        DownloadChunk Download_HT_Doc_FileChunk(long taskId, long filePosition);

        [OperationContract]
        string End_HT_Doc_FileDownload(long taskId);

        [OperationContract]
        AudioInfo BeginAudioDownload(int TaskID, int UserID);

        [OperationContract]
        AudioChunk DownloadAudioChunk(int TaskID, int Position);

        [OperationContract]
        string EndAudioDownload(int TaskID);

        /// <summary>
        /// BeginDocUpload takes the user id before the task id, while the chunk and End calls take
        /// the task id first. Both are ints, so swapped arguments still compile.
        /// </summary>
        [OperationContract]
        bool BeginDocUpload(int UserID, int TaskId);

        [OperationContract]
        bool UploadDocChunk(int TaskID, byte[] Data, int FilePosition);

        [OperationContract]
        bool EndDocUpload(int TaskID, string Hash, HTDemo Demo, Acc Acc_);

        [OperationContract]
        CancelInfo[] GetCancelled(CancelInfo[] ActiveTasks);

        [OperationContract]
        List<AccuracyRpt> GetAccuracyReport(int UserID, DateTime DtFrom, DateTime DtTo);

        [OperationContract]
        List<HTThemes> GetHTThemes(int MaxThemeID);

        [OperationContract]
        HTCurrentVersion GetVersion();

        /// <summary>
        /// Image transfers are keyed by user id and file name instead of a task id, so every call
        /// of the group must pass the same pair.
        /// </summary>
        [OperationContract]
        bool BeginImgUpload(int UserID, string Filename);

        [OperationContract]
        DownloadChunk UploadImgChunk(int UserID, string Filename, int FilePosition);

        [OperationContract]
        bool EndImgUpload(int UserID, string Filename, string Hash);

        [OperationContract]
        List<HospitalList> GetHospitals();

        [OperationContract]
        List<WELDETECPathList> GetHospitalPaths();

        /// <summary>
        /// The template upload group is keyed by user id alone until EndTemplateUpload supplies the
        /// folder, file name and hash.
        /// </summary>
        [OperationContract]
        bool BeginTemplateUpload(int UserID);

        [OperationContract]
        bool UploadTemplateChunk(int UserID, byte[] Data, int FilePosition);

        [OperationContract]
        bool EndTemplateUpload(int UserID, string Folder, string FileName, string Hash);

        [OperationContract]
        bool DeleteTemplate(int UserID, string Folder, string FileName);

        [OperationContract]
        List<ClsTemplateFileFolders> GetTemplateFolders();

        [OperationContract]
        List<ClsTemplateFile> GetTemplateFileList(string Folder);

        [OperationContract]
        List<ClsTemplateFile> GetTemplateFileList_();

        /// <summary>
        /// Template download starts from a whole ClsTemplateFile object plus a PID string, but the
        /// chunk and End calls name the file only by its FileName string.
        /// </summary>
        [OperationContract]
        bool BeginTemplatDownload(int UserID, string PID, ClsTemplateFile ObjTemp);

        [OperationContract]
        DownloadChunk Download_TemplateChunk(int UserID, string FileName, long filePosition);

        [OperationContract]
        string End_Template_Download(int UserID, string FileName);

        [OperationContract]
        int VendorLogin(string User, string Password);

        [OperationContract]
        ClientSummary ClientSummary(int Type, int VendorID);

        [OperationContract]
        List<VendorUsers> GetAllVendorUsers(int VendorID);

        /// <summary>
        /// AddVendor and DeleteVendorUser both return a VendorUsers list rather than a bool or
        /// status code.
        /// </summary>
        [OperationContract]
        List<VendorUsers> AddVendor(VendorUsers objVendorUser, int Vendor, int inputType);

        [OperationContract]
        List<VendorUsers> DeleteVendorUser(int UserID, int Vendor);

        [OperationContract]
        List<VendorReportSummary> GetVendorReport(int VendorID, int ReportType, DateTime DtFrom, DateTime DtTo);

        [OperationContract]
        List<VendorFilesStatus> GetVendorFileStatus(int VendorID, int FileStatus, DateTime DtFrom, DateTime DtTo);

        [OperationContract]
        List<VendorUsersAllotment> GetAllotmentUsers(int VendorID, int Type);

        [OperationContract]
        List<VendorAllotmentFiles> GetVendorAllotmentFiles(int VendorID,int Type, DateTime DtFrom, DateTime DtTo);

        [OperationContract]
        void AllotVendorFiles(int vendorID, int UserID, List<VendorAllotOSID> LstOsid);

        [OperationContract]
        List<VendorFilesStatus> GetVendorFileSearch(int VendorID, DateTime DtFrom, DateTime DtTo, string SearchStr);

        [OperationContract]
        List<VendorEditFiles> GetVendorEditFiles(int VendorID, int UserID, DateTime DtFrom, DateTime DtTo);

        [OperationContract]
        void EditAllotFiles(int vendorID, List<VendorAllotOSID> LstOsid);

        [OperationContract]
        List<VendorDetailedReport> GetVendorDetailedReport(int VendorID, int UserID, DateTime DtFrom, DateTime DtTo);

        [OperationContract]
        bool UpdateVendorPassword(int VendorID, string Password, string OldPassword);

        /// <summary>
        /// Vendor task operations reuse the HTTask, AudioInfo, AudioChunk, Transcription,
        /// DownloadChunk, HTDemo and Acc types of the HT group. Changing one of those types changes
        /// both groups of operations on the wire.
        /// </summary>
        [OperationContract]
        HTTask[] GetVDTasks(int UserID);

        [OperationContract]
        AudioInfo Begin_VD_Audio_Download(int TaskID, int UserID);

        [OperationContract]
        AudioChunk Download_VD_Audio_Chunk(int TaskID, int Position);

        [OperationContract]
        string End_VD_Audio_Download(int TaskID);

        [OperationContract]
        Transcription Begin_VD_Doc_Download(long taskId);

        [OperationContract]
        DownloadChunk Download_VD_Doc_FileChunk(long taskId, long filePosition);

        [OperationContract]
        string End_VD_Doc_FileDownload(long taskId);

        [OperationContract]
        bool Begin_VD_Doc_Upload(int UserID, int TaskId);

        [OperationContract]
        bool Upload_VD_Doc_Chunk(int TaskID, byte[] Data, int FilePosition);

        [OperationContract]
        bool End_VD_Doc_Upload(int TaskID, string Hash, HTDemo Demo, Acc Acc_);

        [OperationContract]
        CancelInfo[] GetCancelledOT(CancelInfo[] ActiveTasks);

        [OperationContract]
        int Is_ValidUploadCheck_VD(long TaskID, int UserID, int UserType);

        [OperationContract]
        bool Is_VD_User_Present(string UserName);

        [OperationContract]
        List<OverviewSummary> GetSummary(int HospitalID, DateTime DtFrom, DateTime DtTo);

        [OperationContract]
        List<OverviewSumHospital> GetSummaryHospital(DateTime DtFrom, DateTime DtTo, int HospID, int Type);

        [OperationContract]
        List<FRDepartmentReport> GetSummaryDepartment(DateTime DtFrom, DateTime DtTo, int Type, int HospID, string Dept);

        [OperationContract]
        List<ClsDurationReport> GetDuration(int user, DateTime Dt);

        [OperationContract]
        bool Theme_Applicable(int UserID);

        [OperationContract]
        List<ClsAdminReport> GetRpt(int hospital, DateTime Dt_start, DateTime Dt_End);

        [OperationContract]
        List<ClsAdminReport> GetRptClientWise(int hospital, string[] ClientList, DateTime Dt_start, DateTime Dt_End);

        [OperationContract]
        bool Insert_department(int HospitalID, string Dept);

        [OperationContract]
        List<ClientList> GetClients(int HospitalID);

        [OperationContract]
        bool RemoveClient(List<RemoveList> RmList);
        
    }
}
