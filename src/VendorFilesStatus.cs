/*
 * Declares three contract types for vendor file tracking. The first is a per-file status row with
 * MLS, QA, QC, allotment, work-status and status text. The second is a user id and name pair, and
 * the third is a task id and file name pair. Each holds only its fields behind [DataMember]
 * properties, with no logic between members.
 */
namespace SelmeLor
{
    using System.Data.SqlClient;

    using System.Runtime.Serialization;
    /// <summary>
    /// Serialized under the class name, in a contract namespace built from SelmeLor. Renaming the
    /// class or moving it to another namespace breaks clients built against the old contract.
    /// </summary>
    [DataContract()]
    public class VendorFilesStatus
    {


        private int _Slno;
        private int _TaskID;
        private string _Date;
        private string _FileName;
        /// <summary>
        /// MLS, QA and QC are free strings, and no member here links them to Allotted, WorkStatus
        /// or Status.
        /// </summary>
        private string _MLS;
        private string _QA;
        private string _QC;
        private string _Allotted;
        private string _WorkStatus;
        /// <summary>
        /// Members are optional by default, so any text field missing from a message deserializes
        /// to null, and readers should allow null in each of them.
        /// </summary>
        private string _Status;

        [DataMember()]
        public int Slno
        {
            get { return _Slno; }
            set { _Slno = value; }
        }

        [DataMember()]
        public int TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }

        [DataMember()]
        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }

        [DataMember()]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        [DataMember()]
        public string MLS
        {
            get { return _MLS; }
            set { _MLS = value; }
        }

        [DataMember()]
        public string QA
        {
            get { return _QA; }
            set { _QA = value; }
        }

        [DataMember()]
        public string QC
        {
            get { return _QC; }
            set { _QC = value; }
        }

        [DataMember()]
        public string Allotted
        {
            get { return _Allotted; }
            set { _Allotted = value; }
        }

        [DataMember()]
        public string WorkStatus
        {
            get { return _WorkStatus; }
            set { _WorkStatus = value; }
        }


        [DataMember()]
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

    }

    [DataContract()]
    public class VendorUsersAllotment
    {


        /// <summary>
        /// Members are serialized in alphabetical order by name, so User comes before UserID on the
        /// wire, whatever the declaration order.
        /// </summary>
        private int _UserID;
        private string _User;

        [DataMember()]
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        [DataMember()]
        public string User
        {
            get { return _User; }
            set { _User = value; }
        }

    }

    [DataContract()]
    public class FRMFileList
    {


        /// <summary>
        /// TaskID is a long here but an int in the other row types. A value above 2,147,483,647
        /// read from this type therefore cannot be stored in their TaskID without overflow.
        /// </summary>
        private long _TaskID;
        private string _FileName;

        [DataMember()]
        public long TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }

        [DataMember()]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

    }
}
