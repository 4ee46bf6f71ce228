/*
 * Holds one row of a per-file report: a row number, a task id, a file name, date text, the three
 * error counts, an accuracy value and three remark strings. Every property is a plain get/set
 * wrapper over its private field, with no checks or derived values.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SelmeLor
{
    /// <summary>
    /// No [DataContract] attribute is applied here, unlike most types around it, so
    /// DataContractSerializer handles this class under its rules for unmarked types rather than as
    /// an opted-in contract; renaming or removing public properties changes what goes over the
    /// wire.
    /// </summary>
    public class AccuracyRpt
    {
        int _SLNO;
        long _TaskID;
        string _FileName;
        /// <summary>
        /// Date is a string, so its format is whatever the caller puts in; nothing here parses or
        /// checks it.
        /// </summary>
        string _Date;
        int _Grave;
        int _Major;
        int _Minor;
        decimal _Accuracy;
        string _Comments;
        string _PM_Remarks;
        string _GM_Approval;

        [DataMember]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }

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
        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }

        [DataMember]
        public int Grave
        {
            get { return _Grave; }
            set { _Grave = value; }
        }

        [DataMember]
        public int Major
        {
            get { return _Major; }
            set { _Major = value; }
        }

        [DataMember]
        public int Minor
        {
            get { return _Minor; }
            set { _Minor = value; }
        }

        [DataMember]
        public decimal Accuracy
        {
            get { return _Accuracy; }
            set { _Accuracy = value; }
        }

        [DataMember]
        public string Comments
        {
            get { return _Comments; }
            set { _Comments = value; }
        }

        [DataMember]
        public string PM_Remarks
        {
            get { return _PM_Remarks; }
            set { _PM_Remarks = value; }
        }

        [DataMember]
        public string GM_Approval
        {
            get { return _GM_Approval; }
            set { _GM_Approval = value; }
        }
    }
}
