/*
 * One audit of a transcriptionist's file for a task: the audited user (UserID), the auditor
 * (AuditUserID), an audit type, counts under Grave, Major and Minor, an Accuracy figure, and free
 * text for comments, remarks and approval.
 */
using System;

namespace SelmeLor
{
    // Audit (accuracy) of a transcriptionist's file by the next stage
    public class HomeTransAudit
    {
        public int ID { get; set; }
        public long? TaskID { get; set; }
        public string FileName { get; set; }
        public DateTime? Date { get; set; }
        public int? AuditType { get; set; }
        public int? UserID { get; set; }
        public int? AuditUserID { get; set; }
        public int? Grave { get; set; }
        public int? Major { get; set; }
        public int? Minor { get; set; }
        public decimal? Accuracy { get; set; }
        public string Comments { get; set; }
        public string PM_Remarks { get; set; }
        public string GM_Approval { get; set; }
    }
}
