/*
 * One home transcription allotment: a task's audio file given to a user on an allotment date, with
 * its duration, priority, and Status and Active codes.
 */
using System;

namespace SelmeLor
{
    // Home transcription allotment table
    public class HomeTran
    {
        public long HTID { get; set; }
        public long? TaskID { get; set; }
        public int? UserID { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? AllotmentDate { get; set; }
        public string Folder { get; set; }
        public string FileName { get; set; }
        public decimal? Duration { get; set; }
        public int? Priority { get; set; }
        /// <summary>
        /// Status takes ClsConstClassHT's HomeTrans_Allotted, _Finished or _Error codes, 0 to 2.
        /// </summary>
        public int? Status { get; set; }
        public int? Active { get; set; }
    }
}
