/*
 * Turns raw query rows into display objects for the department, duration and admin reports. Each
 * mapper takes one row plus its zero-based position, numbers the row from one, writes dates as
 * dd/MM/yyyy text, turns numeric durations into text, and maps status codes to labels by comparing
 * them with ClsConstClass constants. The mappers are private static helpers that share no state,
 * so the caller must supply the position. The three department mappers have identical bodies, as
 * do the three admin mappers, so an edit to one must be repeated in the others to keep their
 * output alike.
 */
using System;
using System.Data.Entity;
using System.Media;
using System.Data.SqlClient;


namespace SelmeLor
{
    public partial class ClsDB
    {
        /// <summary>
        /// TaskID, Date and QCLC are read through .Value, which throws InvalidOperationException
        /// when the value is null, so each row passed in must have all three set.
        /// </summary>
        private static FRDepartmentReport GetDepartmentReport(DepartmentReportRow<long?, int?, string, DateTime?, string, int?, string, string, string, string, string, decimal?, int?, string> a, int index)
        {
            FRDepartmentReport frdepartmentreport = new FRDepartmentReport();
            // Turns the zero-based position into a one-based serial number, so index 0 becomes
            // SLNO 1.
            frdepartmentreport.SLNO = index + 1;
            frdepartmentreport.TaskID = a.TaskID.Value;
            frdepartmentreport.Hospital = a.Hospital;
            // The "/" in a custom format is the culture's date separator, so the current culture
            // decides which character appears between day, month and year.
            frdepartmentreport.Date = a.Date.Value.ToString("dd/MM/yyyy");
            frdepartmentreport.FileName = a.FileName;
            // A null Duration becomes an empty string rather than throwing, because Nullable
            // ToString returns "" when there is no value.
            frdepartmentreport.Duration = a.Duration.ToString();
            frdepartmentreport.Department = a.Department;
            frdepartmentreport.Dictator = a.DictatorInitials;
            frdepartmentreport.PatientName = a.PatientName;
            frdepartmentreport.MRN = a.MRN;
            frdepartmentreport.DOB = ((a.DOB != null) ? a.DOB : "");
            // The int value is widened to long, but a null QCLC throws before the cast.
            frdepartmentreport.LC = (long)a.QCLC.Value;
            // The checks run in order and the first match wins. Any code other than the seven
            // listed constants shows as "--".
            frdepartmentreport.WorkStatus = ((a.WorkStatus == ClsConstClass.ReadyFor_MLS) ? "MLS" : ((a.WorkStatus == ClsConstClass.ReadyFor_QA) ? "QA" : ((a.WorkStatus == ClsConstClass.ReadyFor_QC) ? "QC" : ((a.WorkStatus == ClsConstClass.ReadyFor_QC2) ? "QC2" : ((a.WorkStatus == ClsConstClass.ReadyFor_FR) ? "FR" : ((a.WorkStatus == ClsConstClass.RejectedBy_FR) ? "FR Rejected" : ((a.WorkStatus == ClsConstClass.Finished) ? "Completed" : "--")))))));
            return frdepartmentreport;
        }

        /// <summary>
        /// Produces the same output as GetDepartmentReport for the same row and index.
        /// </summary>
        private static FRDepartmentReport GetDepartmentReport2(DepartmentReportRow<long?, int?, string, DateTime?, string, int?, string, string, string, string, string, decimal?, int?, string> a, int index)
        {
            FRDepartmentReport frdepartmentreport = new FRDepartmentReport();
            frdepartmentreport.SLNO = index + 1;
            frdepartmentreport.TaskID = a.TaskID.Value;
            frdepartmentreport.Hospital = a.Hospital;
            frdepartmentreport.Date = a.Date.Value.ToString("dd/MM/yyyy");
            frdepartmentreport.FileName = a.FileName;
            frdepartmentreport.Duration = a.Duration.ToString();
            frdepartmentreport.Department = a.Department;
            frdepartmentreport.Dictator = a.DictatorInitials;
            frdepartmentreport.PatientName = a.PatientName;
            frdepartmentreport.MRN = a.MRN;
            frdepartmentreport.DOB = ((a.DOB != null) ? a.DOB : "");
            frdepartmentreport.LC = (long)a.QCLC.Value;
            frdepartmentreport.WorkStatus = ((a.WorkStatus == ClsConstClass.ReadyFor_MLS) ? "MLS" : ((a.WorkStatus == ClsConstClass.ReadyFor_QA) ? "QA" : ((a.WorkStatus == ClsConstClass.ReadyFor_QC) ? "QC" : ((a.WorkStatus == ClsConstClass.ReadyFor_QC2) ? "QC2" : ((a.WorkStatus == ClsConstClass.ReadyFor_FR) ? "FR" : ((a.WorkStatus == ClsConstClass.RejectedBy_FR) ? "FR Rejected" : ((a.WorkStatus == ClsConstClass.Finished) ? "Completed" : "--")))))));
            return frdepartmentreport;
        }

        /// <summary>
        /// Produces the same output as GetDepartmentReport for the same row and index.
        /// </summary>
        private static FRDepartmentReport GetDepartmentReport3(DepartmentReportRow<long?, int?, string, DateTime?, string, int?, string, string, string, string, string, decimal?, int?, string> a, int index)
        {
            FRDepartmentReport frdepartmentreport = new FRDepartmentReport();
            frdepartmentreport.SLNO = index + 1;
            frdepartmentreport.TaskID = a.TaskID.Value;
            frdepartmentreport.Hospital = a.Hospital;
            frdepartmentreport.Date = a.Date.Value.ToString("dd/MM/yyyy");
            frdepartmentreport.FileName = a.FileName;
            frdepartmentreport.Duration = a.Duration.ToString();
            frdepartmentreport.Department = a.Department;
            frdepartmentreport.Dictator = a.DictatorInitials;
            frdepartmentreport.PatientName = a.PatientName;
            frdepartmentreport.MRN = a.MRN;
            frdepartmentreport.DOB = ((a.DOB != null) ? a.DOB : "");
            frdepartmentreport.LC = (long)a.QCLC.Value;
            frdepartmentreport.WorkStatus = ((a.WorkStatus == ClsConstClass.ReadyFor_MLS) ? "MLS" : ((a.WorkStatus == ClsConstClass.ReadyFor_QA) ? "QA" : ((a.WorkStatus == ClsConstClass.ReadyFor_QC) ? "QC" : ((a.WorkStatus == ClsConstClass.ReadyFor_QC2) ? "QC2" : ((a.WorkStatus == ClsConstClass.ReadyFor_FR) ? "FR" : ((a.WorkStatus == ClsConstClass.RejectedBy_FR) ? "FR Rejected" : ((a.WorkStatus == ClsConstClass.Finished) ? "Completed" : "--")))))));
            return frdepartmentreport;
        }

        /// <summary>
        /// Builds a duration row that keeps both the raw minute count and an hh:mm:ss rendering of
        /// it.
        /// </summary>
        private static ClsDurationReport GetDurationReport(DurationReportRow<long?, string, decimal?, int?> a, int index)
        {
            ClsDurationReport clsdurationreport = new ClsDurationReport();
            clsdurationreport.SLNO = index + 1;
            // The long TaskID is cast down to int, and a null TaskID throws here.
            clsdurationreport.TaskID = (int)a.TaskID.Value;
            clsdurationreport.FileName = a.FileName;
            // A null Duration throws here, so the conversion on the next line never sees null.
            clsdurationreport.Duration = a.Duration.Value;
            // The decimal is read as minutes. For example, 90.5 gives 01:30:30. Because hh shows
            // only the hours part of the span and drops whole days, 1500 minutes (25 hours) shows
            // as 01:00:00.
            clsdurationreport.Duration_ = TimeSpan.FromMinutes(Convert.ToDouble(a.Duration)).ToString("hh\\:mm\\:ss");
            // Only a status of exactly 0 counts as allotted. Any other value, including null,
            // shows as FINISHED.
            clsdurationreport.Status = ((a.Status == 0) ? "ALLOTTED" : "FINISHED");
            return clsdurationreport;
        }

        /// <summary>
        /// Builds an admin row whose Duration is read as seconds rather than minutes.
        /// </summary>
        private static ClsAdminReport GetAdminReport(AdminReportRow<DateTime?, string, int?, string, int?> a, int index)
        {
            ClsAdminReport clsadminReport = new ClsAdminReport();
            clsadminReport.SLNO = index + 1;
            clsadminReport.Date = a.Date.Value.ToString("dd/MM/yyyy");
            clsadminReport.FileName = a.FileName;
            clsadminReport.Duration = TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).ToString("hh\\:mm\\:ss");
            clsadminReport.Hospital = a.HospitalName;
            // Only the finished and cancelled codes get their own labels. Every other code,
            // including null, is reported as PROCESSING.
            clsadminReport.Status = (a.WorkStatus == ClsConstClass.Finished) ? "FINISHED" : ((a.WorkStatus == ClsConstClass.Status_Cancelled) ? "CANCELLED" : "PROCESSING");
            return clsadminReport;
        }

        /// <summary>
        /// Maps a row the same way as GetAdminReport, with minutes and seconds read the same way.
        /// </summary>
        private static ClsAdminReport GetAdminReport2(AdminReportRow<DateTime?, string, int?, string, int?> a, int index)
        {
            ClsAdminReport clsadminReport = new ClsAdminReport();
            clsadminReport.SLNO = index + 1;
            clsadminReport.Date = a.Date.Value.ToString("dd/MM/yyyy");
            clsadminReport.FileName = a.FileName;
            // Here too a 90000-second span, which is 25 hours, shows as 01:00:00 because the day
            // part is not shown.
            clsadminReport.Duration = TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).ToString("hh\\:mm\\:ss");
            clsadminReport.Hospital = a.HospitalName;
            clsadminReport.Status = (a.WorkStatus == ClsConstClass.Finished) ? "FINISHED" : ((a.WorkStatus == ClsConstClass.Status_Cancelled) ? "CANCELLED" : "PROCESSING");
            return clsadminReport;
        }

        /// <summary>
        /// Maps a row the same way as GetAdminReport, with minutes and seconds read the same way.
        /// </summary>
        private static ClsAdminReport GetAdminReport3(AdminReportRow<DateTime?, string, int?, string, int?> a, int index)
        {
            ClsAdminReport clsadminReport = new ClsAdminReport();
            clsadminReport.SLNO = index + 1;
            clsadminReport.Date = a.Date.Value.ToString("dd/MM/yyyy");
            clsadminReport.FileName = a.FileName;
            // A null Date throws on the line above, but a null Duration or HospitalName still
            // gives a row.
            clsadminReport.Duration = TimeSpan.FromSeconds(Convert.ToDouble(a.Duration)).ToString("hh\\:mm\\:ss");
            clsadminReport.Hospital = a.HospitalName;
            clsadminReport.Status = (a.WorkStatus == ClsConstClass.Finished) ? "FINISHED" : ((a.WorkStatus == ClsConstClass.Status_Cancelled) ? "CANCELLED" : "PROCESSING");
            return clsadminReport;
        }
    }
}
