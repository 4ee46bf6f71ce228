/*
 * Carries one record of values as get/set properties over private fields, with DateTime from
 * System as the only imported type. Nothing is checked or derived here: callers fill and read each
 * field directly, and null is a legal value for every member except OSID.
 */
using System;

namespace SelmeLor
{
    // Outsourcing Table
    public class OutSourced
    {
        /// <summary>
        /// OSID is a long and the only non-nullable member, so it reads 0 on a new instance; TaskID
        /// is also a long, the same width as Task.TaskID.
        /// </summary>
        private long osId;
        private int? vendorId;
        private long? taskId;
        private int? mls;
        /// <summary>
        /// Each int? field here is followed by a decimal? one; the decimal ones keep fractional
        /// values exactly, unlike the int? Duration below.
        /// </summary>
        private decimal? mlslc;
        private int? qa;
        private decimal? qalc;
        private int? qc;
        private decimal? qclc;
        /// <summary>
        /// Date and AllotmentDate are independent nullable values, and no order between them is
        /// enforced.
        /// </summary>
        private DateTime? date;
        private DateTime? allotmentDate;
        private string folder;
        private string fileName;
        private int? duration;
        private int? priority;
        private int? allotted;
        private int? status;
        private int? workStatus;
        private int? active;
        public long OSID { get => osId; set => osId = value; }
        public int? VendorID { get => vendorId; set => vendorId = value; }
        public long? TaskID { get => taskId; set => taskId = value; }
        public int? MLS { get => mls; set => mls = value; }
        public decimal? MLSLC { get => mlslc; set => mlslc = value; }
        public int? QA { get => qa; set => qa = value; }
        public decimal? QALC { get => qalc; set => qalc = value; }
        public int? QC { get => qc; set => qc = value; }
        public decimal? QCLC { get => qclc; set => qclc = value; }
        public DateTime? Date { get => date; set => date = value; }
        public DateTime? AllotmentDate { get => allotmentDate; set => allotmentDate = value; }
        public string Folder { get => folder; set => folder = value; }
        public string FileName { get => fileName; set => fileName = value; }
        public int? Duration { get => duration; set => duration = value; }
        public int? Priority { get => priority; set => priority = value; }
        public int? Allotted { get => allotted; set => allotted = value; }
        public int? Status { get => status; set => status = value; }
        public int? WorkStatus { get => workStatus; set => workStatus = value; }
        public int? Active { get => active; set => active = value; }
    }
}
