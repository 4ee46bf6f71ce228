/*
 * Drives the service end to end through its public calls, on the fresh database and folders
 * TestBase builds for each test. It covers hospital audio upload, document return, task end
 * states, and the FR reviewer's users, worklist, checks, downloads and document upload. Seed and
 * FR insert rows directly, Put drops files into the per-day folder the service reads, and Row
 * reads back what the service committed. Uploads run Begin, then chunks at the received offset,
 * then End with the MD5SHA1 hash. Downloads run Begin, then chunks pulled from position 0 until
 * the end flag, then End, which returns the hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SelmeLor.Tests
{
    /// <summary>
    /// Hospital intake (audio upload, document return) and the FR reviewer's jobs, called as the host calls them.
    /// </summary>
    public class HospitalAndFRTests : TestBase
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 5, 10, 0, 0);
        private const string DayFolder = Root + "Files/05032024/";

        private static string Put(string sub, string name, byte[] data)
        {
            // The subfolder must be created here because TestBase deletes Root and recreates only
            // the configured folders, which need not include this day's Doc or Audio folder.
            Directory.CreateDirectory(DayFolder + sub);
            File.WriteAllBytes(DayFolder + sub + "/" + name, data);
            // Returns the hash the service is expected to report from its End download calls, so
            // tests can compare without rehashing.
            return ClsConstClass.MD5SHA1(data);
        }

        /// <summary>A Tasks row and its workflow row, as intake leaves them.</summary>
        private static void Seed(long taskId, string fileName, int workStatus = ClsConstClass.ReadyFor_FR, int? status = 0)
        {
            Add(new Task { TaskID = taskId, HospitalID = 1, date = Day, clientNumber = "C1", fileName = fileName, fileSize = 1, department = "Cardio", uploadstatus = 1, uploadRetryCount = 0, downloadstatus = 0, downloadRetryCount = 0, status = status });
            Add(new InhouseWorkFlow { TaskID = taskId, HospitalID = 1, ClientNumber = "C1", Date = Day, FileName = fileName, WorkStatus = workStatus, PatientName = "Pat", MRN = "M1", DOB = "01/01/1970", DictatorInitials = "DRX" });
        }

        private static FRFileList FR(long taskId, int userId, int status = ClsConstClass.FR_Processing, int active = ClsConstClass.FR_Active)
        {
            return Add(new FRFileList { TaskID = taskId, UserID = userId, Date = Day, Folder = "05032024", FileName = "f" + taskId, Priority = 0, Status = status, Active = active });
        }

        /// <summary>Asks for chunks from the received length on until the service flags the end.</summary>
        private static T Row<T>(Func<WELDETECEntities, T> read)
        {
            // A new context for each read keeps entities from being cached, so every check sees
            // what the service committed.
            using (var db = Db()) return read(db);
        }

        [Fact]
        public void HospitalAudioUploadLandsInAudioFolderAndStartsTheWorkflow()
        {
            // A 3-second WAV is 44 header bytes plus 24000 samples, so the loop sends offsets 0,
            // 10000 and 20000, and the last chunk is 4044 bytes.
            byte[] wav = Wav(3);
            Assert.Equal(11, Service.BeginFileUpload(11, "C1", Day, "dict.wav", wav.Length, "Cardio", 4));
            for (int pos = 0; pos < wav.Length; pos += 10000)
                Assert.True(Service.UploadFileChunk(11, wav.Skip(pos).Take(10000).ToArray(), pos));

            Assert.True(Service.EndFileUpload(11, ClsConstClass.MD5SHA1(wav)));

            Assert.Equal(wav, File.ReadAllBytes(DayFolder + "Audio/dict.wav"));
            Assert.Equal(ClsConstClass.UploadStatus_Completed, Row(db => db.Tasks.Single(t => t.TaskID == 11).uploadstatus));
            var flow = Row(db => db.InhouseWorkFlows.Single(f => f.TaskID == 11));
            // Duration is read from the WAV itself: 24000 samples at 8000 per second gives 3.
            Assert.Equal(3, flow.Duration);
            Assert.Equal(ClsConstClass.ReadyFor_MLS, flow.WorkStatus);
            Assert.Equal(4, flow.HospitalID);
            Assert.Equal("05032024", flow.Folder);
        }

        [Fact]
        public void TwoHospitalsUploadingAtOnceEachLandTheirOwnFile()
        {
            // The two uploads are interleaved so that each task's chunks and end must be kept
            // apart by task id.
            byte[] a = Wav(1), b = Wav(2);
            Assert.Equal(31, Service.BeginFileUpload(31, "C1", Day, "a.wav", a.Length, "Cardio", 1));
            Assert.Equal(32, Service.BeginFileUpload(32, "C2", Day, "b.wav", b.Length, "Ortho", 2));
            Assert.True(Service.UploadFileChunk(31, a, 0));
            Assert.True(Service.UploadFileChunk(32, b, 0));
            Assert.True(Service.EndFileUpload(31, ClsConstClass.MD5SHA1(a)));
            Assert.True(Service.EndFileUpload(32, ClsConstClass.MD5SHA1(b)));

            Assert.Equal(b, File.ReadAllBytes(DayFolder + "Audio/b.wav"));
            Assert.Equal(new int?[] { 1, 2 }, Row(db => db.InhouseWorkFlows.OrderBy(f => f.TaskID).Select(f => f.HospitalID).ToList()));
        }

        [Fact]
        public void UploadWhoseWorkflowRowCannotBeWrittenFailsAndCanBeSentAgain()
        {
            byte[] wav = Wav(1);
            // The SQLite trigger aborts every insert into InhouseWorkFlows, so the audio arrives
            // but the workflow row cannot be written.
            Sql("CREATE TRIGGER NoFlow BEFORE INSERT ON InhouseWorkFlows BEGIN SELECT RAISE(ABORT, 'locked'); END");
            Service.BeginFileUpload(33, "C1", Day, "a.wav", wav.Length, "Cardio", 1);
            Service.UploadFileChunk(33, wav, 0);
            Assert.False(Service.EndFileUpload(33, ClsConstClass.MD5SHA1(wav)));
            Assert.Contains("TaskID :33", File.ReadAllText(ClsConstClass.LogPath + "Err.txt"));

            Sql("DROP TRIGGER NoFlow");
            // Begin again answers with the task id rather than -1, so the failed end left the task
            // open to a fresh upload.
            Assert.Equal(33, Service.BeginFileUpload(33, "C1", Day, "a.wav", wav.Length, "Cardio", 1));
            Service.UploadFileChunk(33, wav, 0);
            Assert.True(Service.EndFileUpload(33, ClsConstClass.MD5SHA1(wav)));
            // Exactly one workflow row after the retry shows the aborted attempt left none behind.
            Assert.Equal(1, Row(db => db.InhouseWorkFlows.Count(f => f.TaskID == 33)));
        }

        [Fact]
        public void UploadRefusesBadHashStrayChunksRepeatsAndRetriesPastThree()
        {
            byte[] wav = Wav(1);
            Service.BeginFileUpload(12, "C1", Day, "bad.wav", wav.Length, "Cardio", 1);
            // With nothing yet received, only offset 0 is accepted; a chunk for task 99, which was
            // never begun, is also refused.
            Assert.False(Service.UploadFileChunk(12, wav, 5));
            Assert.False(Service.UploadFileChunk(99, wav, 0));
            Assert.True(Service.UploadFileChunk(12, wav, 0));
            Assert.False(Service.EndFileUpload(12, "0000"));
            // The failed end leaves uploadRetryCount at 1 and creates no workflow row, so a bad
            // hash never starts the workflow.
            Assert.Equal(1, Row(db => db.Tasks.Single(t => t.TaskID == 12).uploadRetryCount));
            Assert.False(Row(db => db.InhouseWorkFlows.Any()));

            // Each new begin of a known task spends a retry; the fourth fails the task.
            Assert.Equal(12, Service.BeginFileUpload(12, "C1", Day, "bad.wav", wav.Length, "Cardio", 1));
            Assert.Equal(12, Service.BeginFileUpload(12, "C1", Day, "bad.wav", wav.Length, "Cardio", 1));
            // After two more accepted begins this one returns 0, and the task's status is set to
            // Status_UploadFailed.
            Assert.Equal(0, Service.BeginFileUpload(12, "C1", Day, "bad.wav", wav.Length, "Cardio", 1));
            Assert.Equal(ClsConstClass.Status_UploadFailed, Row(db => db.Tasks.Single(t => t.TaskID == 12).status));

            Seed(13, "done.wav");
            // A task stored by Seed with its workflow row already present is refused with -1
            // rather than restarted.
            Assert.Equal(-1, Service.BeginFileUpload(13, "C1", Day, "done.wav", 1, "Cardio", 1));
        }

        [Fact]
        public void EditFileNameErrorRenamesOnlyUnfinishedUploads()
        {
            Service.BeginFileUpload(14, "C1", Day, "wrong?.wav", 10, "Cardio", 1);
            Seed(15, "done.wav");

            Assert.Equal(14, Service.Edit_FileName_Error(14, "right.wav"));
            Assert.Equal(-1, Service.Edit_FileName_Error(15, "other.wav"));
            Assert.Equal(0, Service.Edit_FileName_Error(16, "none.wav"));

            Assert.Equal("right.wav", Row(db => db.Tasks.Single(t => t.TaskID == 14).fileName));
            Assert.Equal("done.wav", Row(db => db.Tasks.Single(t => t.TaskID == 15).fileName));
        }

        [Fact]
        public void FinishedDocumentIsReturnedToTheHospital()
        {
            // Both tasks are Finished in the workflow, but only the one whose task status is
            // Status_Ready counts as active.
            Seed(21, "letter.wav", ClsConstClass.Finished, ClsConstClass.Status_Ready);
            Seed(22, "other.wav", ClsConstClass.Finished, 0);
            byte[] doc = Bytes(250000);
            // The document carries the audio's name with a .doc extension, which is how the
            // service finds it for a task.
            string hash = Put("Doc", "letter.doc", doc);

            Assert.Equal(new long[] { 21 }, Service.GetActiveTasks().Select(t => t.TaskId));
            Transcription t21 = Service.BeginFileDownload(21);
            Assert.Equal(250000, t21.FileSize);
            Assert.Equal("Pat", t21.PatientName);
            // 250000 bytes takes several chunks; Pull fails if the end flag does not come within
            // ten calls.
            Assert.Equal(doc, Pull(pos => Service.DownloadFileChunk(21, pos)));
            Assert.Equal(hash.ToUpper(), Service.EndFileDownload(21));

            var task = Row(db => db.Tasks.Single(t => t.TaskID == 21));
            Assert.Equal(ClsConstClass.Status_Complete, task.status);
            Assert.Equal(ClsConstClass.DownloadStatus_Completed, task.downloadstatus);
            Assert.Empty(Service.GetActiveTasks());
        }

        [Fact]
        public void HospitalTaskEndsCompleteCancelledOrFailedAfterThreeRetries()
        {
            Seed(23, "a.wav", status: ClsConstClass.Status_Ready);
            Seed(24, "b.wav", status: ClsConstClass.Status_Ready);
            Seed(25, "c.wav", status: ClsConstClass.Status_Ready);
            Service.CompleteTask(23);
            Service.CancelTask(24);
            // Three failures leave the task Ready each time; the fourth sets
            // Status_DownloadFailed, with downloadRetryCount staying at 3.
            for (int i = 0; i < 3; i++)
            {
                Service.FailedTask(25);
                Assert.Equal(ClsConstClass.Status_Ready, Row(db => db.Tasks.Single(t => t.TaskID == 25).status));
            }
            Service.FailedTask(25);

            var status = Row(db => db.Tasks.ToDictionary(t => t.TaskID, t => t.status));
            Assert.Equal(ClsConstClass.Status_Complete, status[23]);
            Assert.Equal(ClsConstClass.Status_Cancelled, status[24]);
            Assert.Equal(ClsConstClass.Status_DownloadFailed, status[25]);
            Assert.Equal(3, Row(db => db.Tasks.Single(t => t.TaskID == 25).downloadRetryCount));

            // A chunk or an end for another task than the one begun gets nothing.
            Put("Doc", "a.doc", Bytes(10));
            // The document for task 23 exists, so the empty chunk and empty hash for 24 come only
            // from the task id not matching the one begun.
            Service.BeginFileDownload(23);
            DownloadChunk stray = Service.DownloadFileChunk(24, 0);
            Assert.True(stray.EndOfFile);
            Assert.Empty(stray.Data);
            Assert.Equal("", Service.EndFileDownload(24));
        }

        [Fact]
        public void FRUsersAreAddedListedGivenNewPasswordsAndReported()
        {
            Service.AddFR("Anna", "pw1");
            Service.AddFR("Ben", "pw2");
            Add(new User { Name = "Qc", Role = ClsConstClass.QC, Status = 0 });
            // Neither of these users is listed: one has the QC role and the other has Status 1.
            Add(new User { Name = "Gone", Role = ClsConstClass.FR, Status = 1 });
            var users = Service.GetFRUsers().ToDictionary(u => u.Name, u => u.UserID);
            Assert.Equal(new[] { "Anna", "Ben" }, users.Keys.OrderBy(x => x));

            Service.UpdateFRPassword(users["Anna"], "new");
            Assert.Equal("new", Row(db => db.Users.Single(u => u.Name == "Anna").Password));

            Add(new InhouseWorkFlow { TaskID = 31, FileName = "a.wav", FR = users["Anna"], FRDate = Day, FRLC = 12.5m });
            Add(new InhouseWorkFlow { TaskID = 32, FileName = "b.wav", FR = users["Ben"], FRDate = Day.AddDays(1), FRLC = 3m });
            Add(new InhouseWorkFlow { TaskID = 33, FileName = "c.wav", FR = users["Anna"], FRDate = Day.AddDays(5), FRLC = 1m });

            // User 0 reports all reviewers. The range from Day to two days later takes tasks 31
            // and 32 but not 33, which is five days out.
            var all = Service.GetFRReport(0, Day.Date, Day.Date.AddDays(2));
            Assert.Equal(new long[] { 31, 32 }, all.Select(r => r.TaskID).OrderBy(x => x));
            FrReport anna = Assert.Single(Service.GetFRReport(users["Anna"], Day.Date, Day.Date.AddDays(2)));
            // The report gives the reviewer's name, the date as day/month/year text and FRLC as
            // the line count.
            Assert.Equal(("a.wav", "Anna", "05/03/2024", 12.5m), (anna.FileName, anna.User, anna.Date, anna.Linecount));
        }

        [Fact]
        public void FRWorkListShowsTheReviewersProcessingFilesAndRejectedOnes()
        {
            Seed(41, "x.wav");
            Seed(42, "y.wav");
            long mine = FR(41, 7).FRID;
            FR(42, 7, ClsConstClass.FR_Pending);
            FR(42, 8);
            // Of the rows for reviewer 7, the list shows only the active, processing one; the
            // pending, inactive and rejected rows are dropped, and so is user 8's row.
            FR(42, 7, active: 1);
            long rejected = FR(42, 7, ClsConstClass.FR_Rejected).FRID;

            FrFileList row = Assert.Single(Service.GetFRTasks(7));
            // Rows are numbered from 1 in SLNO. Patient, MRN and initials come from the workflow
            // row, and the file name comes from the FR row.
            Assert.Equal((1, mine, 41L, "Pat", "M1", "DRX", "f41"), (row.SLNO, row.FRID, row.TaskID, row.PatientName, row.HospitalNo, row.DictatorInitials, row.FileName));
            FrFileList_ row_ = Assert.Single(Service.GetFRTasks_(7));
            Assert.Equal((mine, 1, "C1", "05032024"), (row_.FRID, row_.HospitalID, row_.ClientNo, row_.Folder));

            var asked = new[] { new CancelInfo { HTID = mine }, new CancelInfo { HTID = rejected } };
            // Of the ids asked about, only those whose FR row is rejected come back as cancelled.
            Assert.Equal(new[] { rejected }, Service.GetCancelledFR(asked).Select(c => c.HTID));

            Service.CompleteTaskFR(41);
            Assert.Equal(ClsConstClass.Status_Ready, Row(db => db.Tasks.Single(t => t.TaskID == 41).status));
        }

        [Fact]
        public void ChecksAnswerSuccessFailedAndErrorByStage()
        {
            Seed(51, "fr.wav", ClsConstClass.ReadyFor_FR);
            Seed(52, "qa.wav", ClsConstClass.ReadyFor_QA);
            Seed(53, "qc.wav", ClsConstClass.ReadyFor_QC);
            Seed(54, "qc2.wav", ClsConstClass.ReadyFor_QC2);

            // The FR check returns 1 at the FR stage, 0 at another stage and -1 for an unknown
            // task.
            Assert.Equal(new[] { 1, 0, -1 }, new[] { 51L, 52, 59 }.Select(id => Service.Is_ValidFRCheck(id, 1)));
            // Runs the upload check for each seeded stage under one role; each role accepts only
            // its own stage, MLS shares QA's, and FR accepts none.
            int[] Upload(int role) => new[] { 51L, 52, 53, 54 }.Select(id => Service.Is_ValidUploadCheck(id, 1, role)).ToArray();
            Assert.Equal(new[] { 0, 1, 0, 0 }, Upload(ClsConstClass.MLS));
            Assert.Equal(new[] { 0, 1, 0, 0 }, Upload(ClsConstClass.QA));
            Assert.Equal(new[] { 0, 0, 1, 0 }, Upload(ClsConstClass.QC));
            Assert.Equal(new[] { 0, 0, 0, 1 }, Upload(ClsConstClass.QC2));
            Assert.Equal(new[] { 0, 0, 0, 0 }, Upload(ClsConstClass.FR));
            Assert.Equal(-1, Service.Is_ValidUploadCheck(59, 1, ClsConstClass.QC));
        }

        [Fact]
        public void FRReviewerDownloadsTheDocument()
        {
            Seed(61, "memo.wav");
            byte[] doc = Bytes(250000);
            string hash = Put("Doc", "memo.doc", doc);

            Transcription t = Service.Begin_FR_Doc_Download(61);
            // The FR document download names the file without an extension and reports the day
            // folder alongside the size.
            Assert.Equal(("memo", 250000L, "05032024"), (t.FileName, t.FileSize, t.Folder));
            Assert.Equal(doc, Pull(pos => Service.Download_FR_Doc_FileChunk(61, pos)));
            Assert.Equal(hash, Service.End_FR_Doc_FileDownload(61));
            // A second end returns an empty string, so the first end closed the download.
            Assert.Equal("", Service.End_FR_Doc_FileDownload(61));
        }

        [Fact]
        public void FRReviewerDownloadsTheAudio()
        {
            Seed(71, "voice.wav");
            byte[] audio = Bytes(250000);
            string hash = Put("Audio", "voice.wav", audio);

            Transcription t = Service.Begin_FR_Audio_Download(71);
            Assert.Equal(("voice.wav", 250000L), (t.FileName, t.FileSize));
            Assert.Equal(audio, Pull(pos => Service.Download_FR_Audio_FileChunk(71, pos)));
            Assert.Equal(hash, Service.End_FR_Audio_FileDownload(71));
            // After the end, a chunk request gets only the end flag, because the download was
            // already closed.
            Assert.True(Service.Download_FR_Audio_FileChunk(71, 0).EndOfFile);
        }

        [Fact]
        public void DownloadsOfAnExactMultipleOfTheChunkSizeDeliverTheLastChunk()
        {
            Seed(81, "even.wav", ClsConstClass.Finished, ClsConstClass.Status_Ready);
            // This size is meant to fall exactly on a chunk boundary; if the last chunk were
            // dropped, the compare would fail, and if the end flag never came, Pull would throw.
            byte[] data = Bytes(204800);
            Put("Doc", "even.doc", data);
            Put("Audio", "even.wav", data);

            Service.BeginFileDownload(81);
            Assert.Equal(data, Pull(pos => Service.DownloadFileChunk(81, pos)));
            Service.Begin_FR_Doc_Download(81);
            Assert.Equal(data, Pull(pos => Service.Download_FR_Doc_FileChunk(81, pos)));
            Service.Begin_FR_Audio_Download(81);
            Assert.Equal(data, Pull(pos => Service.Download_FR_Audio_FileChunk(81, pos)));
        }

        [Fact]
        public void DownloadsFindTheFileOfTheirOwnNameAndNotOneThatBeginsWithIt()
        {
            byte[] wav = Wav(1), doc = Bytes(300);
            // Both tasks go through real uploads so the service writes their workflow rows.
            // "note41" starts with "note4", so each lookup must match the whole name.
            foreach (var (id, name, audio) in new[] { (85L, "note4.wav", wav), (86L, "note41.wav", Wav(2)) })
            {
                Service.BeginFileUpload(id, "C1", Day, name, audio.Length, "Cardio", 1);
                Service.UploadFileChunk(id, audio, 0);
                Assert.True(Service.EndFileUpload(id, ClsConstClass.MD5SHA1(audio)));
            }
            Put("Doc", "note4.doc", doc);
            Put("Doc", "note41.doc", Bytes(400));

            Service.BeginFileDownload(85);
            Assert.Equal(doc, Pull(pos => Service.DownloadFileChunk(85, pos)));
            Service.Begin_FR_Doc_Download(85);
            Assert.Equal(doc, Pull(pos => Service.Download_FR_Doc_FileChunk(85, pos)));
            Service.Begin_FR_Audio_Download(85);
            Assert.Equal(wav, Pull(pos => Service.Download_FR_Audio_FileChunk(85, pos)));
            // The HT and VD document downloads are held to the same exact-name rule as the
            // hospital and FR ones.
            Service.Begin_HT_Doc_Download(85);
            Assert.Equal(doc, Pull(pos => Service.Download_HT_Doc_FileChunk(85, pos)));
            Service.Begin_VD_Doc_Download(85);
            Assert.Equal(doc, Pull(pos => Service.Download_VD_Doc_FileChunk(85, pos)));
        }

        [Fact]
        public void FRReviewerUploadsTheDocumentAndFinishesTheFile()
        {
            Service.AddFR("Anna", "pw");
            int anna = Service.GetFRUsers().Single().UserID;
            Seed(91, "final.wav");
            FR(91, anna);
            byte[] doc = Bytes(150000);
            var demo = new FrDemo { PatientName = "New Name", DOB = "02/02/1980", MRN = "M9", DictatorInitials = "ABC", LC = 42.5m };

            Assert.True(Service.Begin_FR_Doc_FileUpload(91, anna));
            // The document is sent in two chunks, the second at offset 102400, which equals the
            // bytes already received.
            Assert.True(Service.Upload_FR_Doc_FileChunk(91, doc.Take(102400).ToArray(), 0));
            Assert.True(Service.Upload_FR_Doc_FileChunk(91, doc.Skip(102400).ToArray(), 102400));
            // A good end saves the file and marks the FR row Finished. It also sets the task Ready
            // and the workflow Finished, recording the reviewer and copying the demographics, with
            // LC going to FRLC.
            Assert.True(Service.End_FR_Doc_FileUpload(91, ClsConstClass.MD5SHA1(doc), demo));

            Assert.Equal(doc, File.ReadAllBytes(DayFolder + "Doc/final.doc"));
            Assert.Equal(ClsConstClass.FR_Finished, Row(db => db.FRFileLists.Single().Status));
            Assert.Equal(ClsConstClass.Status_Ready, Row(db => db.Tasks.Single().status));
            var flow = Row(db => db.InhouseWorkFlows.Single());
            Assert.Equal((ClsConstClass.Finished, anna, "New Name", "02/02/1980", "M9", "ABC", 42.5m),
                (flow.WorkStatus.Value, flow.FR.Value, flow.PatientName, flow.DOB, flow.MRN, flow.DictatorInitials, flow.FRLC.Value));
        }

        [Fact]
        public void FRDocumentUploadRefusesOtherUsersRejectedFilesAndBadHashes()
        {
            int fr = Add(new User { Name = "Fr", Role = ClsConstClass.FR, Status = 0 }).ID;
            Seed(92, "a.wav");
            Seed(93, "b.wav");
            FR(92, fr);
            FR(93, fr, ClsConstClass.FR_Rejected);

            // Begin is refused for a user other than the file's reviewer and for a rejected file,
            // and a chunk with no begun upload is refused too.
            Assert.False(Service.Begin_FR_Doc_FileUpload(92, fr + 1));
            Assert.False(Service.Begin_FR_Doc_FileUpload(93, fr));
            Assert.False(Service.Upload_FR_Doc_FileChunk(92, new byte[] { 1 }, 0));

            Assert.True(Service.Begin_FR_Doc_FileUpload(92, fr));
            Assert.True(Service.Upload_FR_Doc_FileChunk(92, new byte[] { 1, 2 }, 0));
            // After 2 bytes have been received, a chunk at offset 1 is refused.
            Assert.False(Service.Upload_FR_Doc_FileChunk(92, new byte[] { 3 }, 1));
            Assert.False(Service.End_FR_Doc_FileUpload(92, "0000", new FrDemo()));
            // A bad hash writes no document and leaves the FR and workflow statuses where they
            // were.
            Assert.False(File.Exists(DayFolder + "Doc/a.doc"));
            Assert.Equal(ClsConstClass.FR_Processing, Row(db => db.FRFileLists.Single(f => f.TaskID == 92).Status));
            Assert.Equal(ClsConstClass.ReadyFor_FR, Row(db => db.InhouseWorkFlows.Single(f => f.TaskID == 92).WorkStatus));
            // The failed end drops the session, so a good hash no longer helps.
            Assert.False(Service.End_FR_Doc_FileUpload(92, ClsConstClass.MD5SHA1(new byte[] { 1, 2 }), new FrDemo()));
        }
    }
}
