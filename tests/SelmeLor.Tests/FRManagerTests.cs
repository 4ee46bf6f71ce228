/*
 * Exercises the FR manager calls of the service: login and password change, day dashboards,
 * allotment of pending files to FR users, file reports with reject and re-upload, and chunked
 * audio and document downloads. The helpers seed rows through Add: a User, a Hospital with one
 * WELDETECPath, and for each TaskID an InhouseWorkFlow and an FRFileList row that share a file
 * name and folder, plus files on disk for the downloads. The allotment, file status and department
 * reports drop a workflow whose ClientNumber has no path under its hospital, which the tests build
 * with NOPATH, while the invoice keeps it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

namespace SelmeLor.Tests
{
    public class FRManagerTests : TestBase
    {
        /// <summary>
        /// Ten in the morning of the current day, so rows sit inside the day whatever time the
        /// tests run, and AddDays moves them to other days at the same hour.
        /// </summary>
        private static readonly DateTime Now = DateTime.Today.AddHours(10);

        /// <summary>
        /// Adds a User and returns its generated ID; role defaults to FRMANAGER and status to 0,
        /// the values login accepts, and FR users are made here by passing ClsConstClass.FR.
        /// </summary>
        private static int Manager(string name, string password, int role = ClsConstClass.FRMANAGER, int status = 0)
        {
            return Add(new User { Name = name, Password = password, Role = role, Status = status }).ID;
        }

        // A hospital with one department path (HospitalID + ClientNumber), as the report joins need.
        private static int Hosp(string name, string client = "C1", string dept = "Cardio")
        {
            int id = Add(new Hospital { HospitalName = name }).HospitalID;
            // The path repeats the hospital's ID and name; its ClientNumber and Department are
            // what GetFRDepartment returns as ID and Department.
            Add(new WELDETECPath { HospitalID = id, Hospital = name, ClientNumber = client, Department = dept, Status = 0 });
            return id;
        }

        /// <summary>
        /// Every other field is derived from taskId: task 1 gets FileName file1.wav, PatientName
        /// P1, MRN M1 and QCLC 101, which the file status report shows as LC 101 and the invoice as
        /// 101m; Folder is the date as ddMMyyyy, the folder WriteFile writes under.
        /// </summary>
        private static InhouseWorkFlow Flow(long taskId, int hosp, int workStatus, DateTime date, int duration = 90,
            string client = "C1", string dictator = "DR", string dob = "01/02/1980", int status = 0)
        {
            return Add(new InhouseWorkFlow
            {
                TaskID = taskId, HospitalID = hosp, ClientNumber = client, WorkStatus = workStatus, Date = date,
                FileName = "file" + taskId + ".wav", Duration = duration, QCLC = 100 + taskId, DictatorInitials = dictator,
                PatientName = "P" + taskId, MRN = "M" + taskId, DOB = dob, Folder = date.ToString("ddMMyyyy"),
                Status = status, Priority = 0
            });
        }

        /// <summary>
        /// Adds the FRFileList row for a task, with UserID 0 unless a user is given, a fixed 90 s
        /// Duration and FR_Active; FileName and Folder follow the same pattern as Flow so both rows
        /// describe one file.
        /// </summary>
        private static void Fr(long taskId, int status, DateTime date, int user = 0)
        {
            Add(new FRFileList
            {
                TaskID = taskId, UserID = user, Date = date, Folder = date.ToString("ddMMyyyy"), FileName = "file" + taskId + ".wav",
                Duration = 90, Priority = 0, Status = status, Active = ClsConstClass.FR_Active
            });
        }

        /// <summary>
        /// Wraps task IDs in TaskList objects, the argument form the allot, reject and re-upload
        /// calls take.
        /// </summary>
        private static TaskList[] Ids(params long[] ids)
        {
            return ids.Select(i => new TaskList { TaskID = i }).ToArray();
        }

        private static byte[] WriteFile(InhouseWorkFlow flow, string sub, int size)
        {
            var data = new byte[size];
            // Seeded by size, so the same size always yields the same bytes and the test can
            // compare them with what is downloaded.
            new Random(size).NextBytes(data);
            string dir = Path.Combine(ClsConstClass.path_, flow.Folder, sub);
            Directory.CreateDirectory(dir);
            // Audio keeps the workflow's file name; any other subfolder gets the same base name
            // with .doc, e.g. file1.doc.
            string name = sub == "Audio" ? flow.FileName : Path.GetFileNameWithoutExtension(flow.FileName) + ".doc";
            File.WriteAllBytes(Path.Combine(dir, name), data);
            // Only audio adds a Task row, carrying the written size.
            if (sub == "Audio")
                Add(new Task { TaskID = flow.TaskID.Value, fileName = flow.FileName, fileSize = size, status = 0 });
            return data;
        }

        // Pulls chunks from position 0 until EndOfFile, as the client does.
        // 1. Login and password
        [Fact]
        public void ManagerLogsInAndChangesPassword()
        {
            // Login returns the user's ID on success; UpdateFRManagerPassword takes the new
            // password before the old one.
            int id = Manager("boss", "pw");
            Assert.Equal(id, Service.FRManagerLogin("boss", "pw"));
            Assert.True(Service.UpdateFRManagerPassword(id, "new", "pw"));
            Assert.Equal(id, Service.FRManagerLogin("boss", "new"));
        }

        [Fact]
        public void LoginAndPasswordChangeRefuseWrongCredentials()
        {
            int id = Manager("boss", "pw");
            Manager("reviewer", "pw", ClsConstClass.FR);
            Manager("gone", "pw", ClsConstClass.FRMANAGER, 1);

            // Each refused login returns 0: the password is compared case-sensitively, and an
            // unknown name, a user of role FR and a user with status 1 are all turned away.
            Assert.Equal(0, Service.FRManagerLogin("boss", "PW"));
            Assert.Equal(0, Service.FRManagerLogin("nobody", "pw"));
            Assert.Equal(0, Service.FRManagerLogin("reviewer", "pw"));
            Assert.Equal(0, Service.FRManagerLogin("gone", "pw"));
            // A wrong old password or an unknown user ID makes the change return false, and the
            // final login shows the stored password was left as it was.
            Assert.False(Service.UpdateFRManagerPassword(id, "new", "wrong"));
            Assert.False(Service.UpdateFRManagerPassword(999, "new", "pw"));
            Assert.Equal(id, Service.FRManagerLogin("boss", "pw"));
        }

        // 2. Dashboards
        [Fact]
        public void DashboardsSummariseTheDay()
        {
            int h = Hosp("North");
            Flow(1, h, ClsConstClass.ReadyFor_FR, Now, 120);
            Flow(2, h, ClsConstClass.Finished, Now, 60);
            Fr(1, ClsConstClass.FR_Pending, Now);

            // The startup report numbers hospitals from SLNO 1, counts the hospital's workflows of
            // the day as Files and those not Finished as Pending.
            var startup = Service.FRStartUP_Report(DateTime.Today).Single();
            Assert.Equal(new object[] { 1, "North", 2, 1 }, new object[] { startup.SLNO, startup.Hospital, startup.Files, startup.Pending });
            // The 120 s and 60 s workflows give TotalMinutes 3 from 180 s and TotalFiles 2, the
            // ReadyFor_FR one counted pending and the Finished one finished; types 0 and 1 agree
            // because every row is from today.
            foreach (int type in new[] { 0, 1 })
            {
                var sum = Service.FRSummary(type);
                Assert.Equal(new[] { 3, 2, 1, 1 }, new[] { sum.TotalMinutes, sum.TotalFiles, sum.Pending, sum.Finished });
            }
            Assert.Equal(1, Service.FRStatusSummary(DateTime.Today).Pending);
            // GetFRHospital lists the hospital by HospitalID and name, and GetFRDepartment gives
            // the path's ClientNumber as ID together with its Department.
            var hosp = Service.GetFRHospital().Single();
            Assert.Equal(new object[] { h, "North" }, new object[] { hosp.ID, hosp.Hospital });
            var dept = Service.GetFRDepartment(h).Single();
            Assert.Equal(new[] { "C1", "Cardio" }, new[] { dept.ID, dept.Department });
        }

        [Fact]
        public void DashboardsKeepToTheirDaysAndSkipCancelledFailedAndRejected()
        {
            int h = Hosp("North"), s = Hosp("South", "C9", "Neuro");
            Flow(1, h, ClsConstClass.Finished, Now);
            Flow(2, h, ClsConstClass.Status_Cancelled, Now);
            Flow(3, h, ClsConstClass.ReadyFor_QA, Now, status: ClsConstClass.Status_UploadFailed);
            Flow(4, h, ClsConstClass.ReadyFor_QA, Now, status: ClsConstClass.Status_DownloadFailed);
            Flow(5, s, ClsConstClass.ReadyFor_MLS, Now.AddDays(-2));
            Flow(6, s, ClsConstClass.ReadyFor_MLS, Now.AddDays(-3));
            Fr(1, ClsConstClass.FR_Finished, Now);
            Fr(5, ClsConstClass.FR_Processing, Now.AddDays(-2));
            Fr(7, ClsConstClass.FR_Rejected, Now);
            Fr(6, ClsConstClass.FR_Pending, Now.AddDays(-3));

            // FRSummary(0) counts only today's Finished workflow, leaving out the cancelled one
            // and the two with failed upload or download status; FRSummary(1) adds the file from
            // two days back, counted as pending, but not the one from three days back.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { Service.FRSummary(0) }.SelectMany(x => new[] { x.TotalFiles, x.Finished, x.Pending }));
            Assert.Equal(new[] { 2, 1, 1 }, new[] { Service.FRSummary(1) }.SelectMany(x => new[] { x.TotalFiles, x.Finished, x.Pending }));
            // The startup report does not skip them: North shows all four of today's workflows,
            // three of them not Finished, and a report for two days back sees only South's file of
            // that day.
            Assert.Equal("North:4:3", string.Join(",", Service.FRStartUP_Report(DateTime.Today).Select(x => x.Hospital + ":" + x.Files + ":" + x.Pending)));
            Assert.Equal("South:1:1", string.Join(",", Service.FRStartUP_Report(DateTime.Today.AddDays(-2)).Select(x => x.Hospital + ":" + x.Files + ":" + x.Pending)));
            // Today's FR rows give one Finished and no Pending; the pending row from three days
            // back is not counted.
            var st = Service.FRStatusSummary(DateTime.Today);
            Assert.Equal(new[] { 1, 1, 0 }, new[] { st.Finished, st.Processing, st.Pending });
            Assert.Equal("Neuro", Service.GetFRDepartment(s).Single().Department);
            // An unknown hospital ID gives an empty department list.
            Assert.Empty(Service.GetFRDepartment(99));
        }

        // 3. Allotment
        [Fact]
        public void PendingFilesAreAllottedToAReviewerAndTakenBack()
        {
            int h = Hosp("North");
            int rev = Manager("rev", "pw", ClsConstClass.FR);
            Flow(1, h, ClsConstClass.ReadyFor_FR, Now);
            Fr(1, ClsConstClass.FR_Pending, Now);

            // GetFRMAllotment takes a date range and a hospital, with 0 for every hospital, and
            // lists pending FR rows with the workflow's hospital, file name and duration.
            var pending = Service.GetFRMAllotment(DateTime.Today, DateTime.Today, 0).Single();
            Assert.Equal(new object[] { 1L, "North", "file1.wav", 90 }, new object[] { pending.TaskID, pending.Hospital, pending.FileName, pending.Duration });
            // Allotting moves the file onto the FR user's task list and off the pending list;
            // RejectTaskFR takes it from the user and lists it as pending again.
            Assert.True(Service.AllotTaskFR(Ids(1), rev));
            Assert.Equal(1L, Service.GetFRTasks(rev).Single().TaskID);
            Assert.Empty(Service.GetFRMAllotment(DateTime.Today, DateTime.Today, 0));

            Assert.True(Service.RejectTaskFR(Ids(1)));
            Assert.Empty(Service.GetFRTasks(rev));
            Assert.Equal(1L, Service.GetFRMAllotment(DateTime.Today, DateTime.Today, 0).Single().TaskID);
        }

        [Fact]
        public void AllotmentListsOnlyPendingFilesOfTheRangeAndHospitalAndReallotsTheFreshCopy()
        {
            int h = Hosp("North"), s = Hosp("South", "C9");
            int rev1 = Manager("rev1", "pw", ClsConstClass.FR), rev2 = Manager("rev2", "pw", ClsConstClass.FR);
            Flow(1, h, ClsConstClass.ReadyFor_FR, Now);
            Flow(2, s, ClsConstClass.ReadyFor_FR, Now.AddDays(-1), client: "C9");
            Flow(3, h, ClsConstClass.ReadyFor_FR, Now.AddDays(-5));
            Flow(4, h, ClsConstClass.ReadyFor_FR, Now, client: "NOPATH");
            Flow(5, h, ClsConstClass.ReadyFor_FR, Now);
            foreach (var t in new[] { 1, 2, 3, 4 }) Fr(t, ClsConstClass.FR_Pending, Now.AddDays(t == 2 ? -1 : t == 3 ? -5 : 0));
            Fr(5, ClsConstClass.FR_Finished, Now);

            // Listing yesterday through today: task 3 is five days old, task 4's ClientNumber has
            // no path and task 5's FR row is Finished, so only 1 and 2 remain, and hospital s
            // narrows this to 2.
            Func<int, string> list = hosp => string.Join(",", Service.GetFRMAllotment(DateTime.Today.AddDays(-1), DateTime.Today, hosp)
                .OrderBy(x => x.TaskID).Select(x => x.TaskID));
            Assert.Equal("1,2", list(0));
            Assert.Equal("2", list(s));

            // Allot, reject and allot again leave two FR rows for task 1 in FRID order, the first
            // FR_Rejected and the newer FR_Processing for rev2, and the workflow's FR column holds
            // the latest user.
            Assert.True(Service.AllotTaskFR(Ids(1), rev1));
            Assert.True(Service.RejectTaskFR(Ids(1)));
            Assert.True(Service.AllotTaskFR(Ids(1), rev2));
            Assert.Empty(Service.GetFRTasks(rev1));
            Assert.Equal(1L, Service.GetFRTasks(rev2).Single().TaskID);
            using (var db = Db())
            {
                var flow = db.InhouseWorkFlows.Single(x => x.TaskID == 1);
                Assert.Equal(rev2, flow.FR);
                Assert.Equal(new int?[] { ClsConstClass.FR_Rejected, ClsConstClass.FR_Processing },
                    db.FRFileLists.Where(x => x.TaskID == 1).OrderBy(x => x.FRID).Select(x => x.Status).ToArray());
            }
        }

        // 4. File reports and actions
        [Fact]
        public void ReportsListTheFilesAndActionsRejectAndReupload()
        {
            int h = Hosp("North");
            int rev = Manager("rev", "pw", ClsConstClass.FR);
            Flow(1, h, ClsConstClass.ReadyFor_FR, Now, 3665);
            Fr(1, ClsConstClass.FR_Processing, Now, rev);
            // With this Task row at Status_Complete, GetActiveTasks is empty after the rejection
            // and lists task 1 once ReUploadTasks has run.
            Add(new Task { TaskID = 1, fileName = "file1.wav", status = ClsConstClass.Status_Complete });
            DateTime d = DateTime.Today;

            // Work status is reported as text, ReadyFor_FR as FR and after RejectTasks as FR
            // Rejected; Dictator comes from DictatorInitials and LC from QCLC, 100 + 1.
            var row = Service.GetFRMFileStatusReport(d, d, 0, 0).Single();
            Assert.Equal(new object[] { 1, 1L, "North", 3665, "DR", 101L, "01/02/1980", "FR" },
                new object[] { row.SLNO, row.TaskID, row.Hospital, row.Duration, row.Dictator, row.LC, row.DOB, row.WorkStatus });
            // Matches on MRN M1 and keyword file, which task 1's file name contains; Dictator 0
            // and empty birth dates leave those filters off, and 3665 lies between 0 and 4000.
            var search = new FRManagerSearch { DateFrom = d, DateTo = d, MRN = "M1", SearchKeyWord = "file", Dictator = "0", DateBOne = "", DateBTwo = "", IntDurOne = 0, IntDurTwo = 4000 };
            Assert.Equal(1L, Service.GetFRMSearch(search).Single().TaskID);
            Assert.Equal("Cardio", Service.GetFRDepartmentRpt(d, d, 0, "All").Single().Department);
            // The FR status report gives the assigned user's name and the FR row's status in
            // capitals.
            var fr = Service.GetFRMFRStatusReport(d, d, 0).Single();
            Assert.Equal(new[] { "rev", "PROCESSING" }, new[] { fr.User, fr.Status });
            // The invoice formats 3665 s as 3600 s, 60 s and 5 s, giving 1h:01m:05s, and keeps the
            // raw seconds in Duration_int.
            var inv = Service.GetFRMInvoice(d, d, 0).Single();
            Assert.Equal(new object[] { "1h:01m:05s", 3665, 101m }, new object[] { inv.Duration, inv.Duration_int, inv.LC });

            // RejectTasks marks the FR row REJECTED as well as the workflow.
            Assert.True(Service.RejectTasks(Ids(1).ToList()));
            Assert.Equal("FR Rejected", Service.GetFRMFileStatusReport(d, d, 0, 0).Single().WorkStatus);
            Assert.Equal("REJECTED", Service.GetFRMFRStatusReport(d, d, 0).Single().Status);
            Assert.Empty(Service.GetActiveTasks());
            Assert.True(Service.ReUploadTasks(Ids(1).ToList()));
            Assert.Equal(1L, Service.GetActiveTasks().Single().TaskId);
        }

        [Fact]
        public void StatusDepartmentAndInvoiceReportsFilterByHospitalStatusDepartmentAndUser()
        {
            int h = Hosp("North"), s = Hosp("South", "C9", "Neuro");
            int rev1 = Manager("rev1", "pw", ClsConstClass.FR), rev2 = Manager("rev2", "pw", ClsConstClass.FR);
            Flow(1, h, ClsConstClass.Finished, Now);
            Flow(2, s, ClsConstClass.ReadyFor_QC, Now, client: "C9");
            Flow(3, h, ClsConstClass.ReadyFor_QC, Now, client: "NOPATH");
            Flow(4, h, ClsConstClass.Finished, Now.AddDays(-3));
            Fr(1, ClsConstClass.FR_Finished, Now, rev1);
            Fr(2, ClsConstClass.FR_Pending, Now, rev2);
            DateTime d = DateTime.Today;

            Func<IEnumerable<long>, string> ids = x => string.Join(",", x.OrderBy(i => i));
            // Task 3 has no path and task 4 is three days old, so today's file status report shows
            // 1 and 2; a Finished status filter keeps 1, hospital s keeps 2 with status QC, and
            // widening the range three days back brings in 4 but still not 3.
            Assert.Equal("1,2", ids(Service.GetFRMFileStatusReport(d, d, 0, 0).Select(x => x.TaskID)));
            Assert.Equal("1", ids(Service.GetFRMFileStatusReport(d, d, 0, ClsConstClass.Finished).Select(x => x.TaskID)));
            Assert.Equal("South:QC", string.Join(",", Service.GetFRMFileStatusReport(d, d, s, 0).Select(x => x.Hospital + ":" + x.WorkStatus)));
            Assert.Equal("1,4", ids(Service.GetFRMFileStatusReport(d.AddDays(-3), d, h, 0).Select(x => x.TaskID)));

            // The department filter is a name, with All for every department; combined with a
            // hospital it only matches that hospital's departments, and a Finished workflow shows
            // as Completed.
            Assert.Equal("1,2", ids(Service.GetFRDepartmentRpt(d, d, 0, "All").Select(x => x.TaskID)));
            Assert.Equal("2", ids(Service.GetFRDepartmentRpt(d, d, 0, "Neuro").Select(x => x.TaskID)));
            Assert.Empty(Service.GetFRDepartmentRpt(d, d, h, "Neuro"));
            Assert.Equal("Completed", Service.GetFRDepartmentRpt(d, d, h, "Cardio").Single().WorkStatus);

            Assert.Equal("rev1:FINISHED,rev2:PENDING", string.Join(",", Service.GetFRMFRStatusReport(d, d, 0).OrderBy(x => x.TaskID).Select(x => x.User + ":" + x.Status)));
            // Here the third argument filters by FR user rather than by hospital.
            Assert.Equal(2L, Service.GetFRMFRStatusReport(d, d, rev2).Single().TaskID);

            // The invoice keeps task 3 despite its missing path, giving three of today's files
            // overall and files 1 and 3 for North; task 4 lies outside the day.
            Assert.Equal(3, Service.GetFRMInvoice(d, d, 0).Count);
            Assert.Equal("file1.wav,file3.wav", string.Join(",", Service.GetFRMInvoice(d, d, h).Select(x => x.FileName).OrderBy(x => x)));
        }

        [Fact]
        public void SearchMatchesKeywordDictatorBirthDateAndOpenDurationRange()
        {
            int h = Hosp("North");
            Flow(1, h, ClsConstClass.ReadyFor_FR, Now, 100, dictator: "AB", dob: "15/06/1990");
            Flow(2, h, ClsConstClass.ReadyFor_FR, Now, 200, dictator: "CD", dob: "15/06/1970");
            Flow(3, h, ClsConstClass.ReadyFor_FR, Now, 300, dictator: "AB", dob: "");
            // A fresh upload of today: its workflow row has no MRN, dictator or patient yet.
            byte[] wav = Wav(1);
            // Task 4 is created through the upload calls, ended with the MD5SHA1 hash of the sent
            // bytes, rather than with Flow.
            Service.BeginFileUpload(4, "C1", Now, "fresh.wav", wav.Length, "Cardio", h);
            Service.UploadFileChunk(4, wav, 0);
            Assert.True(Service.EndFileUpload(4, ClsConstClass.MD5SHA1(wav)));
            Func<Action<FRManagerSearch>, string> find = set =>
            {
                // Defaults that filter nothing: empty MRN, keyword and birth dates, Dictator 0,
                // and a 0 to 1000 s span.
                var q = new FRManagerSearch { DateFrom = DateTime.Today, DateTo = DateTime.Today, MRN = "", SearchKeyWord = "", Dictator = "0", DateBOne = "", DateBTwo = "", IntDurOne = 0, IntDurTwo = 1000 };
                set(q);
                return string.Join(",", Service.GetFRMSearch(q).Select(x => x.TaskID).OrderBy(x => x));
            };

            // All four tasks match, so the fresh upload's empty fields do not drop it while their
            // filters are off.
            Assert.Equal("1,2,3,4", find(q => { }));
            Assert.Equal("2", find(q => q.SearchKeyWord = "file2"));
            Assert.Equal("3", find(q => q.MRN = "M3"));
            Assert.Equal("1,3", find(q => q.Dictator = "AB"));
            // Only task 1's 15/06/1990 falls between the dd/MM/yyyy bounds; 1970 is too early and
            // an empty DOB does not match.
            Assert.Equal("1", find(q => { q.DateBOne = "01/01/1980"; q.DateBTwo = "31/12/2000"; }));
            // The duration bounds are exclusive: the 100 s and 300 s files fall out and only the
            // 200 s file remains.
            Assert.Equal("2", find(q => { q.IntDurOne = 100; q.IntDurTwo = 300; }));
            // A range on tomorrow finds nothing, so DateFrom and DateTo limit the search.
            Assert.Equal("", find(q => { q.DateFrom = DateTime.Today.AddDays(1); q.DateTo = DateTime.Today.AddDays(1); }));
        }

        [Fact]
        public void RejectingTwiceOrReuploadingUnknownTasksChangesNothingElse()
        {
            int h = Hosp("North");
            Flow(1, h, ClsConstClass.ReadyFor_FR, Now);
            Fr(1, ClsConstClass.FR_Pending, Now);
            // Unlike RejectTaskFR, RejectTasks leaves no new pending copy: a repeated rejection,
            // the unknown task 42 and re-uploading 42 all still return true, and one FR row stays,
            // marked FR_Rejected, with nothing listed for allotment or as active.
            Assert.True(Service.RejectTasks(Ids(1).ToList()));
            Assert.True(Service.RejectTasks(Ids(1, 42).ToList()));
            Assert.True(Service.ReUploadTasks(Ids(42).ToList()));
            Assert.Empty(Service.GetActiveTasks());
            Assert.Empty(Service.GetFRMAllotment(DateTime.Today, DateTime.Today, 0));
            using (var db = Db())
                Assert.Equal(ClsConstClass.FR_Rejected, db.FRFileLists.Single().Status);
        }

        // 5. Review downloads
        [Fact]
        public void ManagerDownloadsAudioAndDocumentOfTheDay()
        {
            var flow = Flow(1, Hosp("North"), ClsConstClass.Finished, Now);
            // GetFRUpdate reports this Update_FR value as its Status.
            Add(new UpdateFR { Update_FR = 1 });
            byte[] audio = WriteFile(flow, "Audio", 250000), doc = WriteFile(flow, "Doc", 250000);

            // GetFRMFiles lists the workflows of the given day.
            var file = Service.GetFRMFiles(DateTime.Today).Single();
            Assert.Equal(new object[] { 1L, "file1.wav" }, new object[] { file.TaskID, file.FileName });
            // Each transfer runs Begin, then chunk requests by position until EndOfFile, then End,
            // which returns a hash equal to Md5 of the written bytes.
            var ai = Service.Begin_FRM_AudioDownload(1);
            Assert.Equal(new object[] { "file1.wav", 250000L }, new object[] { ai.FileName, (long)ai.FileSize });
            Assert.Equal(audio, Pull(p => { var c = Service.Download_FRM_AudioChunk(1, (int)p); return Tuple.Create(c.Data, c.EndOfFile); }));
            Assert.Equal(Md5(audio), Service.End_FRM_AudioDownload(1));

            // The document keeps the audio's base name with .doc.
            var di = Service.Begin_FRM_DocDownload(1);
            Assert.Equal(new object[] { "file1.doc", 250000L }, new object[] { di.FileName, di.FileSize });
            Assert.Equal(doc, Pull(p => { var c = Service.Download_FRM_DocFileChunk(1, (int)p); return Tuple.Create(c.Data, c.EndOfFile); }));
            Assert.Equal(Md5(doc), Service.End_FRM_DocFileDownload(1));
            Assert.Equal(1, Service.GetFRUpdate().Status);
        }

        [Fact]
        public void DownloadsOfAnExactMultipleOfTheChunkSizeSendTheLastChunk()
        {
            var flow = Flow(1, Hosp("North"), ClsConstClass.Finished, Now);
            // 204800 bytes is exactly two chunks of 102400, so the last chunk is full and must
            // still be sent and end the transfer.
            byte[] audio = WriteFile(flow, "Audio", 204800), doc = WriteFile(flow, "Doc", 204800);
            Assert.Equal(audio, Pull(p => { var c = Service.Download_FRM_AudioChunk(1, (int)p); return Tuple.Create(c.Data, c.EndOfFile); }));
            Assert.Equal(doc, Pull(p => { var c = Service.Download_FRM_DocFileChunk(1, (int)p); return Tuple.Create(c.Data, c.EndOfFile); }));
        }

        [Fact]
        public void DownloadsOfUnknownTasksOrMissingFilesEndAtOnce()
        {
            // The only workflow is from yesterday and no files or Task rows are written, so task 1
            // exists with nothing on disk and task 7 is unknown.
            Flow(1, Hosp("North"), ClsConstClass.Finished, Now.AddDays(-1));
            Add(new UpdateFR { Update_FR = 0 });
            Assert.Empty(Service.GetFRMFiles(DateTime.Today));
            // Failures come back as values: Begin gives the file name ERROR, with size 0 for the
            // document, chunks end at once with no data, and End returns an empty string.
            Assert.Equal("ERROR", Service.Begin_FRM_AudioDownload(7).FileName);
            foreach (int id in new[] { 1, 7 })
            {
                var a = Service.Download_FRM_AudioChunk(id, 0);
                var d = Service.Download_FRM_DocFileChunk(id, 0);
                Assert.True(a.EndOfFile && a.Data.Length == 0 && d.EndOfFile && d.Data.Length == 0);
                Assert.Equal("", Service.End_FRM_AudioDownload(id));
                Assert.Equal("", Service.End_FRM_DocFileDownload(id));
                Assert.Equal(new object[] { "ERROR", 0L }, new object[] { Service.Begin_FRM_DocDownload(id).FileName, Service.Begin_FRM_DocDownload(id).FileSize });
            }
            Assert.Equal(0, Service.GetFRUpdate().Status);
        }
    }
}
