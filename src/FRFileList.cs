/*
 * One row of the file recognition list: a task's audio file with its folder, duration and
 * priority, the user it is allotted to and when, and its Status and Active codes.
 */
using System;

namespace SelmeLor
{
    // File recognition (final review) list table
    public class FRFileList
    {
        public long FRID { get; set; }
        public long? TaskID { get; set; }
        public int? UserID { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? AllotmentDate { get; set; }
        public string Folder { get; set; }
        public string FileName { get; set; }
        public decimal? Duration { get; set; }
        public int? Priority { get; set; }
        /// <summary>
        /// Holds ClsConstClass's FR_Pending through FR_Rejected codes, 0 to 3.
        /// </summary>
        public int? Status { get; set; }
        public int? Active { get; set; }
    }
}
