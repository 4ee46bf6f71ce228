/*
 * Data contract types the service exchanges with clients: transcription file details, download
 * chunks, active task states, FR users, FR report rows and a summary of file counts, plus plain
 * classes for upload details and audio chunks. Each property only reads and writes its backing
 * field, with no checks or conversions. Dates travel as text, and sizes and counts as numbers.
 */
using System.Runtime.Serialization;

namespace SelmeLor
{
    [DataContract]
    public class Transcription
    {
        /// <summary>
        /// DataContractSerializer uses the DataMember property names as element names, so renaming
        /// a property such as DictatoInitials changes what clients must send and read.
        /// </summary>
        string _FileName;
        string _File_Date;
        string _DictatoInitials;
        string _PatientName;
        string _HospitalNo;
        /// <summary>
        /// Held as text; when it is checked through CommonFunctions.IsDateBetween, a value in none
        /// of that method's formats fails any given range.
        /// </summary>
        string _DOB;
        string _Department;
        string _Path_Date;
        string _Folder;
        string _Dictator_Folder;
        /// <summary>
        /// A long, so sizes above int's 2,147,483,647 bytes fit.
        /// </summary>
        long _FileSize;

        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        [DataMember]
        public string File_Date
        {
            get { return _File_Date; }
            set { _File_Date = value; }
        }

        [DataMember]
        public string DictatoInitials
        {
            get { return _DictatoInitials; }
            set { _DictatoInitials = value; }
        }

        [DataMember]
        public string PatientName
        {
            get { return _PatientName; }
            set { _PatientName = value; }
        }

        [DataMember]
        public string HospitalNo
        {
            get { return _HospitalNo; }
            set { _HospitalNo = value; }
        }

        [DataMember]
        public string DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        [DataMember]
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }

        [DataMember]
        public string Path_Date
        {
            get { return _Path_Date; }
            set { _Path_Date = value; }
        }

        [DataMember]
        public string Folder
        {
            get { return _Folder; }
            set { _Folder = value; }
        }

        [DataMember]
        public string Dictator_Folder
        {
            get { return _Dictator_Folder; }
            set { _Dictator_Folder = value; }
        }

        [DataMember]
        public long FileSize
        {
            get { return _FileSize; }
            set { _FileSize = value; }
        }
    }

    /// <summary>
    /// One piece of a chunked download: its bytes, and whether the file ends with them.
    /// </summary>
    [DataContract]
    public class DownloadChunk
    {
        byte[] _Data;
        bool _EndOfFile;

        [DataMember]
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        [DataMember]
        public bool EndOfFile
        {
            get { return _EndOfFile; }
            set { _EndOfFile = value; }
        }
    }

    [DataContract]
    public class ActiveTask
    {
        long _TaskId;
        /// <summary>
        /// A plain integer code; nothing limits it to the ClsConstClass values.
        /// </summary>
        int _Status;

        [DataMember]
        public long TaskId
        {
            get { return _TaskId; }
            set { _TaskId = value; }
        }

        [DataMember]
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }

    [DataContract]
    public class FRUsers
    {
        int _UserID;
        string _Name;

        [DataMember]
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
    }

    [DataContract]
    public class FrReport
    {
        long _TaskID;
        string _FileName;
        string _User;
        string _Date;
        /// <summary>
        /// Decimal, so a fractional line count keeps its fraction in transit.
        /// </summary>
        decimal _Linecount;

        [DataMember]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }

        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        [DataMember]
        public string User
        {
            get { return _User; }
            set { _User = value; }
        }

        [DataMember]
        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }

        [DataMember]
        public decimal Linecount
        {
            get { return _Linecount; }
            set { _Linecount = value; }
        }
    }

    /// <summary>
    /// File counts by stage; each is an int that reads 0 until it is set.
    /// </summary>
    [DataContract]
    public class OverviewSummary
    {
        int _Uploaded_Files;
        int _Files_in_Transcription;
        int _Files_in_FR;
        int _Files_Completed_Awaiting_Download;
        int _Files_Completed;

        [DataMember]
        public int Uploaded_Files
        {
            get { return _Uploaded_Files; }
            set { _Uploaded_Files = value; }
        }

        [DataMember]
        public int Files_in_Transcription
        {
            get { return _Files_in_Transcription; }
            set { _Files_in_Transcription = value; }
        }

        [DataMember]
        public int Files_in_FR
        {
            get { return _Files_in_FR; }
            set { _Files_in_FR = value; }
        }

        [DataMember]
        public int Files_Completed_Awaiting_Download
        {
            get { return _Files_Completed_Awaiting_Download; }
            set { _Files_Completed_Awaiting_Download = value; }
        }

        [DataMember]
        public int Files_Completed
        {
            get { return _Files_Completed; }
            set { _Files_Completed = value; }
        }
    }

    /// <summary>
    /// Has no DataContract attribute, so if DataContractSerializer handles this type it serializes
    /// every public read/write property under its own name.
    /// </summary>
    public class FRFileUploadDetails
    {
        string _FileName;
        string _Folder;

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        public string Folder
        {
            get { return _Folder; }
            set { _Folder = value; }
        }
    }

    /// <summary>
    /// The trailing underscores are part of the property names that callers use.
    /// </summary>
    public class FileDetails_Upload_
    {
        string _Filename;
        string _Date_;
        long _FileSize_;
        string _ClientNumber_;

        public string Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }

        public string Date_
        {
            get { return _Date_; }
            set { _Date_ = value; }
        }

        public long FileSize_
        {
            get { return _FileSize_; }
            set { _FileSize_ = value; }
        }

        public string ClientNumber_
        {
            get { return _ClientNumber_; }
            set { _ClientNumber_ = value; }
        }
    }

    /// <summary>
    /// Same shape as DownloadChunk, but the flag is spelled EndofFile and the type carries no
    /// contract attributes, so moving data between the two means copying each property by hand.
    /// </summary>
    public class ClsAudioChunkResult
    {
        byte[] _Data;
        bool _EndofFile;

        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public bool EndofFile
        {
            get { return _EndofFile; }
            set { _EndofFile = value; }
        }
    }
}
