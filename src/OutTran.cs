/*
 * Keeps one record of values as get/set properties over private fields, with DateTime from System
 * as the only imported type and no logic beyond storing and returning each value.
 */
using System;

namespace SelmeLor
{
    // Outsourcing Transaction Table
    public class OutTran
    {
        /// <summary>
        /// OTID is the only non-nullable member and reads 0 until set; OSID and TaskID are long?,
        /// the same width as OutSourced.OSID and Task.TaskID, so those values copy in without
        /// narrowing.
        /// </summary>
        private long otId;
        private long? osId;
        private long? taskId;
        private int? userId;
        private DateTime? date;
        private DateTime? allotmentDate;
        private string folder;
        private string fileName;
        /// <summary>
        /// Duration is decimal? here, while OutSourced.Duration is int?, so copying from this class
        /// to that one needs an explicit conversion that drops any fraction.
        /// </summary>
        private decimal? duration;
        private int? priority;
        private int? status;
        private int? active;
        private int? vendorId;
        public long OTID { get => otId; set => otId = value; }
        public long? OSID { get => osId; set => osId = value; }
        public long? TaskID { get => taskId; set => taskId = value; }
        public int? UserID { get => userId; set => userId = value; }
        public DateTime? Date { get => date; set => date = value; }
        public DateTime? AllotmentDate { get => allotmentDate; set => allotmentDate = value; }
        public string Folder { get => folder; set => folder = value; }
        public string FileName { get => fileName; set => fileName = value; }
        public decimal? Duration { get => duration; set => duration = value; }
        public int? Priority { get => priority; set => priority = value; }
        public int? Status { get => status; set => status = value; }
        public int? Active { get => active; set => active = value; }
        public int? VendorID { get => vendorId; set => vendorId = value; }
    }
}
