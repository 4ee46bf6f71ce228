/*
 * Generic row shapes for the department, duration and admin reports. Each column's type is a type
 * parameter, so a query can fill a row with whatever types its columns have without a separate
 * class for every projection.
 */
namespace SelmeLor
{
    /// <summary>
    /// Department report row, as projected by ClsDB.GetSummaryDepartment.
    /// </summary>
    public class DepartmentReportRow<TTaskID, THospitalID, THospital, TDate, TFileName, TDuration, TDepartment, TDictatorInitials, TPatientName, TMRN, TDOB, TQCLC, TWorkStatus, TClientNumber>
    {
        /// <summary>
        /// Each property takes the type of the matching type argument, so a caller can choose, for
        /// example, long for TaskID or a nullable type for a column that may be empty.
        /// </summary>
        public TTaskID TaskID { get; set; }
        public THospitalID HospitalID { get; set; }
        public THospital Hospital { get; set; }
        public TDate Date { get; set; }
        public TFileName FileName { get; set; }
        public TDuration Duration { get; set; }
        public TDepartment Department { get; set; }
        public TDictatorInitials DictatorInitials { get; set; }
        public TPatientName PatientName { get; set; }
        public TMRN MRN { get; set; }
        public TDOB DOB { get; set; }
        public TQCLC QCLC { get; set; }
        public TWorkStatus WorkStatus { get; set; }
        public TClientNumber ClientNumber { get; set; }
    }

    /// <summary>
    /// Duration report row.
    /// </summary>
    public class DurationReportRow<TTaskID, TFileName, TDuration, TStatus>
    {
        /// <summary>
        /// The four type arguments set, in order, the types of TaskID, FileName, Duration and
        /// Status.
        /// </summary>
        public TTaskID TaskID { get; set; }
        public TFileName FileName { get; set; }
        public TDuration Duration { get; set; }
        public TStatus Status { get; set; }
    }

    /// <summary>
    /// Admin report row.
    /// </summary>
    public class AdminReportRow<TDate, TFileName, TDuration, THospitalName, TWorkStatus>
    {
        /// <summary>
        /// The five type arguments set, in order, the types of Date, FileName, Duration,
        /// HospitalName and WorkStatus.
        /// </summary>
        public TDate Date { get; set; }
        public TFileName FileName { get; set; }
        public TDuration Duration { get; set; }
        public THospitalName HospitalName { get; set; }
        public TWorkStatus WorkStatus { get; set; }
    }
}
