/*
 * Declares two vendor report contracts. One is a per-user summary with a role and an LC value held
 * as both a decimal and text. The other is a per-file detail row with date, user, duration and LC.
 * Each property passes its private field through unchanged.
 */
namespace SelmeLor
{
    using System.Data.SqlClient;

    using System.Runtime.Serialization;
    [DataContract()]
    public class VendorReportSummary
    {


        private int _Slno;
        private int _UserID;
        private string _User;
        private string _Role;
        private decimal _LC;
        /// <summary>
        /// The class does not compute LCS from LC. Both are set separately, so a producer must fill
        /// each, for example LC 12.5 alongside LCS "12.50".
        /// </summary>
        private string _LCS;

        [DataMember()]
        public int Slno
        {
            get { return _Slno; }
            set { _Slno = value; }
        }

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

        [DataMember()]
        public string Role
        {
            get { return _Role; }
            set { _Role = value; }
        }

        [DataMember()]
        public decimal LC
        {
            get { return _LC; }
            set { _LC = value; }
        }

        /// <summary>
        /// LC as display text with two decimals.
        /// </summary>
        [DataMember()]
        public string LCS
        {
            get { return _LCS; }
            set { _LCS = value; }
        }

    }

    [DataContract()]
    public class VendorDetailedReport
    {


        private int _Slno;
        private string _Date;
        private string _FileName;
        private string _User;
        /// <summary>
        /// Duration holds whole numbers only, while LC is a decimal and keeps fractional values.
        /// </summary>
        private int _Duration;
        /// <summary>
        /// Unlike VendorReportSummary, this row has no text copy of LC, so any formatted display of
        /// it is left to the reader.
        /// </summary>
        private decimal _LC;

        [DataMember()]
        public int Slno
        {
            get { return _Slno; }
            set { _Slno = value; }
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
        public string User
        {
            get { return _User; }
            set { _User = value; }
        }

        [DataMember()]
        public int Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        [DataMember()]
        public decimal LC
        {
            get { return _LC; }
            set { _LC = value; }
        }

    }
}
