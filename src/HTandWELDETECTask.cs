/*
 * Declares the data contracts for a queued task, a cancel request, file metadata, blocks of raw
 * bytes and demographic details. A task is identified by both HTID and TaskID, while CancelInfo
 * carries only an HTID, so a cancel request names its task by that id alone. AudioInfo and DocInfo
 * pair a file name with a long size, and AudioChunk pairs a byte array with an EndOfFile flag. All
 * properties store and return their fields with no checks.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SelmeLor
{
    [DataContract]
    public class HTTask
    {
        /// <summary>
        /// HTID and TaskID are separate long ids; nothing here ties one to the other.
        /// </summary>
        long _HTID;
        long _TaskID;
        string _PatientName;
        string _DOB;
        string _HospitalNo;
        string _DictatorInitials;
        string _Folder;
        string _FileName;
        /// <summary>
        /// Priority is a bare int with no range check; any ordering it implies depends on the code
        /// that reads it.
        /// </summary>
        int _Priority;

        [DataMember]
        public long HTID
        {
            get { return _HTID; }
            set { _HTID = value; }
        }

        [DataMember]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }

        [DataMember]
        public string PatientName
        {
            get { return _PatientName; }
            set { _PatientName = value; }
        }

        [DataMember]
        public string DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        [DataMember]
        public string HospitalNo
        {
            get { return _HospitalNo; }
            set { _HospitalNo = value; }
        }

        [DataMember]
        public string DictatorInitials
        {
            get { return _DictatorInitials; }
            set { _DictatorInitials = value; }
        }

        [DataMember]
        public string Folder
        {
            get { return _Folder; }
            set { _Folder = value; }
        }

        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        [DataMember]
        public int Priority
        {
            get
            {
                return _Priority;
            }
            set
            {
                _Priority = value;
            }
        }
    }

    [DataContract]
    public class CancelInfo
    {
        /// <summary>
        /// CancelInfo holds nothing but HTID, so a request built from it carries no TaskID or file
        /// name to match on.
        /// </summary>
        long _HTID;

        [DataMember]
        public long HTID
        {
            get
            {
                return _HTID;
            }
            set
            {
                _HTID = value;
            }
        }
    }

    [DataContract]
    public class AudioInfo
    {
        string _FileName;
        /// <summary>
        /// FileSize is a long, so values above int.MaxValue (2,147,483,647) fit without overflow.
        /// </summary>
        long _FileSize;

        [DataMember]
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }

        [DataMember]
        public long FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                _FileSize = value;
            }
        }
    }

    [DataContract]
    public class DocInfo
    {
        string _FileName;
        /// <summary>
        /// DocInfo has the same shape as AudioInfo but is a distinct contract type, so the two
        /// cannot replace each other in an operation signature.
        /// </summary>
        long _FileSize;

        [DataMember]
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }

        [DataMember]
        public long FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                _FileSize = value;
            }
        }
    }

    [DataContract]
    public class AudioChunk
    {
        /// <summary>
        /// Data is null until set, and nothing prevents a chunk from carrying a null or empty
        /// array, including one whose EndOfFile is true.
        /// </summary>
        byte[] _Data;
        /// <summary>
        /// EndOfFile is false unless assigned, so a chunk only reports true when a caller sets it
        /// explicitly.
        /// </summary>
        bool _EndOfFile;

        [DataMember]
        public byte[] Data
        {
            get
            {
                return _Data;
            }
            set
            {
                _Data = value;
            }
        }

        [DataMember]
        public bool EndOfFile
        {
            get
            {
                return _EndOfFile;
            }
            set
            {
                _EndOfFile = value;
            }
        }
    }

    [DataContract]
    public class HTDemo
    {
        string _PatientName;
        string _DOB;
        string _MRN;
        string _DictatorInitials;
        /// <summary>
        /// HTDemo repeats FrDemo's five members; LC is a decimal that stays 0 when not set.
        /// </summary>
        decimal _LC;

        [DataMember]
        public string PatientName
        {
            get { return _PatientName; }
            set { _PatientName = value; }
        }

        [DataMember]
        public string DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        [DataMember]
        public string MRN
        {
            get { return _MRN; }
            set { _MRN = value; }
        }

        [DataMember]
        public string DictatorInitials
        {
            get { return _DictatorInitials; }
            set { _DictatorInitials = value; }
        }

        [DataMember]
        public decimal LC
        {
            get { return _LC; }
            set { _LC = value; }
        }
    }
}
