/*
 * Declares VendorEditFiles, a serializable row with the same members as VendorAllotmentFiles plus
 * a Status string. Each property is a simple get/set over its private field.
 */
namespace SelmeLor
{
    using System.Data.SqlClient;

    using System.Runtime.Serialization;
    [DataContract()]
    public class VendorEditFiles
    {


        private int _Slno;
        private int _OSID;
        private int _TaskID;
        private string _Date;
        private string _FileName;
        private int _Duration;
        /// <summary>
        /// Status is the one member beyond the allotment row. Contract members with no Order are
        /// serialized alphabetically, so on the wire it falls between Slno and TaskID rather than
        /// last.
        /// </summary>
        private string _Status;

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

        [DataMember()]
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

    }
}
