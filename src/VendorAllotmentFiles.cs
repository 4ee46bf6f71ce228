/*
 * Declares contract types for vendor file allotment. VendorAllotmentFiles is one row carrying
 * Slno, OSID, TaskID, date, file name and duration, and VendorAllotOSID wraps a single OSID value.
 */
namespace SelmeLor
{
    using System.Data.SqlClient;

    using System.Runtime.Serialization;
    [DataContract()]
    public class VendorAllotmentFiles
    {


        private int _Slno;
        private int _OSID;
        private int _TaskID;
        /// <summary>
        /// Date is carried as a string, so its format is whatever the producer wrote; the
        /// serializer does not parse or check it.
        /// </summary>
        private string _Date;
        private string _FileName;
        private int _Duration;

        [DataMember()]
        public int Slno
        {
            get { return _Slno; }
            set { _Slno = value; }
        }

        [DataMember()]
        public int OSID
        {
            get { return _OSID; }
            set { _OSID = value; }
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
        public int Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

    }

    [DataContract()]
    public class VendorAllotOSID
    {

        /// <summary>
        /// This OSID has the same int type as VendorAllotmentFiles.OSID, so values pass between
        /// them unchanged.
        /// </summary>
        private int _OSID;

        [DataMember()]
        public int OSID
        {
            get { return _OSID; }
            set { _OSID = value; }
        }

    }
}
