/*
 * Drives the vendor side of Service against the database and file root that TestBase supplies. It
 * covers vendor login and summaries, vendor user upkeep, allotting and recalling outsourced files,
 * status and LC reports, and the chunked audio and document transfers. Helpers seed Task,
 * InhouseWorkFlow and OutSourced rows for one vendor, write source files under Root, and run the
 * Begin, chunk and End call sequences. Each test can then assert on the returned values and on the
 * rows and files left behind. The constructor resets the static buffer lists in ClsConstClassVD,
 * because the upload and document download calls keep per-task state there between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SelmeLor.Tests
{
    public class VendorTests : TestBase
    {
        /// <summary>
        /// Vendor ID used by every helper; the login test expects VendorLogin to return it for the
        /// first Vendor row added, so the tests rely on that row getting ID 1.
        /// </summary>
        private const int V = 1;
        /// <summary>
        /// Today's date as ddMMyyyy, matching the folder strings NewFile builds for files with
        /// daysAgo 0, so Put and the path asserts point at the same directory the service uses for
        /// those files.
        /// </summary>
        private static readonly string Folder = DateTime.Today.ToString("ddMMyyyy");
        /// <summary>
        /// Static, so it is not reset when xUnit builds a new instance per test; NewFile
        /// pre-increments it, giving 101 for the first task and a rising TaskID across the whole
        /// run.
        /// </summary>
        private static long lastTask = 100;

        /// <summary>
        /// Fresh lists per test keep leftover upload or download state from another test from
        /// breaking the asserts that these buffers end up empty.
        /// </summary>
        public VendorTests()
        {
            ClsConstClassVD.LstVDBuffer = new BufferList<ClsVDBuffer>();
            ClsConstClassVD.LstDocBuffer = new BufferList<ClsVDDocDownloadBuffer>();
        }

        /// <summary>
        /// Status 0 is the active user; the allotment-user test expects a user with status 1 to be
        /// left out. Returns the generated ID that Allot and the report calls take.
        /// </summary>
        private static int NewUser(string name, int role, int vendor = V, int status = 0)
        {
            return Add(new User { Name = name, Password = "pw", Role = role, Target = 50, VendorID = vendor, Outsourced = 1, Status = status }).ID;
        }

        // A task outsourced to a vendor at one stage: Task, InhouseWorkFlow and OutSourced rows.
        private static OutSourced NewFile(string name, int stage = ClsConstClass.ReadyFor_MLS, int vendor = V, int daysAgo = 0, int duration = 120)
        {
            // The row date is moved back by daysAgo, and the folder string comes from that date,
            // so older files get their own folder string and fall outside the summary's today-only
            // mode.
            DateTime d = DateTime.Now.AddDays(-daysAgo);
            string folder = d.ToString("ddMMyyyy");
            // TaskID comes from the shared counter rather than the database, so every helper row
            // can refer to it right away.
            Task t = Add(new Task { TaskID = ++lastTask, date = d, fileName = name, fileSize = 0, status = 0 });
            // The workflow row carries the same stage and vendor plus patient data; uploads later
            // overwrite its stage, LC and demographic fields.
            Add(new InhouseWorkFlow { TaskID = t.TaskID, Date = d, FileName = name, Folder = folder, DictatorInitials = "", PatientName = "Pat", MRN = "M1", WorkStatus = stage, OutSourced = 1, Vendor = vendor });
            // The file starts unallotted with Allotted, Active, MLS, QA and QC at 0. Duration is
            // in seconds: the summary test turns 120 plus 60 into 3 minutes.
            return Add(new OutSourced { VendorID = vendor, TaskID = t.TaskID, Date = d, Folder = folder, FileName = name, Duration = duration, Priority = 0, Allotted = 0, Status = 0, WorkStatus = stage, Active = 0, MLS = 0, QA = 0, QC = 0 });
        }

        /// <summary>
        /// The OSID is narrowed to int because VendorAllotOSID carries an int. Users of another
        /// vendor are ignored by the service rather than refused.
        /// </summary>
        private void Allot(int user, params OutSourced[] files)
        {
            Service.AllotVendorFiles(V, user, files.Select(f => new VendorAllotOSID { OSID = (int)f.OSID }).ToList());
        }

        /// <summary>
        /// Recalls the files for vendor V without naming a user; each OutTrans row that is still in
        /// progress is marked CalledBack.
        /// </summary>
        private void TakeBack(params OutSourced[] files)
        {
            Service.EditAllotFiles(V, files.Select(f => new VendorAllotOSID { OSID = (int)f.OSID }).ToList());
        }

        /// <summary>
        /// Always writes under today's Folder, whatever date the file row has, so it is only used
        /// with files seeded at daysAgo 0.
        /// </summary>
        private static string Put(string kind, string name, byte[] data)
        {
            string dir = Path.Combine(Root, "Files", Folder, kind);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name), data);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// A new context per read means asserts see what was committed, not cached entities. The
        /// lambda must materialize its result (Single, ToList, Count) before the context is
        /// disposed.
        /// </summary>
        private static T Row<T>(Func<WELDETECEntities, T> get)
        {
            using (var db = Db()) return get(db);
        }

        /// <summary>
        /// Adapts each AudioChunk to the (data, end-of-file) pair Pull works with, narrowing the
        /// position to int for the audio call.
        /// </summary>
        private byte[] DownloadAudio(int taskId)
        {
            return Pull(p => { AudioChunk c = Service.Download_VD_Audio_Chunk(taskId, (int)p); return Tuple.Create(c.Data, c.EndOfFile); });
        }

        /// <summary>
        /// Begin_VD_Doc_Download must run first; without it the chunk call returns empty data.
        /// </summary>
        private byte[] DownloadDoc(long taskId)
        {
            return Pull(p => Service.Download_VD_Doc_FileChunk(taskId, p));
        }

        // Uploads data in chunks, each sent with its end offset as FilePosition.
        private bool Upload(int user, OutSourced f, byte[] data, Acc acc = null, decimal lc = 12.5m)
        {
            // The upload calls take an int task ID.
            int task = (int)f.TaskID;
            // Begin refuses users the file is not allotted to, files whose stage does not match
            // the user, and unknown tasks; a new Begin also restarts an unfinished upload.
            if (!Service.Begin_VD_Doc_Upload(user, task)) return false;
            // Chunks are 102400 bytes. For 250000 bytes the positions sent are 102400, 204800 and
            // 250000, and the last chunk holds 45200 bytes.
            for (int pos = 0; pos < data.Length; pos += 102400)
            {
                byte[] part = data.Skip(pos).Take(102400).ToArray();
                // The position is the chunk's end offset. The service refuses a position that does
                // not equal the bytes received so far plus this chunk.
                if (!Service.Upload_VD_Doc_Chunk(task, part, pos + part.Length)) return false;
            }
            // LC becomes the stage LC (MLSLC, QALC) and the patient fields are copied into the
            // workflow row on success.
            var demo = new HTDemo { PatientName = "Jane", DOB = "01/01/1970", MRN = "MRN9", DictatorInitials = "AB", LC = lc };
            // The hash of the whole payload must match what the service assembled, or End returns
            // false and nothing is saved.
            return Service.End_VD_Doc_Upload(task, ClsConstClass.MD5SHA1(data), demo, acc ?? new Acc());
        }

        // 1. Vendor login, password and summary
        [Fact]
        public void VendorLogsInChangesPasswordAndSeesSummary()
        {
            // Status 0 makes the vendor able to log in; the next test shows status 1 is refused.
            Add(new Vendor { Name = "Acme", UserName = "acme", Password = "old", Status = 0 });
            Assert.Equal(V, Service.VendorLogin("acme", "old"));
            // Argument order is vendor, new password, old password; the old one must match.
            Assert.True(Service.UpdateVendorPassword(V, "new", "old"));
            Assert.Equal(V, Service.VendorLogin("acme", "new"));

            NewFile("a.wav", ClsConstClass.ReadyFor_MLS, duration: 120);
            NewFile("b.wav", ClsConstClass.ReadyFor_QC2, duration: 60);
            NewFile("c.wav", daysAgo: 2, duration: 180);
            // Mode 0 counts today's files only: a and b, 120+60 seconds = 3 minutes. Mode 1 also
            // takes c from two days ago: 360 seconds = 6 minutes. The file at ReadyFor_QC2 counts
            // as finished in both modes.
            ClientSummary today = Service.ClientSummary(0, V);
            ClientSummary pending = Service.ClientSummary(1, V);
            Assert.Equal(new[] { 2, 3, 1, 1 }, new[] { today.TotalFiles, today.TotalMinutes, today.Pending, today.Finished });
            Assert.Equal(new[] { 3, 6, 2, 1 }, new[] { pending.TotalFiles, pending.TotalMinutes, pending.Pending, pending.Finished });
        }

        [Fact]
        public void LoginAndPasswordChangeRefuseWrongOrUnknownVendors()
        {
            Add(new Vendor { Name = "Acme", UserName = "acme", Password = "pw", Status = 0 });
            Add(new Vendor { Name = "Gone", UserName = "gone", Password = "pw", Status = 1 });
            Assert.Equal(0, Service.VendorLogin("acme", "bad"));
            Assert.Equal(0, Service.VendorLogin("nobody", "pw"));
            Assert.Equal(0, Service.VendorLogin("gone", "pw"));
            Assert.False(Service.UpdateVendorPassword(V, "x", "bad"));
            Assert.False(Service.UpdateVendorPassword(99, "x", "pw"));
            Assert.Equal(V, Service.VendorLogin("acme", "pw"));
        }

        [Fact]
        public void SummaryLeavesOutCancelledOtherVendorsAndOlderFiles()
        {
            // Cancelled files and other vendors' files are left out of both modes; a file three
            // days old falls outside mode 1, while two days old is inside it.
            NewFile("a.wav");
            NewFile("b.wav", ClsConstClass.Status_Cancelled);
            NewFile("c.wav", vendor: 2);
            NewFile("d.wav", daysAgo: 3);
            Assert.Equal(1, Service.ClientSummary(0, V).TotalFiles);
            Assert.Equal(1, Service.ClientSummary(1, V).TotalFiles);
        }

        // 2. Vendor users
        [Fact]
        public void VendorAddsEditsAndDeletesItsUsers()
        {
            // Returns true while the name is still free and false once a user has it.
            Assert.True(Service.Is_VD_User_Present("ann"));
            // The last argument picks add (0) or edit (1); the call returns the vendor's user list
            // after the change.
            var added = Service.AddVendor(new VendorUsers { Name = "ann", Password = "p", Role = "MLS", Target = 10, Status = "ACTIVE" }, V, 0);
            Assert.False(Service.Is_VD_User_Present("ann"));
            int id = added.Single().ID;
            Service.AddVendor(new VendorUsers { ID = id, Name = "ann2", Password = "q", Role = "QA", Target = 20, Status = "ACTIVE" }, V, 1);
            VendorUsers u = Service.GetAllVendorUsers(V).Single();
            // Slno is a 1-based row number; role and status come back as text.
            Assert.Equal(new object[] { 1, "ann2", "q", "QA", 20, "ACTIVE" }, new object[] { u.Slno, u.Name, u.Password, u.Role, u.Target, u.Status });
            // Deleting only marks the user DELETED, so the row stays in the returned list.
            Assert.Equal("DELETED", Service.DeleteVendorUser(id, V).Single().Status);
        }

        [Fact]
        public void UserChangesTouchOnlyTheVendorsOwnUsers()
        {
            int other = NewUser("bob", ClsConstClass.MLS, vendor: 2);
            // Editing or deleting a user that belongs to another vendor returns an empty list and
            // leaves the row as it was.
            var list = Service.AddVendor(new VendorUsers { ID = other, Name = "x", Password = "x", Role = "QC", Target = 1, Status = "DELETED" }, V, 1);
            Assert.Empty(list);
            Assert.Empty(Service.DeleteVendorUser(other, V));
            User bob = Row(db => db.Users.Single(x => x.ID == other));
            Assert.Equal(new object[] { "bob", 0 }, new object[] { bob.Name, bob.Status });
            // A new user can be created straight away with role QC and status DELETED.
            var qc = Service.AddVendor(new VendorUsers { Name = "cy", Password = "p", Role = "QC", Target = 5, Status = "DELETED" }, V, 0).Single();
            Assert.Equal(new[] { "QC", "DELETED" }, new[] { qc.Role, qc.Status });
        }

        // 3. Allotment
        [Fact]
        public void VendorAllotsFilesToAUserAndTakesThemBack()
        {
            int ann = NewUser("ann", ClsConstClass.MLS);
            OutSourced f = NewFile("a.wav");
            Assert.Equal("ann", Service.GetAllotmentUsers(V, ClsConstClass.MLS).Single().User);
            // Only unallotted files at the asked stage and date range are offered; once allotted,
            // the file drops out.
            Assert.Equal(f.OSID, Service.GetVendorAllotmentFiles(V, ClsConstClass.ReadyFor_MLS, DateTime.Today, DateTime.Today).Single().OSID);

            Allot(ann, f);
            Assert.Equal(f.TaskID, Service.GetVDTasks(ann).Single().TaskID);
            // The detailed report row exists right after allotment with LC 0, before any upload.
            Assert.Equal(0m, Service.GetVendorDetailedReport(V, ann, DateTime.Today, DateTime.Today).Single().LC);
            Assert.Empty(Service.GetVendorAllotmentFiles(V, ClsConstClass.ReadyFor_MLS, DateTime.Today, DateTime.Today));
            // Allotted, unfinished work shows as Pending in the edit list.
            Assert.Equal("Pending", Service.GetVendorEditFiles(V, ann, DateTime.Today, DateTime.Today).Single().Status);

            TakeBack(f);
            Assert.Empty(Service.GetVDTasks(ann));
            Assert.Empty(Service.GetVendorEditFiles(V, ann, DateTime.Today, DateTime.Today));
            OutSourced os = Row(db => db.OutSourceds.Single());
            // Recalling clears Allotted and the stage user column.
            Assert.Equal(new int?[] { 0, 0 }, new[] { os.Allotted, os.MLS });
        }

        [Fact]
        public void UserAndAllotmentChangesThatCannotBeSavedReachTheCallerAsFaults()
        {
            int ann = NewUser("ann", ClsConstClass.MLS);
            OutSourced f = NewFile("a.wav");
            // The SQLite trigger aborts every Users update, so the save fails; the service must
            // let the error reach the caller rather than report success.
            Sql("CREATE TRIGGER NoUser BEFORE UPDATE ON Users BEGIN SELECT RAISE(ABORT, 'locked'); END");
            Assert.ThrowsAny<Exception>(() => Service.AddVendor(new VendorUsers { ID = ann, Name = "x", Password = "p", Role = "MLS", Target = 1, Status = "ACTIVE" }, V, 1));
            Assert.ThrowsAny<Exception>(() => Service.DeleteVendorUser(ann, V));

            Sql("CREATE TRIGGER NoTrans BEFORE INSERT ON OutTrans BEGIN SELECT RAISE(ABORT, 'locked'); END");
            // Allotment writes an OutTrans row, so blocking that insert makes Allot throw.
            Assert.ThrowsAny<Exception>(() => Allot(ann, f));
            Sql("DROP TRIGGER NoTrans");
            Allot(ann, f);
            Sql("CREATE TRIGGER NoTakeBack BEFORE UPDATE ON OutTrans BEGIN SELECT RAISE(ABORT, 'locked'); END");
            Assert.ThrowsAny<Exception>(() => TakeBack(f));
            // The failed edits left the user's name unchanged.
            Assert.Equal("ann", Row(db => db.Users.Single()).Name);
        }

        [Fact]
        public void AllotmentUsersAreListedByTheStageAsked()
        {
            NewUser("mls", ClsConstClass.MLS);
            NewUser("qa", ClsConstClass.QA);
            NewUser("qc", ClsConstClass.QC);
            NewUser("gone", ClsConstClass.QA, status: 1);
            NewUser("other", ClsConstClass.QA, vendor: 2);
            // The MLS stage lists both MLS and QA users; the QA and QC stages list only their own
            // role. Inactive and other-vendor users never appear.
            Assert.Equal(new[] { "mls", "qa" }, Service.GetAllotmentUsers(V, ClsConstClass.MLS).Select(x => x.User).OrderBy(x => x));
            Assert.Equal(new[] { "qa" }, Service.GetAllotmentUsers(V, ClsConstClass.QA).Select(x => x.User));
            Assert.Equal(new[] { "qc" }, Service.GetAllotmentUsers(V, ClsConstClass.QC).Select(x => x.User));
        }

        [Fact]
        public void AllotmentSetsTheStageColumnsByRoleAndTakeBackClearsThem()
        {
            int qa = NewUser("qa", ClsConstClass.QA);
            int qc = NewUser("qc", ClsConstClass.QC);
            int stranger = NewUser("x", ClsConstClass.MLS, vendor: 2);
            // f1 at the MLS stage goes to a QA user, f2 at the QC stage to a QC user, and f3 to a
            // user of vendor 2.
            OutSourced f1 = NewFile("a.wav"), f2 = NewFile("b.wav", ClsConstClass.ReadyFor_QC), f3 = NewFile("c.wav");
            Allot(stranger, f3);
            Allot(qa, f1);
            Allot(qc, f2);
            var rows = Row(db => db.OutSourceds.OrderBy(x => x.OSID).ToList());
            // A QA user given an MLS-stage file is stamped into both the MLS and QA columns.
            Assert.Equal(new int?[] { qa, qa, 0, 1 }, new[] { rows[0].MLS, rows[0].QA, rows[0].QC, rows[0].Allotted });
            Assert.Equal(new int?[] { 0, 0, qc }, new[] { rows[1].MLS, rows[1].QA, rows[1].QC });
            // The other vendor's user got nothing: f3 stays unallotted, and only two OutTrans rows
            // exist.
            Assert.Equal(0, rows[2].Allotted);
            Assert.Equal(2, Row(db => db.OutTrans.Count()));

            TakeBack(f1, f2);
            rows = Row(db => db.OutSourceds.OrderBy(x => x.OSID).ToList());
            Assert.Equal(new int?[] { 0, 0, 0, 0 }, new[] { rows[0].MLS, rows[0].QA, rows[1].QC, rows[1].Allotted });
            // Recall keeps the OutTrans rows and marks each one CalledBack.
            Assert.All(Row(db => db.OutTrans.ToList()), t => Assert.Equal(ClsConstClassVD.OutTrans_CalledBack, t.Active));
        }

        [Fact]
        public void FinishedWorkIsNotTakenBack()
        {
            int ann = NewUser("ann", ClsConstClass.MLS);
            OutSourced f = NewFile("a.wav");
            Allot(ann, f);
            // Finishing the upload sets the OutTrans row to Finished and Over, so the later recall
            // leaves it and the MLS column alone.
            Assert.True(Upload(ann, f, Bytes(1000)));
            TakeBack(f);
            OutTran t = Row(db => db.OutTrans.Single());
            Assert.Equal(new int?[] { ClsConstClassVD.OutTrans_Finished, ClsConstClassVD.OutTrans_Over }, new[] { t.Status, t.Active });
            Assert.Equal(ann, Row(db => db.OutSourceds.Single()).MLS);
        }

        // 4. Status, search and reports
        [Fact]
        public void VendorSeesFileStatusSearchAndReports()
        {
            int ann = NewUser("ann", ClsConstClass.MLS);
            OutSourced f = NewFile("cardio1.wav");
            NewFile("neuro.wav");
            Allot(ann, f);
            Assert.True(Upload(ann, f, Bytes(500), lc: 1234.5m));

            // After the MLS upload the file sits at ReadyFor_QA with Allotted reset to 0, hence
            // NOT ALLOTTED.
            VendorFilesStatus s = Service.GetVendorFileStatus(V, ClsConstClass.ReadyFor_QA, DateTime.Today, DateTime.Today).Single();
            Assert.Equal(new[] { "cardio1.wav", "ann", "NOT ALLOTTED", "QA", "ACTIVE" }, new[] { s.FileName, s.MLS, s.Allotted, s.WorkStatus, s.Status });
            // The search matches a part of the file name.
            Assert.Equal("QA", Service.GetVendorFileSearch(V, DateTime.Today, DateTime.Today, "card").Single().Status);
            VendorReportSummary r = Service.GetVendorReport(V, 0, DateTime.Today, DateTime.Today).Single();
            // LCS is LC with two decimals: 1234.5 becomes "1234.50".
            Assert.Equal(new object[] { ann, "ann", "MLS", 1234.5m, "1234.50" }, new object[] { r.UserID, r.User, r.Role, r.LC, r.LCS });
            VendorDetailedReport d = Service.GetVendorDetailedReport(V, ann, DateTime.Today, DateTime.Today).Single();
            // Duration is the raw 120 seconds and Date is text in dd/MM/yyyy.
            Assert.Equal(new object[] { 1, "cardio1.wav", "ann", 120, 1234.5m, DateTime.Today.ToString("dd/MM/yyyy") }, new object[] { d.Slno, d.FileName, d.User, d.Duration, d.LC, d.Date });
        }

        [Fact]
        public void StatusFiltersByStageAndReportsSplitByRole()
        {
            int mls = NewUser("m", ClsConstClass.MLS), qa = NewUser("q", ClsConstClass.QA), qc = NewUser("c", ClsConstClass.QC);
            OutSourced f = NewFile("a.wav", ClsConstClass.ReadyFor_QC);
            NewFile("b.wav");
            NewFile("c.wav", vendor: 2);
            using (var db = Db())
            {
                OutSourced os = db.OutSourceds.Single(x => x.OSID == f.OSID);
                // The stage users and LCs are written straight to the row, so the reports are
                // checked without going through allot and upload.
                os.MLS = mls; os.MLSLC = 10; os.QA = qa; os.QALC = 20; os.QC = qc; os.QCLC = 30;
                db.SaveChanges();
            }
            // Stage 0 means every stage for this vendor: a and b, but not vendor 2's c.
            Assert.Equal(2, Service.GetVendorFileStatus(V, 0, DateTime.Today, DateTime.Today).Count);
            VendorFilesStatus s = Service.GetVendorFileStatus(V, ClsConstClass.ReadyFor_QC, DateTime.Today, DateTime.Today).Single();
            Assert.Equal(new[] { "m", "q", "c", "QC" }, new[] { s.MLS, s.QA, s.QC, s.WorkStatus });
            Assert.Empty(Service.GetVendorFileSearch(V, DateTime.Today, DateTime.Today, "zz"));

            // Report role 0 gives one row per stage user with that stage's LC, in MLS, QA, QC
            // order: 10, 20 and 30.
            Assert.Equal(new[] { "m:10.00", "q:20.00", "c:30.00" }, Service.GetVendorReport(V, 0, DateTime.Today, DateTime.Today).Select(x => x.User + ":" + x.LCS));
            Assert.Equal("q", Service.GetVendorReport(V, ClsConstClass.QA, DateTime.Today, DateTime.Today).Single().User);
            Assert.Equal("c", Service.GetVendorReport(V, ClsConstClass.QC, DateTime.Today, DateTime.Today).Single().User);
            Assert.Equal(20m, Service.GetVendorDetailedReport(V, qa, DateTime.Today, DateTime.Today).Single().LC);
            Assert.Equal(30m, Service.GetVendorDetailedReport(V, qc, DateTime.Today, DateTime.Today).Single().LC);
            // A date range that excludes today returns no rows.
            Assert.Empty(Service.GetVendorReport(V, 0, DateTime.Today.AddDays(-5), DateTime.Today.AddDays(-1)));
        }

        // 5. VD work list
        [Fact]
        public void WorkListShowsAllottedFilesAndCalledBackOnesAreReported()
        {
            int ann = NewUser("ann", ClsConstClass.MLS);
            OutSourced f1 = NewFile("a.wav"), f2 = NewFile("b.wav");
            Allot(ann, f1, f2);
            HTTask[] tasks = Service.GetVDTasks(ann);
            Assert.Equal(new[] { "a.wav", "b.wav" }, tasks.Select(x => x.FileName).OrderBy(x => x));
            Assert.Equal("Pat", tasks[0].PatientName);
            // The file is at the MLS stage and the user asks as MLS, so the check passes.
            Assert.Equal(ClsConstClass.Upload_Check_Success, Service.Is_ValidUploadCheck_VD(f1.TaskID.Value, ann, ClsConstClass.MLS));

            TakeBack(f1);
            // Of the HTIDs sent, only those whose allotment was recalled come back.
            CancelInfo[] cancelled = Service.GetCancelledOT(tasks.Select(x => new CancelInfo { HTID = x.HTID }).ToArray());
            Assert.Equal(tasks.Single(x => x.TaskID == f1.TaskID).HTID, cancelled.Single().HTID);
        }

        [Fact]
        public void UploadCheckFollowsTheStageOfTheFile()
        {
            // One file per stage; the checks below show the role must match the file's stage.
            long mls = NewFile("a.wav").TaskID.Value, qa = NewFile("b.wav", ClsConstClass.ReadyFor_QA).TaskID.Value;
            long qc = NewFile("c.wav", ClsConstClass.ReadyFor_QC).TaskID.Value, qc2 = NewFile("d.wav", ClsConstClass.ReadyFor_QC2).TaskID.Value;
            Assert.Equal(ClsConstClass.Upload_Check_Success, Service.Is_ValidUploadCheck_VD(qa, 1, ClsConstClass.QA));
            Assert.Equal(ClsConstClass.Upload_Check_Failed, Service.Is_ValidUploadCheck_VD(qc, 1, ClsConstClass.MLS));
            Assert.Equal(ClsConstClass.Upload_Check_Success, Service.Is_ValidUploadCheck_VD(qc, 1, ClsConstClass.QC));
            Assert.Equal(ClsConstClass.Upload_Check_Failed, Service.Is_ValidUploadCheck_VD(mls, 1, ClsConstClass.QC));
            Assert.Equal(ClsConstClass.Upload_Check_Success, Service.Is_ValidUploadCheck_VD(qc2, 1, ClsConstClass.QC2));
            Assert.Equal(ClsConstClass.Upload_Check_Failed, Service.Is_ValidUploadCheck_VD(qc, 1, ClsConstClass.QC2));
            // An FR role fails even on an MLS-stage file; an unknown task gives Error rather than
            // Failed.
            Assert.Equal(ClsConstClass.Upload_Check_Failed, Service.Is_ValidUploadCheck_VD(mls, 1, ClsConstClass.FR));
            Assert.Equal(ClsConstClass.Upload_Check_Error, Service.Is_ValidUploadCheck_VD(999, 1, ClsConstClass.MLS));
        }

        // 6. VD audio download
        [Fact]
        public void AllottedUserDownloadsTheAudio()
        {
            int ann = NewUser("ann", ClsConstClass.MLS);
            OutSourced f = NewFile("a.wav");
            byte[] audio = Bytes(250000);
            Put("Audio", "a.wav", audio);
            // Begin reports FileSize from the Task row, so it is set to the real length here.
            using (var db = Db()) { db.Tasks.Single().fileSize = audio.Length; db.SaveChanges(); }
            Allot(ann, f);
            int task = (int)f.TaskID;

            AudioInfo info = Service.Begin_VD_Audio_Download(task, ann);
            Assert.Equal(new object[] { "a.wav", 250000L }, new object[] { info.FileName, info.FileSize });
            Assert.Equal(audio, DownloadAudio(task));
            // End returns the MD5SHA1 string of the audio that was sent.
            Assert.Equal(ClsConstClass.MD5SHA1(audio), Service.End_VD_Audio_Download(task));
        }

        [Fact]
        public void AudioDownloadRefusesOtherUsersAndMarksMissingFiles()
        {
            int ann = NewUser("ann", ClsConstClass.MLS), bob = NewUser("bob", ClsConstClass.MLS);
            OutSourced f = NewFile("a.wav");
            int task = (int)f.TaskID;
            // Before allotment, Begin returns a FileName of ERROR.
            Assert.Equal("ERROR", Service.Begin_VD_Audio_Download(task, ann).FileName);
            Allot(ann, f);
            TakeBack(f);
            // Allot, recall and allot again leave one CalledBack and one Active OutTrans row,
            // which is why the lookup below filters on Active.
            Allot(ann, f);
            Assert.Equal("ERROR", Service.Begin_VD_Audio_Download(task, bob).FileName);
            // No audio file was written, so the chunk is empty and ends the stream, and the active
            // OutTrans row gets status Error.
            AudioChunk c = Service.Download_VD_Audio_Chunk(task, 0);
            Assert.True(c.EndOfFile);
            Assert.Empty(c.Data);
            Assert.Equal(ClsConstClassVD.OutTrans_Error, Row(db => db.OutTrans.Single(x => x.Active == ClsConstClassVD.OutTrans_Active)).Status);
            // With nothing sent, End returns an empty string.
            Assert.Equal("", Service.End_VD_Audio_Download(task));
        }

        [Fact]
        public void DownloadsOfAnExactMultipleOfTheChunkSizeSendEveryChunk()
        {
            int ann = NewUser("ann", ClsConstClass.MLS);
            OutSourced f = NewFile("a.wav");
            // 204800 is twice 102400, the chunk size Upload uses, so the last data chunk ends
            // exactly at the end of the file and must still be sent.
            byte[] data = Bytes(204800);
            Put("Audio", "a.wav", data);
            Put("Doc", "a.doc", data);
            Allot(ann, f);
            Assert.Equal(data, DownloadAudio((int)f.TaskID));
            Service.Begin_VD_Doc_Download(f.TaskID.Value);
            Assert.Equal(data, DownloadDoc(f.TaskID.Value));
        }

        // 7. VD document download
        [Fact]
        public void UserDownloadsTheDocumentAndAKeptCopyIsWritten()
        {
            OutSourced f = NewFile("a.wav");
            long task = f.TaskID.Value;
            byte[] doc = Bytes(250000);
            Put("Doc", "a.doc", doc);

            Transcription t = Service.Begin_VD_Doc_Download(task);
            // FileName comes without its extension, and Folder is the file's date folder.
            Assert.Equal(new object[] { "a", 250000L, Folder }, new object[] { t.FileName, t.FileSize, t.Folder });
            Assert.Equal(doc, DownloadDoc(task));
            Assert.Equal(ClsConstClass.MD5SHA1(doc), Service.End_VD_Doc_FileDownload(task));
            // End also writes a copy under LocalHTDoc/<folder> and removes the task's buffer
            // entry.
            Assert.Equal(doc, File.ReadAllBytes(Path.Combine(Root, "LocalHTDoc", Folder, "a.doc")));
            Assert.Empty(ClsConstClassVD.LstDocBuffer);
        }

        [Fact]
        public void DocumentChunksAreRefusedOutOfOrderOrWithoutABegin()
        {
            OutSourced f = NewFile("a.wav");
            Put("Doc", "a.doc", Bytes(250000));
            Service.Begin_VD_Doc_Download(f.TaskID.Value);
            // Position 500 is not where the stream stands (0), so the call returns empty data and
            // ends the stream.
            DownloadChunk c = Service.Download_VD_Doc_FileChunk(f.TaskID.Value, 500);
            Assert.True(c.EndOfFile);
            Assert.Empty(c.Data);
            // An unknown task gives empty data and an empty hash.
            Assert.Empty(Service.Download_VD_Doc_FileChunk(999, 0).Data);
            Assert.Equal("", Service.End_VD_Doc_FileDownload(999));
        }

        // 8. VD document upload
        [Fact]
        public void MlsUploadSavesTheDocumentAndMovesTheFileToQaAndAQaUserAtMlsKeepsBothStamps()
        {
            int ann = NewUser("ann", ClsConstClass.MLS);
            OutSourced f = NewFile("a.wav");
            Allot(ann, f);
            byte[] doc = Bytes(250000);
            Assert.True(Service.Begin_VD_Doc_Upload(ann, (int)f.TaskID));
            // The partial 10-byte upload is dropped when Upload calls Begin again, so the saved
            // document equals doc alone.
            Assert.True(Service.Upload_VD_Doc_Chunk((int)f.TaskID, Bytes(10), 10));  // left unfinished, then begun again
            Assert.True(Upload(ann, f, doc));

            Assert.Equal(doc, File.ReadAllBytes(Path.Combine(Root, "Files", Folder, "Doc", "a.doc")));
            // The document is written twice: to Files/<folder>/Doc and to
            // HomeTrans/<folder>/<role>/<user>.
            Assert.Equal(doc, File.ReadAllBytes(Path.Combine(Root, "HomeTrans", Folder, "MLS", "ann", "a.doc")));
            OutTran t = Row(db => db.OutTrans.Single());
            Assert.Equal(new int?[] { ClsConstClassVD.OutTrans_Finished, ClsConstClassVD.OutTrans_Over }, new[] { t.Status, t.Active });
            OutSourced os = Row(db => db.OutSourceds.Single());
            // An MLS upload moves the file to ReadyFor_QA, frees it (Allotted 0) and stores the
            // HTDemo LC of 12.5 as MLSLC.
            Assert.Equal(new object[] { ClsConstClass.ReadyFor_QA, 0, ann, 12.5m }, new object[] { os.WorkStatus, os.Allotted, os.MLS, os.MLSLC });
            InhouseWorkFlow w = Row(db => db.InhouseWorkFlows.Single());
            // The workflow row gets the same stage and LC plus the patient data from HTDemo.
            Assert.Equal(new object[] { ClsConstClass.ReadyFor_QA, ann, 12.5m, "Jane", "MRN9" }, new object[] { w.WorkStatus, w.MLS, w.MLSLC, w.PatientName, w.MRN });
            Assert.Empty(ClsConstClassVD.LstVDBuffer);

            int qa = NewUser("qa", ClsConstClass.QA);
            OutSourced g = NewFile("b.wav");
            Allot(qa, g);
            // A QA user finishing an MLS-stage file skips to ReadyFor_QC, and both the MLS and QA
            // stamps carry that user and LC 4.
            Assert.True(Upload(qa, g, Bytes(100), lc: 4m));
            w = Row(db => db.InhouseWorkFlows.Single(x => x.TaskID == g.TaskID));
            Assert.Equal(new object[] { ClsConstClass.ReadyFor_QC, qa, 4m, qa, 4m }, new object[] { w.WorkStatus, w.MLS, w.MLSLC, w.QA, w.QALC });
        }

        [Fact]
        public void QcUploadFinishesOrPassesToQc2AndAuditsTheQaUser()
        {
            int qa = NewUser("qa", ClsConstClass.QA), qc = NewUser("qc", ClsConstClass.QC);
            OutSourced f1 = NewFile("a.wav", ClsConstClass.ReadyFor_QC), f2 = NewFile("b.wav", ClsConstClass.ReadyFor_QC);
            // The QA column is set so that each audit can name the QA user being audited.
            using (var db = Db()) { foreach (var w in db.InhouseWorkFlows) w.QA = qa; db.SaveChanges(); }
            Allot(qc, f1, f2);
            // FinishedStatus File_QC2 sends f1 to ReadyFor_QC2 and leaves its Task status at 0.
            // The default Acc finishes f2 and sets its Task to Status_Ready.
            Assert.True(Upload(qc, f1, Bytes(100), new Acc { FinishedStatus = ClsConstClassVD.File_QC2, Accuracy = 99, Major = 1 }));
            Assert.True(Upload(qc, f2, Bytes(100), new Acc { Accuracy = 98 }));

            var os = Row(db => db.OutSourceds.OrderBy(x => x.OSID).ToList());
            Assert.Equal(new int?[] { ClsConstClass.ReadyFor_QC2, ClsConstClass.Finished, qc }, new[] { os[0].WorkStatus, os[1].WorkStatus, os[0].QC });
            var tasks = Row(db => db.Tasks.OrderBy(x => x.TaskID).ToList());
            Assert.Equal(new int?[] { 0, ClsConstClass.Status_Ready }, new[] { tasks[0].status, tasks[1].status });
            var audits = Row(db => db.HomeTransAudits.OrderBy(x => x.ID).ToList());
            // Each QC upload adds one audit: the QA user is audited by the QC user, with Accuracy
            // and Major taken from Acc.
            Assert.Equal(new object[] { 2, qa, qc, ClsConstClass.QA, 99m, 1 }, new object[] { audits.Count, audits[0].UserID, audits[0].AuditUserID, audits[0].AuditType, audits[0].Accuracy, audits[0].Major });
        }

        [Fact]
        public void UploadIsRefusedForOthersWrongStagesBadChunksAndBadHashes()
        {
            int ann = NewUser("ann", ClsConstClass.MLS), bob = NewUser("bob", ClsConstClass.MLS);
            OutSourced f = NewFile("a.wav"), atQc = NewFile("b.wav", ClsConstClass.ReadyFor_QC);
            Allot(ann, f, atQc);
            int task = (int)f.TaskID;
            // Refused: a user the file is not allotted to, a stage that does not match the role,
            // and an unknown task.
            Assert.False(Service.Begin_VD_Doc_Upload(bob, task));
            Assert.False(Service.Begin_VD_Doc_Upload(ann, (int)atQc.TaskID));
            Assert.False(Service.Begin_VD_Doc_Upload(ann, 999));
            int qa = NewUser("qa", ClsConstClass.QA);
            OutSourced movedOn = NewFile("c.wav", ClsConstClass.ReadyFor_QA);
            Allot(qa, movedOn);
            // The file is moved on after allotment, so the QA user's Begin no longer matches its
            // stage.
            using (var db = Db()) { db.OutSourceds.Single(x => x.OSID == movedOn.OSID).WorkStatus = ClsConstClass.ReadyFor_QC; db.SaveChanges(); }
            Assert.False(Service.Begin_VD_Doc_Upload(qa, (int)movedOn.TaskID));

            Assert.True(Service.Begin_VD_Doc_Upload(ann, task));
            Assert.True(Service.Upload_VD_Doc_Chunk(task, Bytes(10), 10));
            // The repeated end offset 10 (20 was due) is refused and drops the buffer, so even a
            // correct 20 is refused until Begin runs again.
            Assert.False(Service.Upload_VD_Doc_Chunk(task, Bytes(10), 10));
            Assert.Empty(ClsConstClassVD.LstVDBuffer);
            Assert.False(Service.Upload_VD_Doc_Chunk(task, Bytes(10), 20));

            Assert.True(Service.Begin_VD_Doc_Upload(ann, task));
            Assert.True(Service.Upload_VD_Doc_Chunk(task, Bytes(10), 10));
            // A hash mismatch returns false, removes the buffer, writes no Doc directory and
            // leaves the stage unchanged.
            Assert.False(Service.End_VD_Doc_Upload(task, "bad", new HTDemo(), new Acc()));
            Assert.Empty(ClsConstClassVD.LstVDBuffer);
            Assert.False(Directory.Exists(Path.Combine(Root, "Files", Folder, "Doc")));
            Assert.Equal(ClsConstClass.ReadyFor_MLS, Row(db => db.OutSourceds.First()).WorkStatus);

            // With workflow updates blocked, End fails and Upload returns false instead of
            // throwing, unlike the allotment calls above.
            Sql("CREATE TRIGGER NoFlow BEFORE UPDATE ON InhouseWorkFlows BEGIN SELECT RAISE(ABORT, 'locked'); END");
            Assert.False(Upload(ann, f, Bytes(10)));
        }
    }
}
