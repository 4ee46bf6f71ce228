/*
 * xUnit tests that seed hospitals, department paths, workflow files, tasks and home transcription
 * rows, then call the Service and ClsDB report, overview, client-number and login methods and
 * compare their shaped output. Hospitals and Flow build most fixtures, and Counts reduces overview
 * rows to a client-number-to-count map. SetField and Invoke reach the non-public control fields
 * and event handlers of the FrDepartmentReport and frm_ManagerReport pages by reflection, so a
 * page can be driven without a web request. Expected strings and arrays join several fields, so
 * one failed assert shows every differing value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI.WebControls;
using Xunit;

namespace SelmeLor.Tests
{
    /// <summary>
    /// Admin reports, overview drill-down, client numbers, the two pages and ClsDB's other public calls.
    /// </summary>
    public class AdminTests : TestBase
    {
        /// <summary>
        /// A mid-morning time rather than midnight, so a range given as Today..Today must still be
        /// widened to the whole day for files dated later that day to be counted.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today.AddHours(10);
        /// <summary>
        /// Used for the ClsDB calls that the tests make directly rather than through Service.
        /// </summary>
        private readonly ClsDB DB = new ClsDB();

        // Hospital 1 "City" (clients 101 Cardio, 102 Neuro) and hospital 2 "Town" (client 201 Ortho).
        private static void Hospitals()
        {
            Add(new Hospital { HospitalID = 1, HospitalName = "City" });
            Add(new Hospital { HospitalID = 2, HospitalName = "Town" });
            // Only client 101 has a folder and password, which the first test checks. Status 1
            // marks an active path; the page test adds paths with Status 0 to show they are left
            // out.
            Add(new WELDETECPath { HospitalID = 1, Hospital = "City", ClientNumber = "101", Department = "Cardio", FolderName = "card", Password = "p", Status = 1 });
            Add(new WELDETECPath { HospitalID = 1, Hospital = "City", ClientNumber = "102", Department = "Neuro", Status = 1 });
            Add(new WELDETECPath { HospitalID = 2, Hospital = "Town", ClientNumber = "201", Department = "Ortho", Status = 1 });
        }

        // A workflow file (and its task when taskStatus is given), every flag 0 unless set.
        private static InhouseWorkFlow Flow(long task, int hosp, string client, int ws, int? taskStatus, DateTime? date = null,
            int allotted = 0, int home = 0, decimal? lc = 12.9m)
        {
            // Leaving taskStatus null adds no Task row, which lets a test show the overview
            // leaving out files without a task.
            if (taskStatus != null)
                Add(new Task { TaskID = task, HospitalID = hosp, date = date ?? Today, clientNumber = client, status = taskStatus });
            // Duration 3725 seconds is 1 h 2 min 5 s, shown as "01:02:05" in the formatted
            // reports. The default QCLC of 12.9 appears as LC 12 in the reports that carry it.
            return Add(new InhouseWorkFlow
            {
                TaskID = task, Date = date ?? Today, FileName = "f" + task + ".wav", Duration = 3725, DictatorInitials = "DR",
                PatientName = "Pat" + task, MRN = "M" + task, QCLC = lc, ClientNumber = client, HospitalID = hosp, WorkStatus = ws,
                Inuse = 0, Allotted = allotted, OutSourced = 0, HomeTrans = home, Folder = "fold"
            });
        }

        private static Dictionary<string, int> Counts(IEnumerable<OverviewSumHospital> list)
        {
            // ToDictionary throws on a repeated DepartmentID, so any test that uses Counts also
            // checks that each client number appears in only one row.
            return list.ToDictionary(x => x.DepartmentID, x => x.Count);
        }

        private static void SetField(object page, string name, object value)
        {
            // GetField returns null for an unknown name, so a misspelt control name fails here
            // with a NullReferenceException.
            page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, value);
        }

        private static void Invoke(object page, string name, params object[] args)
        {
            // Reflection wraps any exception thrown by the handler in a TargetInvocationException.
            page.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, args);
        }

        // 1. Hospitals
        [Fact]
        public void HospitalsAndTheirPathsAreListed()
        {
            Hospitals();

            // Sorted so the assertion does not depend on the order GetHospitals returns.
            Assert.Equal(new[] { "1 City", "2 Town" }, Service.GetHospitals().Select(x => x.ID + " " + x.Hospital).OrderBy(x => x));
            var paths = Service.GetHospitalPaths();
            Assert.Equal(3, paths.Count);
            var p = paths.Single(x => x.ClientNumber == "101");
            Assert.Equal(new object[] { 1, "City", "Cardio", "card", "p", 1 }, new object[] { p.HospitalID, p.Hospital, p.Department, p.FolderName, p.Password, p.Status });
        }

        // 2. Overview drill-down
        [Fact]
        public void OverviewDrillsDownFromHospitalToStageToClientNumber()
        {
            Hospitals();
            Flow(1, 1, "101", ClsConstClass.ReadyFor_MLS, 0);                                  // uploaded
            Flow(2, 1, "101", ClsConstClass.ReadyFor_MLS, 0, allotted: 1, home: 1);           // with a home transcriptionist
            Flow(3, 1, "102", ClsConstClass.ReadyFor_QA, 0);                                   // in QA
            Flow(4, 1, "102", ClsConstClass.ReadyFor_FR, 0);                                   // in FR
            Flow(5, 1, "101", ClsConstClass.Finished, ClsConstClass.Status_Ready);             // awaiting download
            Flow(6, 1, "101", ClsConstClass.Finished, ClsConstClass.Status_Complete);          // completed
            Flow(7, 2, "201", ClsConstClass.ReadyFor_MLS, 0);

            var s = Service.GetSummary(1, Today, Today).Single();
            // 1 uploaded against 4 rows neither in FR nor complete: |1 - 4| = 3.
            Assert.Equal(new[] { 1, 3, 1, 1, 1 }, new[] { s.Uploaded_Files, s.Files_in_Transcription, s.Files_in_FR, s.Files_Completed_Awaiting_Download, s.Files_Completed });
            // Hospital 0 stands for all hospitals: flow 1 of City and flow 7 of Town make 2
            // uploaded files.
            Assert.Equal(2, Service.GetSummary(0, Today, Today).Single().Uploaded_Files);

            // Keys are the drill-down types 1 to 5, in the order of the summary fields above:
            // uploaded, in transcription, in FR, awaiting download, completed. The type 2 rows add
            // up to 3, the same as Files_in_Transcription.
            var expected = new Dictionary<int, Dictionary<string, int>>
            {
                [1] = new Dictionary<string, int> { ["101"] = 1 },
                [2] = new Dictionary<string, int> { ["101"] = 2, ["102"] = 1 },        // 2 with a home transcriptionist, 3 in QA, 5 not yet complete
                [3] = new Dictionary<string, int> { ["102"] = 1 },
                [4] = new Dictionary<string, int> { ["101"] = 1 },
                [5] = new Dictionary<string, int> { ["101"] = 1 },
            };
            foreach (var type in expected.Keys)
            {
                // Hospital 1 only, so Town's flow 7 never appears in these maps.
                var one = Service.GetSummaryHospital(Today, Today, 1, type);
                Assert.Equal(expected[type], Counts(one));
                // Each row carries back the type it was asked for.
                Assert.All(one, x => Assert.Equal(type, x.Type));
            }
            // Type 1 over all hospitals picks flow 1 of client 101 and flow 7 of client 201.
            var all = Service.GetSummaryHospital(Today, Today, 0, 1);
            Assert.Equal(new Dictionary<string, int> { ["101"] = 1, ["201"] = 1 }, Counts(all));
            var town = all.Single(x => x.DepartmentID == "201");
            Assert.Equal(new object[] { 2, "Town", "Ortho" }, new object[] { town.HospitalID, town.Hospital, town.Department });

            // Arguments are type, hospital and client number. Type 2 for client 102 gives flow 3
            // alone. Duration comes back as raw seconds in a string, DOB as an empty string, LC as
            // 12 from 12.9, and the date in dd/MM/yyyy.
            var dept = Service.GetSummaryDepartment(Today, Today, 2, 1, "102").Single();
            Assert.Equal(new object[] { 1, 3L, "City", Today.ToString("dd/MM/yyyy"), "f3.wav", "3725", "Neuro", "DR", "Pat3", "M3", "", 12L, "QA" },
                new object[] { dept.SLNO, dept.TaskID, dept.Hospital, dept.Date, dept.FileName, dept.Duration, dept.Department, dept.Dictator, dept.PatientName, dept.MRN, dept.DOB, dept.LC, dept.WorkStatus });
            // Flow 2, which has a home transcriptionist, does not count as uploaded; only flow 1
            // does.
            Assert.Equal(new[] { 1L }, Service.GetSummaryDepartment(Today, Today, 1, 1, "101").Select(x => x.TaskID));
            // Flow 6 is the completed file of client 101, reported with the text "Completed".
            Assert.Equal(new[] { "Completed" }, Service.GetSummaryDepartment(Today, Today, 5, 1, "101").Select(x => x.WorkStatus));
        }

        [Fact]
        public void SummaryHospitalType2CountsEveryFileOfAClient()
        {
            Hospitals();
            Flow(1, 1, "101", ClsConstClass.ReadyFor_MLS, 0, allotted: 1, home: 1);
            Flow(2, 1, "101", ClsConstClass.ReadyFor_MLS, 0, allotted: 1, home: 1);
            Flow(3, 1, "101", ClsConstClass.ReadyFor_QC, 0);
            Flow(4, 1, "101", ClsConstClass.ReadyFor_QC, 0);

            // Two files with a home transcriptionist and two at QC all count in type 2, whether
            // hospital 1 or all hospitals are asked for, and the department list has the same four
            // rows.
            Assert.Equal(4, Service.GetSummaryHospital(Today, Today, 1, 2).Single().Count);
            Assert.Equal(4, Service.GetSummaryHospital(Today, Today, 0, 2).Single().Count);
            Assert.Equal(4, Service.GetSummaryDepartment(Today, Today, 2, 1, "101").Count);
        }

        [Fact]
        public void OverviewKeepsWholeDaysAndLeavesOutFilesWithoutTaskOrPath()
        {
            Hospitals();
            Flow(1, 1, "101", ClsConstClass.ReadyFor_FR, 0, date: DateTime.Today.AddHours(23.99));  // end of today: in
            Flow(2, 1, "101", ClsConstClass.ReadyFor_FR, 0, date: DateTime.Today.AddTicks(-1));     // yesterday: out
            Flow(3, 1, "101", ClsConstClass.ReadyFor_FR, null);                                     // no task row
            Flow(4, 1, "999", ClsConstClass.ReadyFor_FR, 0);                                        // no path row

            Assert.Equal(2, Service.GetSummary(1, Today, Today).Single().Files_in_FR);  // the summary needs no path
            // The drill-down needs both a task row and a path row, so only flow 1 is left for
            // client 101.
            Assert.Equal(new Dictionary<string, int> { ["101"] = 1 }, Counts(Service.GetSummaryHospital(Today, Today, 1, 3)));
            Assert.Single(Service.GetSummaryDepartment(Today, Today, 3, 1, "101"));
            // A type outside 1 to 5 gives an empty list rather than an error.
            Assert.Empty(Service.GetSummaryHospital(Today, Today, 1, 6));
            Assert.Empty(Service.GetSummaryDepartment(Today, Today, 6, 1, "101"));

            Flow(5, 1, "101", ClsConstClass.ReadyFor_FR, 0, lc: null);  // a null LC at FR fails the cast: the error reaches the caller
            // ThrowsAny also accepts exceptions derived from InvalidOperationException.
            Assert.ThrowsAny<InvalidOperationException>(() => Service.GetSummaryDepartment(Today, Today, 3, 1, "101"));
        }

        // 3. Admin reports
        [Fact]
        public void AdminReportsListADayOfAHomeTranscriptionistAndTheFilesOfAHospital()
        {
            Hospitals();
            // Active 0 shows as ALLOTTED and Status 1 with Active 2 as FINISHED. Durations of 90
            // and 3725 seconds format as 00:01:30 and 01:02:05.
            Add(new HomeTran { TaskID = 11, UserID = 5, Date = Today, FileName = "a.wav", Duration = 90, Status = 0, Active = 0 });
            Add(new HomeTran { TaskID = 12, UserID = 5, Date = Today, FileName = "b.wav", Duration = 3725, Status = 1, Active = 2 });
            Flow(1, 1, "101", ClsConstClass.Finished, 2);
            Flow(2, 1, "102", ClsConstClass.ReadyFor_QA, 0);

            var day = Service.GetDuration(5, Today);
            // SLNO numbers the rows from 1 in the order they are returned.
            Assert.Equal(new[] { "1 11 a.wav 90 00:01:30 ALLOTTED", "2 12 b.wav 3725 01:02:05 FINISHED" },
                day.Select(x => $"{x.SLNO} {x.TaskID} {x.FileName} {x.Duration} {x.Duration_} {x.Status}"));

            var date = Today.ToString("dd/MM/yyyy");
            // WorkStatus Finished reads FINISHED and ReadyFor_QA reads PROCESSING. The hospital
            // name comes from the Hospitals row.
            Assert.Equal(new[] { $"1 {date} f1.wav 01:02:05 City FINISHED", $"2 {date} f2.wav 01:02:05 City PROCESSING" },
                Service.GetRpt(1, Today, Today).Select(x => $"{x.SLNO} {x.Date} {x.FileName} {x.Duration} {x.Hospital} {x.Status}"));
            // Client-wise reporting filters hospital 1 to the given client numbers, so only f2.wav
            // of client 102 is left.
            Assert.Equal(new[] { "1 f2.wav PROCESSING" },
                Service.GetRptClientWise(1, new[] { "102" }, Today, Today).Select(x => $"{x.SLNO} {x.FileName} {x.Status}"));
        }

        [Fact]
        public void AdminReportsFilterByUserDayHospitalAndClient()
        {
            Hospitals();
            // A row with a null TaskID, Status and Active is still listed, with TaskID 0 and
            // ALLOTTED. The others are left out: Active 1, another user, or the day before.
            Add(new HomeTran { TaskID = null, UserID = 5, Date = Today, FileName = "kept.wav", Duration = 60, Status = null, Active = null });
            Add(new HomeTran { TaskID = 2, UserID = 5, Date = Today, FileName = "calledback.wav", Duration = 60, Status = 0, Active = 1 });
            Add(new HomeTran { TaskID = 3, UserID = 6, Date = Today, FileName = "other.wav", Duration = 60, Status = 0, Active = 0 });
            Add(new HomeTran { TaskID = 4, UserID = 5, Date = Today.AddDays(-1), FileName = "old.wav", Duration = 60, Status = 0, Active = 0 });
            Assert.Equal(new[] { "0 kept.wav ALLOTTED" }, Service.GetDuration(5, Today).Select(x => $"{x.TaskID} {x.FileName} {x.Status}"));

            // A cancelled workflow file reads CANCELLED in the report.
            Flow(1, 1, "101", ClsConstClass.Status_Cancelled, 10);
            Flow(2, 2, "201", ClsConstClass.ReadyFor_MLS, 0);
            Flow(3, 3, "301", ClsConstClass.ReadyFor_MLS, 0);                     // no Hospitals row
            Flow(4, 1, "101", ClsConstClass.ReadyFor_MLS, 0, date: Today.AddDays(2));
            Assert.Equal(new[] { "f1.wav CANCELLED City", "f2.wav PROCESSING Town" },
                Service.GetRpt(0, Today, Today).Select(x => $"{x.FileName} {x.Status} {x.Hospital}").OrderBy(x => x));
            // Hospital 1 with a range two days wide adds f4.wav, while Town's f2.wav drops out.
            Assert.Equal(new[] { "f1.wav", "f4.wav" }, Service.GetRpt(1, Today, Today.AddDays(2)).Select(x => x.FileName).OrderBy(x => x));
            Assert.Empty(Service.GetRptClientWise(1, new[] { "201" }, Today, Today));   // client of another hospital
            // An empty client list gives no rows rather than every client.
            Assert.Empty(Service.GetRptClientWise(1, new string[0], Today, Today));
        }

        // 4. Client numbers
        [Fact]
        public void DepartmentsGetClientNumbersThatCanBeListedAndRemoved()
        {
            Add(new Hospital { HospitalID = 1, HospitalName = "City" });

            // With no paths yet, the first two departments get client numbers "1" and "2".
            Assert.True(Service.Insert_department(1, "Cardio"));
            Assert.True(Service.Insert_department(1, "Neuro"));
            Assert.Equal(new[] { "1 Cardio", "2 Neuro" }, Service.GetClients(1).Select(x => x.ClientNumber + " " + x.Department).OrderBy(x => x));
            // The new path takes its hospital name from the Hospitals row.
            Assert.Equal("City", Service.GetHospitalPaths().First().Hospital);

            Assert.True(Service.RemoveClient(new List<RemoveList> { new RemoveList { HospitalID = 1, ClientNumber = "1" } }));
            Assert.Equal(new[] { "2 Neuro" }, Service.GetClients(1).Select(x => x.ClientNumber + " " + x.Department));
        }

        [Fact]
        public void ClientNumbersAreTheNextFreeOnesOfAllHospitals()
        {
            Add(new Hospital { HospitalID = 1, HospitalName = "City" });
            Add(new Hospital { HospitalID = 2, HospitalName = "Town" });
            // Client numbers are shared by all hospitals, so Town's "3" is taken for City too.
            Add(new WELDETECPath { HospitalID = 1, ClientNumber = "2", Department = "Old" });
            Add(new WELDETECPath { HospitalID = 2, ClientNumber = "3", Department = "Other" });

            // Hospital 9 has no Hospitals row, so nothing is added and false comes back.
            Assert.False(Service.Insert_department(9, "Nowhere"));
            Assert.True(Service.Insert_department(1, "New"));           // "3" is Town's: next is "4"
            Assert.Equal(new[] { "2", "4" }, Service.GetClients(1).Select(x => x.ClientNumber).OrderBy(x => x));
            Assert.Empty(Service.GetClients(9));

            // An absent number such as "7" in the batch does not stop "2" being removed or the
            // call returning true.
            Assert.True(Service.RemoveClient(new List<RemoveList> { new RemoveList { HospitalID = 1, ClientNumber = "2" }, new RemoveList { HospitalID = 1, ClientNumber = "7" } }));
            Assert.Equal(new[] { "4" }, Service.GetClients(1).Select(x => x.ClientNumber));
            // Removing City's numbers leaves Town's path alone.
            Assert.Equal(new[] { "Other" }, Service.GetClients(2).Select(x => x.Department));
        }

        // 5. FrDepartmentReport page
        [Fact]
        public void DepartmentReportPageOffersActiveHospitalsAndTheirDepartments()
        {
            Hospitals();
            // Hospital 3 has only an inactive path and is not offered. City's inactive "Shut"
            // department is not listed either.
            Add(new Hospital { HospitalID = 3, HospitalName = "Closed" });
            Add(new WELDETECPath { HospitalID = 3, Hospital = "Closed", ClientNumber = "301", Department = "Gone", Status = 0 });
            Add(new WELDETECPath { HospitalID = 1, Hospital = "City", ClientNumber = "103", Department = "Shut", Status = 0 });

            var page = new FrDepartmentReport();
            DropDownList hospital = new DropDownList(), dept = new DropDownList();
            SetField(page, "cboHospital", hospital);
            SetField(page, "cboDept", dept);
            // The page itself is passed as sender, and the control fields were set first because
            // the handler fills them.
            Invoke(page, "Page_Load", page, EventArgs.Empty);
            // "0 All" comes first, then each hospital with an active path.
            Assert.Equal(new[] { "0 All", "1 City", "2 Town" }, hospital.Items.Cast<ListItem>().Select(x => x.Value + " " + x.Text));

            hospital.SelectedValue = "1";
            Invoke(page, "cboHospital_SelectedIndexChanged", hospital, EventArgs.Empty);
            Assert.Equal(new[] { "0 All", "101 Cardio", "102 Neuro" }, dept.Items.Cast<ListItem>().Select(x => x.Value + " " + x.Text));

            // Value "0" lists the active departments of every hospital.
            hospital.SelectedValue = "0";
            Invoke(page, "cboHospital_SelectedIndexChanged", hospital, EventArgs.Empty);
            Assert.Equal(new[] { "0 All", "101 Cardio", "102 Neuro", "201 Ortho" }, dept.Items.Cast<ListItem>().Select(x => x.Value + " " + x.Text));
        }

        // 6. frm_ManagerReport page
        [Fact]
        public void ManagerReportRefreshShowsTodaysFiles()
        {
            Hospitals();
            Flow(1, 1, "101", ClsConstClass.ReadyFor_QC, 0);
            // A file at 23:30 today is still today's; flow 3 from yesterday is not shown.
            Flow(2, 1, "101", ClsConstClass.Finished, 2, date: DateTime.Today.AddHours(23.5));
            Flow(3, 1, "101", ClsConstClass.ReadyFor_QC, 0, date: Today.AddDays(-1));

            var page = new frm_ManagerReport();
            var grid = new GridView();
            SetField(page, "gvWFM", grid);
            // The handler binds the grid, so grid.Rows below counts the bound rows.
            Invoke(page, "btnRefresh_Click", null, EventArgs.Empty);

            var rows = Assert.IsType<List<FRManagerReport>>(grid.DataSource);
            Assert.Equal(new[] { "1 f1.wav 3725 DR Pat1 M1 12 QC", "2 f2.wav 3725 DR Pat2 M2 12 Ready" },
                rows.Select(x => $"{x.TaskID} {x.FileName} {x.Duration} {x.Dictator} {x.PatientName} {x.MRN} {x.LC} {x.WorkStatus}").OrderBy(x => x));
            Assert.Equal(2, grid.Rows.Count);
        }

        // 7. ClsDB's other public calls
        [Fact]
        public void OverviewOfTasksListCountsEachStagePerClientNumber()
        {
            Hospitals();
            Flow(1, 1, "101", ClsConstClass.ReadyFor_MLS, 0);
            Flow(2, 1, "102", ClsConstClass.ReadyFor_QC, 0);
            Flow(3, 1, "101", ClsConstClass.ReadyFor_QA, 0);
            Flow(4, 2, "201", ClsConstClass.ReadyFor_FR, 0);
            Flow(5, 1, "102", ClsConstClass.Finished, 2);

            // The order MLS, QC, QA, FR, Completed matches the Type values 1 to 5 in the expected
            // strings. These calls take no dates.
            var stages = new[] { DB.GetOverviewMLS(), DB.GetOverviewQC(), DB.GetOverviewQA(), DB.GetOverviewFR(), DB.GetOverviewCompleted() };
            Assert.Equal(new[] { "1 City 101 Cardio 1", "2 City 102 Neuro 1", "3 City 101 Cardio 1", "4 Town 201 Ortho 1", "5 City 102 Neuro 1" },
                stages.Select(s => s.Single()).Select(x => $"{x.Type} {x.Hospital} {x.DepartmentID} {x.Department} {x.Count}"));
        }

        [Fact]
        public void OverviewOfTasksListLeavesOutFilesWithAFlagSet()
        {
            Hospitals();
            Flow(1, 1, "101", ClsConstClass.ReadyFor_MLS, 0);
            Flow(2, 1, "101", ClsConstClass.ReadyFor_MLS, 0);
            Flow(3, 1, "101", ClsConstClass.ReadyFor_MLS, 0, allotted: 1);
            Flow(4, 1, "101", ClsConstClass.ReadyFor_MLS, 0, home: 1);
            // Rows 5 and 6 are added directly because Flow always leaves Inuse and OutSourced at
            // 0. Like the allotted and home rows, they are left out of the MLS count.
            Add(new InhouseWorkFlow { TaskID = 5, HospitalID = 1, ClientNumber = "102", WorkStatus = ClsConstClass.ReadyFor_MLS, Inuse = 1, Allotted = 0, OutSourced = 0, HomeTrans = 0 });
            Add(new InhouseWorkFlow { TaskID = 6, HospitalID = 1, ClientNumber = "102", WorkStatus = ClsConstClass.ReadyFor_MLS, Inuse = 0, Allotted = 0, OutSourced = 1, HomeTrans = 0 });

            Assert.Equal(new Dictionary<string, int> { ["101"] = 2 }, Counts(DB.GetOverviewMLS()));
            // No file is finished, so the completed overview is empty.
            Assert.Empty(DB.GetOverviewCompleted());
        }

        [Fact]
        public void FRCompleteReportsListHospitalOnesFilesEnteredInTheRange()
        {
            Hospitals();
            Flow(1, 1, "101", ClsConstClass.ReadyFor_QA, 0);
            Flow(2, 1, "102", ClsConstClass.Finished, 2, date: Today.AddHours(1));
            Flow(3, 2, "201", ClsConstClass.Finished, 2);                      // hospital 2
            Flow(4, 1, "101", ClsConstClass.Finished, 2, date: Today.AddHours(5)); // after the range

            // The upper bound Today+1h is inclusive, so flow 2 is in and flow 4 at +5h is out.
            // Town's flow 3 is never listed.
            var all = DB.GetFRCompleteReport(Today, Today.AddHours(1)).ToList();
            Assert.Equal(new[] { "1 QA Cardio", "2 Completed Neuro" }, all.Select(x => $"{x.TaskID} {x.WorkStatus} {x.Department}").OrderBy(x => x));
            Assert.Equal(new[] { 1, 2 }, all.Select(x => x.SLNO));
            // Only the finished file within the range and of hospital 1 is left: flow 2.
            var done = DB.GetFRCompletedReport(Today, Today.AddHours(1)).Single();
            Assert.Equal(new object[] { 1, 2L, "City", Today.ToString("dd/MM/yyyy"), "f2.wav", "3725", "DR", "Pat2", "M2", "", 12L },
                new object[] { done.SLNO, done.TaskID, done.Hospital, done.Date, done.FileName, done.Duration, done.Dictator, done.PatientName, done.MRN, done.DOB, done.LC });
        }

        [Fact]
        public void ReportsOfEveryStageListFilesNotYetAtQCWithLineCountZero()
        {
            Hospitals();
            Flow(1, 1, "101", ClsConstClass.ReadyFor_MLS, 0, lc: null);
            Flow(2, 1, "101", ClsConstClass.ReadyFor_QA, 0, lc: null);
            // Empty strings, Dictator "0" and a 0 to 9999 duration range let both files through,
            // as the two LCs per report show.
            var search = new FRManagerSearch { DateFrom = Today, DateTo = Today, MRN = "", SearchKeyWord = "", Dictator = "0", DateBOne = "", DateBTwo = "", IntDurOne = 0, IntDurTwo = 9999 };

            // A null QCLC before QC shows as LC 0 in each of the six reports. The invoice LC is
            // cast to long so that all six sequences compare alike.
            Assert.All(new[]
            {
                DB.GetFRCompleteReport(Today, Today).Select(x => x.LC),
                Service.GetFRMFileStatusReport(Today, Today, 0, 0).Select(x => x.LC),
                Service.GetFRMSearch(search).Select(x => x.LC),
                Service.GetFRMInvoice(Today, Today, 0).Select(x => (long)x.LC),
                DB.GetFRMDashboardReport(DateTime.Today, DateTime.Today.AddDays(1)).Select(x => x.LC),
                Service.GetSummaryDepartment(Today, Today, 1, 1, "101").Concat(Service.GetSummaryDepartment(Today, Today, 2, 1, "101")).Select(x => x.LC)
            }, lcs => Assert.Equal(new long[] { 0, 0 }, lcs));
        }

        [Fact]
        public void UserLoginGivesTheIdOnlyForTheRightPassword()
        {
            // Add returns the stored entity, whose generated ID is the expected login result.
            var user = Add(new User { Name = "Anna", Password = "pw", Role = ClsConstClass.FR, Status = 0 });

            Assert.Equal(user.ID, DB.GetUserLogin("Anna", "pw"));
            // The password check is case-sensitive, and an unknown name also gives 0.
            Assert.Equal(new[] { 0, 0 }, new[] { DB.GetUserLogin("Anna", "PW"), DB.GetUserLogin("Ben", "pw") });
        }

        [Fact]
        public void UpdateAllotedHandsTheFilesToAnFRUser()
        {
            // Dated yesterday, so the FR list below can show the file's own date apart from an
            // AllotmentDate of today.
            Flow(1, 1, "101", ClsConstClass.ReadyFor_FR, 0, date: Today.AddDays(-1));

            // TaskID 99 has no workflow file and is skipped without the call failing.
            Assert.True(DB.Update_Alloted(new[] { new TaskList { TaskID = 1 }, new TaskList { TaskID = 99 } }, 7));

            using (var db = Db())
            {
                var fr = db.FRFileLists.Single();
                // The FR list copies folder, file name and duration from the workflow file and
                // starts in the processing and active states.
                Assert.Equal(new object[] { 1L, 7, Today.AddDays(-1), DateTime.Today, "fold", "f1.wav", 3725m, ClsConstClass.FR_Processing, ClsConstClass.FR_Active },
                    new object[] { fr.TaskID, fr.UserID, fr.Date, fr.AllotmentDate, fr.Folder, fr.FileName, fr.Duration, fr.Status, fr.Active });
                var flow = db.InhouseWorkFlows.Single();
                // The workflow file records the FR user, today's date and the allotted flag.
                Assert.Equal(new object[] { 7, DateTime.Today, ClsConstClass.Alloted }, new object[] { flow.FR, flow.FRDate, flow.Allotted });
            }

            Flow(1, 1, "102", ClsConstClass.ReadyFor_FR, null);  // a second file of task 1: SingleOrDefault throws
            Assert.False(DB.Update_Alloted(new[] { new TaskList { TaskID = 1 } }, 7));

            // A batch whose last file cannot be saved allots none of its files.
            Flow(2, 1, "101", ClsConstClass.ReadyFor_FR, 0);
            Flow(3, 1, "101", ClsConstClass.ReadyFor_FR, 0);
            // The trigger aborts only the FR list insert for task 3, the last file of the next
            // batch.
            Sql("CREATE TRIGGER NoList BEFORE INSERT ON FRFileLists WHEN NEW.TaskID = 3 BEGIN SELECT RAISE(ABORT, 'locked'); END");
            Assert.False(DB.Update_Alloted(new[] { new TaskList { TaskID = 2 }, new TaskList { TaskID = 3 } }, 8));
            // Task 2 is still unallotted, so its earlier update in the same batch did not persist.
            using (var db = Db()) Assert.Equal(new int?[] { 0, 0 }, db.InhouseWorkFlows.Where(x => x.TaskID > 1).Select(x => x.Allotted).ToArray());
        }
    }
}
