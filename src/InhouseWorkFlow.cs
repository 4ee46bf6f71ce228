/*
 * Holds one row of the in-house workflow as a plain property bag, exposed by WELDETECEntities
 * through its InhouseWorkFlows set, so reads and writes go through that context. The class has no
 * behaviour of its own. Every column except InHouseID is nullable, so a missing database value
 * arrives as null rather than as a type default.
 */
namespace SelmeLor
{
    using System;
    using System.Data.Entity;
    using System.ComponentModel.DataAnnotations.Schema;

    public class InhouseWorkFlow
    {
        /// <summary>
        /// This is the only non-nullable value property, so it always holds a number; a newly
        /// constructed instance holds 0 until it is set.
        /// </summary>
        public int InHouseID { get; set; }
        public Nullable<long> TaskID { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public string FileName { get; set; }
        public Nullable<int> Duration { get; set; }
        public string DictatorInitials { get; set; }
        public string PatientName { get; set; }
        public string MRN { get; set; }
        /// <summary>
        /// DOB is kept as a string, so no date parsing or validation happens here and whatever text
        /// the column holds comes through unchanged.
        /// </summary>
        public string DOB { get; set; }
        public string Folder { get; set; }
        public string ClientNumber { get; set; }
        /// <summary>
        /// MLS, QA and QC each pair an int with an LC decimal, an Accuracy decimal and a date; QC2
        /// and FR below have the int, LC and date but no Accuracy field.
        /// </summary>
        public Nullable<int> MLS { get; set; }
        public Nullable<decimal> MLSLC { get; set; }
        public Nullable<decimal> MLSAccuracy { get; set; }
        public Nullable<System.DateTime> MLSDate { get; set; }
        public Nullable<int> QA { get; set; }
        public Nullable<decimal> QALC { get; set; }
        public Nullable<decimal> QAAccuracy { get; set; }
        public Nullable<System.DateTime> QADate { get; set; }
        public Nullable<int> QC { get; set; }
        public Nullable<decimal> QCLC { get; set; }
        public Nullable<decimal> QCAccuracy { get; set; }
        public Nullable<System.DateTime> QCDate { get; set; }
        public Nullable<int> QC2 { get; set; }
        public Nullable<decimal> QC2LC { get; set; }
        public Nullable<System.DateTime> QC2Date { get; set; }
        public Nullable<int> FR { get; set; }
        public Nullable<decimal> FRLC { get; set; }
        public Nullable<System.DateTime> FRDate { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// These int codes are all nullable, and this class places no limit on which values they
        /// may take.
        /// </summary>
        public Nullable<int> Inuse { get; set; }
        public Nullable<int> Allotted { get; set; }
        public Nullable<int> WorkStatus { get; set; }
        public Nullable<int> Priority { get; set; }
        public Nullable<int> AutoSaved { get; set; }
        public Nullable<int> AutoSavedUser { get; set; }
        public Nullable<int> HomeTrans { get; set; }
        public Nullable<int> Status { get; set; }
        public Nullable<int> HospitalID { get; set; }
        public Nullable<int> OutSourced { get; set; }
        public Nullable<int> Vendor { get; set; }
    }
}
