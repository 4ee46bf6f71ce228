/*
 * Defines two data-contract row types for report results: a per-task duration row, and an admin
 * row that also carries a date and a hospital. Each public property is a plain get/set over one
 * private field and is marked [DataMember]. The serializer therefore reads and writes through the
 * properties, and each property's name is its name in the message.
 */
using System.Runtime.Serialization;

namespace SelmeLor
{
    [DataContract()]
    public class ClsDurationReport
    {
        private int _SLNO;
        private int _TaskID;
        private string _FileName;
        private string _Duration_;
        /// <summary>
        /// Duration_ (string) and Duration (decimal) are separate members serialized under distinct
        /// names. Nothing here derives one from the other, so a caller that fills only one leaves
        /// the other at null or 0.
        /// </summary>
        private decimal _Duration;
        private string _Status;

        [DataMember()]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
        }

        [DataMember()]
        public int TaskID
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

        [DataMember()]
        public string Duration_
        {
            get { return _Duration_; }
            set { _Duration_ = value; }
        }

        [DataMember()]
        public decimal Duration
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

    [DataContract()]
    public class ClsAdminReport
    {
        private int _SLNO;
        private string _Date;
        private string _FileName;
        /// <summary>
        /// Unlike ClsDurationReport.Duration, this Duration is a string, so the two report rows do
        /// not share a duration type.
        /// </summary>
        private string _Duration;
        private string _Hospital;
        private string _Status;

        [DataMember()]
        public int SLNO
        {
            get { return _SLNO; }
            set { _SLNO = value; }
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
        public string Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        [DataMember()]
        public string Hospital
        {
            get { return _Hospital; }
            set { _Hospital = value; }
        }

        [DataMember()]
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
