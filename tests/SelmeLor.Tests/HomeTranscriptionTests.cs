/*
 * Exercises the HT calls of the service: task lists with manual or automatic allotment, the QC2
 * list, chunked audio and document downloads, document upload that moves the workflow on by role,
 * the accuracy report, themes with image transfer, and template upload, delete, browse and
 * download. NewFile seeds a Task and an InhouseWorkFlow in today's folder, optionally with a WAV
 * on disk, and Allot adds the HomeTran row tying a task to a user. Each transfer runs a Begin
 * call, chunks pushed with their end offset or pulled by position, and an End call checked against
 * an MD5 of the bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

namespace SelmeLor.Tests
{
    public class HomeTranscriptionTests : TestBase
    {
        /// <summary>
        /// Size in bytes that Push cuts uploads into and that the exact-multiple tests double;
        /// 250000 bytes spans three chunks, the last of 45200.
        /// </summary>
        private const int Chunk = 102400;
        /// <summary>
        /// Today's date as ddMMyyyy, the folder that NewFile and Allot record and under which the
        /// tests place audio and documents.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("ddMMyyyy");

        // ---------- 1. HT task list ----------

        [Fact]
        public void ManualAllotmentListsTheUsersFilesAndGetCancelledReturnsTheCalledBack()
        {
            // In manual mode the list only shows existing allotments: of the user's rows the
            // called-back and the finished ones are left out, and task 4 belongs to another user.
            Add(new Setting { HTAllottmentMode = ClsConstClassHT.HTAllotment_Mode_Manual });
            User mls = NewUser(ClsConstClass.MLS), other = NewUser(ClsConstClass.MLS);
            for (long t = 1; t <= 4; t++) NewFile(t, ClsConstClass.ReadyFor_MLS);
            HomeTran mine = Allot(1, mls.ID);
            HomeTran calledBack = Allot(2, mls.ID, active: ClsConstClassHT.HomeTrans_CalledBack);
            Allot(3, mls.ID, status: ClsConstClassHT.HomeTrans_Finished);
            Allot(4, other.ID);

            HTTask task = Assert.Single(Service.GetHTTasks(mls.ID, ClsConstClassHT.HT_Normal));
            // HospitalNo carries the workflow's MRN.
            Assert.Equal(new object[] { mine.HTID, 1L, "Pat1", "M1", "f1.wav", Today }, new object[] { task.HTID, task.TaskID, task.PatientName, task.HospitalNo, task.FileName, task.Folder });

            // GetCancelled answers with those of the given HTIDs whose allotments were called
            // back.
            CancelInfo[] cancelled = Service.GetCancelled(new[] { new CancelInfo { HTID = mine.HTID }, new CancelInfo { HTID = calledBack.HTID } });
            Assert.Equal(calledBack.HTID, Assert.Single(cancelled).HTID);
        }

        [Fact]
        public void AutoAllotmentAllotsReadableAudioUntilTheUsersMinutesAreUsed()
        {
            // With no Setting row the service allots on its own, up to HTMinutes 5, that is 300 s.
            User mls = NewUser(ClsConstClass.MLS, htMinutes: 5);
            for (long t = 1; t <= 4; t++) NewFile(t, ClsConstClass.ReadyFor_MLS, audioSeconds: t == 4 ? 0 : 120);

            HTTask[] tasks = Service.GetHTTasks(mls.ID, ClsConstClassHT.HT_Normal);

            // 300 s: file 4 has no audio, 3 and 2 take 240 s, the 60 s left are under the 120 s margin.
            Assert.Equal(new long[] { 2, 3 }, tasks.Select(x => x.TaskID).OrderBy(x => x));
            using (var db = Db())
            {
                // Each allotment records 120, the length of the written audio, not the 60 s
                // Duration stored in the workflow row.
                Assert.All(db.HomeTrans.ToList(), h => Assert.Equal(120m, h.Duration));
                Assert.Equal(new long?[] { 2, 3 }, db.InhouseWorkFlows.Where(x => x.HomeTrans == 1 && x.Allotted == 1).Select(x => x.TaskID).OrderBy(x => x).ToArray());
            }
            // Asking again lists the allotted files without allotting more.
            Assert.Equal(2, Service.GetHTTasks(mls.ID, ClsConstClassHT.HT_Normal).Length);
        }

        [Fact]
        public void AutoAllotmentTakesTheDaysLimitOverHTMinutesAndTheSettingForExtraWork()
        {
            Add(new Setting { HTAllottmentMode = 0, HTExtraWorkMin = 3 });
            User limited = NewUser(ClsConstClass.MLS, htMinutes: 10), extra = NewUser(ClsConstClass.MLS, htMinutes: 10), none = NewUser(ClsConstClass.MLS);
            // The day's limit of 3 minutes, matched by day although dated 1 am, overrides
            // HTMinutes 10: 180 s takes one 120 s file and the 60 s left is too little for
            // another.
            Add(new HTLimitMinute { Date = DateTime.Today.AddHours(1), UserID = limited.ID, Minutes = 3 });
            for (long t = 1; t <= 8; t++) NewFile(t, ClsConstClass.ReadyFor_MLS, audioSeconds: 120);

            Assert.Single(Service.GetHTTasks(limited.ID, ClsConstClassHT.HT_Normal));
            // In HT_ExtraWork mode HTExtraWorkMin 3 from the setting gives the same single file
            // despite HTMinutes 10, while a user with no HTMinutes gets nothing, leaving two
            // HomeTran rows.
            Assert.Single(Service.GetHTTasks(extra.ID, ClsConstClassHT.HT_ExtraWork));
            Assert.Empty(Service.GetHTTasks(none.ID, ClsConstClassHT.HT_Normal));
            using (var db = Db()) Assert.Equal(2, db.HomeTrans.Count());
        }

        [Fact]
        public void QC2ListTakesReadyForQC2FilesAndTheQC2UploadFinishesThemWithAnAuditOfTheQC()
        {
            User qc2 = NewUser(ClsConstClass.QC2), qc = NewUser(ClsConstClass.QC), other = NewUser(ClsConstClass.QC2);
            NewFile(1, ClsConstClass.ReadyFor_QC2, qc: qc.ID);
            NewFile(2, ClsConstClass.ReadyFor_QC);

            // A QC2 file has no HomeTran, so its HTID comes back as -1; task 2 is only ReadyFor_QC
            // and is not listed.
            HTTask task = Assert.Single(Service.GetHTTasksQC2(qc2.ID));
            Assert.Equal(-1, task.HTID);
            Assert.Equal(1, task.TaskID);
            // The list claims its files: another QC2 user does not get them, their taker still does.
            Assert.Empty(Service.GetHTTasksQC2(other.ID));
            Assert.Equal(1, Assert.Single(Service.GetHTTasksQC2(qc2.ID)).TaskID);

            byte[] doc = Bytes(5000);
            // The QC2 user uploads without any allotment row, and FinishedStatus 0 finishes the
            // file.
            Assert.True(Upload(qc2.ID, 1, doc, new Acc { FinishedStatus = 0, Accuracy = 99.5m }));
            using (var db = Db())
            {
                InhouseWorkFlow flow = db.InhouseWorkFlows.Single(x => x.TaskID == 1);
                Assert.Equal(new int?[] { ClsConstClass.Finished, qc2.ID }, new[] { flow.WorkStatus, flow.QC2 });
                HomeTransAudit audit = db.HomeTransAudits.Single();
                // The audit rates the QC user recorded on the workflow, with the QC2 user as
                // auditor and type QC, and the Task row turns Ready.
                Assert.Equal(new int?[] { qc.ID, qc2.ID, ClsConstClass.QC }, new[] { audit.UserID, audit.AuditUserID, audit.AuditType });
                Assert.Equal(ClsConstClassHT.Ready, db.Tasks.Single(x => x.TaskID == 1).status);
            }
        }

        // ---------- 2. HT audio download ----------

        [Fact]
        public void AudioDownloadSendsTheWholeFileInChunks()
        {
            User mls = NewUser(ClsConstClass.MLS);
            NewFile(1, ClsConstClass.ReadyFor_MLS);
            Allot(1, mls.ID);
            byte[] audio = Put(ClsConstClass.path_ + Today + "/Audio/f1.wav", Bytes(250000));

            // The file name and size are given only to a user holding the task's active allotment.
            AudioInfo info = Service.BeginAudioDownload(1, mls.ID);
            Assert.Equal(new object[] { "f1.wav", 250000L }, new object[] { info.FileName, info.FileSize });
            Assert.Equal(audio, Pull(p => { AudioChunk c = Service.DownloadAudioChunk(1, (int)p); return Tuple.Create(c.Data, c.EndOfFile); }));
            Assert.Equal(Md5(audio), Service.EndAudioDownload(1));
        }

        [Fact]
        public void AudioDownloadRefusesOtherUsersAndMarksAMissingFileAsError()
        {
            User mls = NewUser(ClsConstClass.MLS), other = NewUser(ClsConstClass.MLS), qc2 = NewUser(ClsConstClass.QC2);
            NewFile(1, ClsConstClass.ReadyFor_MLS);
            // Before any allotment the user is refused; later the called-back allotment does not
            // let other in, while a QC2 user gets the file without one.
            Assert.Equal("ERROR", Service.BeginAudioDownload(1, mls.ID).FileName);
            Allot(1, other.ID, active: ClsConstClassHT.HomeTrans_CalledBack);
            Allot(1, mls.ID);

            Assert.Equal("ERROR", Service.BeginAudioDownload(1, other.ID).FileName);
            Assert.Equal("f1.wav", Service.BeginAudioDownload(1, qc2.ID).FileName);
            // No audio was written, so the first chunk ends the transfer empty, End returns an
            // empty string, and the active allotment of mls is marked HomeTrans_Error.
            AudioChunk chunk = Service.DownloadAudioChunk(1, 0);
            Assert.True(chunk.EndOfFile);
            Assert.Empty(chunk.Data);
            Assert.Equal("", Service.EndAudioDownload(1));
            using (var db = Db()) Assert.Equal(ClsConstClassHT.HomeTrans_Error, db.HomeTrans.Single(x => x.UserID == mls.ID).Status);
        }

        // ---------- 3. HT document download ----------

        [Fact]
        public void DocumentDownloadSendsTheDocAndKeepsALocalCopy()
        {
            NewFile(1, ClsConstClass.ReadyFor_QA);
            byte[] doc = Put(ClsConstClass.path_ + Today + "/Doc/f1.doc", Bytes(250000));

            // FileName comes back without its extension, together with the folder and the
            // workflow's patient name.
            Transcription info = Service.Begin_HT_Doc_Download(1);
            Assert.Equal(new object[] { "f1", 250000L, Today, "Pat1" }, new object[] { info.FileName, info.FileSize, info.Folder, info.PatientName });
            Assert.Equal(doc, Pull(p => { DownloadChunk c = Service.Download_HT_Doc_FileChunk(1, p); return Tuple.Create(c.Data, c.EndOfFile); }));
            Assert.Equal(Md5(doc), Service.End_HT_Doc_FileDownload(1));
            // After the transfer a copy of the document sits under TEST_PATH_HT_DOC in the day's
            // folder.
            Assert.Equal(doc, File.ReadAllBytes(ClsConstClass.TEST_PATH_HT_DOC + Today + "/f1.doc"));
        }

        [Fact]
        public void DocumentDownloadAnswersEmptyForAWrongPositionOrNoDownload()
        {
            NewFile(1, ClsConstClass.ReadyFor_QA);
            Put(ClsConstClass.path_ + Today + "/Doc/f1.doc", Bytes(250000));
            Service.Begin_HT_Doc_Download(1);

            // Asking for position Chunk before position 0 has been sent counts as a wrong
            // position, and the transfer ends with no data.
            DownloadChunk skipped = Service.Download_HT_Doc_FileChunk(1, Chunk);
            Assert.True(skipped.EndOfFile);
            Assert.Empty(skipped.Data);
            // Task 2 was never begun, so its chunk is empty and End returns an empty string.
            Assert.Empty(Service.Download_HT_Doc_FileChunk(2, 0).Data);
            Assert.Equal("", Service.End_HT_Doc_FileDownload(2));
        }

        // ---------- 4. HT document upload ----------

        [Fact]
        public void MLSUploadSavesTheDocFinishesTheAllotmentAndSendsTheFileToQA()
        {
            User mls = NewUser(ClsConstClass.MLS);
            NewFile(1, ClsConstClass.ReadyFor_MLS);
            Allot(1, mls.ID);
            byte[] doc = Bytes(250000);
            Assert.True(Service.BeginDocUpload(mls.ID, 1));
            Assert.True(Service.UploadDocChunk(1, Bytes(10), 10));  // left unfinished, then begun again

            // The saved file equals doc alone, so the new BeginDocUpload inside Upload drops the
            // 10 bytes sent before.
            Assert.True(Upload(mls.ID, 1, doc, new Acc()));

            // The document is stored twice: in the day's Doc folder and in an MLS folder named
            // after the user.
            Assert.Equal(doc, File.ReadAllBytes(ClsConstClass.path_ + Today + "/Doc/f1.doc"));
            Assert.Equal(doc, File.ReadAllBytes(ClsConstClass.HTpath_ + Today + "/MLS/" + mls.Name + "/f1.doc"));
            using (var db = Db())
            {
                HomeTran ht = db.HomeTrans.Single();
                // The allotment ends Finished and Over, the workflow moves to ReadyFor_QA with the
                // MLS user recorded and its HomeTrans flag cleared, and Demo's fields replace
                // patient name and MRN, its LC stored as MLSLC.
                Assert.Equal(new int?[] { ClsConstClassHT.HomeTrans_Finished, ClsConstClassHT.HomeTrans_Over }, new[] { ht.Status, ht.Active });
                InhouseWorkFlow flow = db.InhouseWorkFlows.Single();
                Assert.Equal(new int?[] { ClsConstClass.ReadyFor_QA, mls.ID, 0 }, new[] { flow.WorkStatus, flow.MLS, flow.HomeTrans });
                Assert.Equal(new object[] { "New Name", "NEW1", 42.5m }, new object[] { flow.PatientName, flow.MRN, flow.MLSLC });
            }
        }

        [Fact]
        public void UploadMovesTheWorkflowOnByRoleAndFinishedStatus()
        {
            User qa = NewUser(ClsConstClass.QA), qc = NewUser(ClsConstClass.QC);
            NewFile(1, ClsConstClass.ReadyFor_MLS);
            for (long t = 2; t <= 4; t++) NewFile(t, ClsConstClass.ReadyFor_QC, qa: qa.ID);
            Allot(1, qa.ID);
            for (long t = 2; t <= 4; t++) Allot(t, qc.ID);

            // The next stage depends on role and FinishedStatus: the QA upload moves task 1 to
            // ReadyFor_QC, and the QC uploads send 2 to ReadyFor_FR, 3 to ReadyFor_QC2 and 4 to
            // Finished.
            Assert.True(Upload(qa.ID, 1, Bytes(100), new Acc()));
            Assert.True(Upload(qc.ID, 2, Bytes(100), new Acc { FinishedStatus = ClsConstClassHT.File_FR, Grave = 1, Accuracy = 97m }));
            Assert.True(Upload(qc.ID, 3, Bytes(100), new Acc { FinishedStatus = ClsConstClassHT.File_QC2 }));
            Assert.True(Upload(qc.ID, 4, Bytes(100), new Acc { FinishedStatus = 0 }));

            using (var db = Db())
            {
                Assert.Equal(new int?[] { ClsConstClass.ReadyFor_QC, ClsConstClass.ReadyFor_FR, ClsConstClass.ReadyFor_QC2, ClsConstClass.Finished },
                    db.InhouseWorkFlows.OrderBy(x => x.TaskID).Select(x => x.WorkStatus).ToArray());
                FRFileList fr = db.FRFileLists.Single();
                // Only the File_FR upload adds an FR row, pending and under the same file name.
                Assert.Equal(new object[] { 2L, ClsConstClass.FR_Pending, "f2.wav" }, new object[] { fr.TaskID, fr.Status, fr.FileName });
                // Each QC upload writes an audit and the QA upload none; the audit rates the QA
                // user recorded on the workflow, with the grave count and accuracy given in Acc.
                Assert.Equal(new long?[] { 2, 3, 4 }, db.HomeTransAudits.OrderBy(x => x.TaskID).Select(x => x.TaskID).ToArray());
                HomeTransAudit audit = db.HomeTransAudits.Single(x => x.TaskID == 2);
                Assert.Equal(new object[] { qa.ID, qc.ID, ClsConstClass.QA, 1, 97m }, new object[] { audit.UserID, audit.AuditUserID, audit.AuditType, audit.Grave, audit.Accuracy });
                // Only the finished task's Task row turns Ready.
                Assert.Equal(new int?[] { 0, 0, 0, ClsConstClassHT.Ready }, db.Tasks.OrderBy(x => x.TaskID).Select(x => x.status).ToArray());
            }
        }

        [Fact]
        public void UploadIsRefusedForOthersWrongStagesStaleChunksAndWrongHashes()
        {
            User mls = NewUser(ClsConstClass.MLS), other = NewUser(ClsConstClass.MLS);
            NewFile(1, ClsConstClass.ReadyFor_MLS);
            NewFile(2, ClsConstClass.ReadyFor_QC);
            Allot(1, mls.ID);
            Allot(2, mls.ID);

            // BeginDocUpload refuses a user who does not hold the allotment and a task whose stage
            // does not match the MLS user's role.
            Assert.False(Service.BeginDocUpload(other.ID, 1));
            Assert.False(Service.BeginDocUpload(mls.ID, 2));

            Assert.True(Service.BeginDocUpload(mls.ID, 1));
            // Each chunk's end offset must follow the bytes already received: resending with end
            // 10 is refused, and after that even the consistent 20 is refused, so a bad chunk ends
            // the session until BeginDocUpload starts a new one.
            Assert.True(Service.UploadDocChunk(1, Bytes(10), 10));
            Assert.False(Service.UploadDocChunk(1, Bytes(10), 10));
            Assert.False(Service.UploadDocChunk(1, Bytes(10), 20));

            Assert.True(Service.BeginDocUpload(mls.ID, 1));
            Assert.True(Service.UploadDocChunk(1, Bytes(10), 10));
            // A hash of different bytes makes EndDocUpload fail, leaving the allotment Active and
            // the workflow at ReadyFor_MLS.
            Assert.False(Service.EndDocUpload(1, Md5(Bytes(11)), Demo(), new Acc()));
            using (var db = Db())
            {
                Assert.Equal(ClsConstClassHT.HomeTrans_Active, db.HomeTrans.First().Active);
                Assert.Equal(ClsConstClass.ReadyFor_MLS, db.InhouseWorkFlows.First().WorkStatus);
            }
        }

        // ---------- 5. Accuracy report ----------

        [Fact]
        public void AccuracyReportListsTheUsersAuditsOfTheDays()
        {
            User qa = NewUser(ClsConstClass.QA), other = NewUser(ClsConstClass.QA);
            DateTime day = new DateTime(2024, 3, 10);
            foreach (var (user, date, file) in new[] { (qa, day.AddHours(8), "a"), (qa, day.AddDays(1).AddHours(23), "b"), (qa, day.AddDays(-1), "c"), (other, day.AddHours(9), "d") })
                Add(new HomeTransAudit { TaskID = 1, UserID = user.ID, Date = date, FileName = file, Grave = 1, Major = 2, Minor = 3, Accuracy = 98.5m, Comments = "ok", PM_Remarks = "", GM_Approval = "" });

            // The bounds are taken as whole days: a and b are listed although a lies before 12:00
            // on the first day and b is at 23:00 on the last, while c from the day before and the
            // other user's d are not.
            List<AccuracyRpt> report = Service.GetAccuracyReport(qa.ID, day.AddHours(12), day.AddDays(1));

            // Rows are numbered from 1 and dates formatted dd/MM/yyyy.
            Assert.Equal(new[] { "1 a 10/03/2024", "2 b 11/03/2024" }, report.Select(x => x.SLNO + " " + x.FileName + " " + x.Date).OrderBy(x => x));
            Assert.All(report, x => Assert.Equal(new object[] { 1, 2, 3, 98.5m }, new object[] { x.Grave, x.Major, x.Minor, x.Accuracy }));
        }

        // ---------- 6. Themes, version and theme image ----------

        [Fact]
        public void ThemesVersionAndThemeImageTransfer()
        {
            foreach (var name in new[] { "Blue", "Green", "Red" })
                Add(new ThemeHomeTran { ThemeName = name, ImageName = name + ".png", DefaultStatus = name == "Green" ? 1 : 0 });
            Add(new HTVersion { CurrentVersion = 12 });
            User themed = NewUser(ClsConstClass.MLS, theme: 1), plain = NewUser(ClsConstClass.MLS);

            // DefaultThemeID 2 is Green, the second row added, so GetHTThemes(1) returns every
            // theme except Blue, the first.
            Assert.Equal(new[] { "Green", "Red" }, Service.GetHTThemes(1).Select(x => x.ThemeName).OrderBy(x => x));
            HTCurrentVersion version = Service.GetVersion();
            Assert.Equal(new[] { 12, 2 }, new[] { version.CurrentVersion, version.DefaultThemeID });
            // Theme_Applicable is true for a user with Theme 1 and false for Theme 0.
            Assert.True(Service.Theme_Applicable(themed.ID));
            Assert.False(Service.Theme_Applicable(plain.ID));

            byte[] image = Put(ClsConstClassHT.FALCON_THEME + "Green.png", Bytes(250000));
            // These calls send the server's image to the client: BeginImgUpload opens the
            // transfer, UploadImgChunk hands out chunks by position and EndImgUpload compares the
            // hash.
            Assert.True(Service.BeginImgUpload(themed.ID, "Green.png"));
            Assert.Equal(image, Pull(p => { DownloadChunk c = Service.UploadImgChunk(themed.ID, "Green.png", (int)p); return Tuple.Create(c.Data, c.EndOfFile); }));
            Assert.True(Service.EndImgUpload(themed.ID, "Green.png", Md5(image)));
            // A second EndImgUpload fails, as the first one closed the transfer.
            Assert.False(Service.EndImgUpload(themed.ID, "Green.png", Md5(image)));
        }

        [Fact]
        public void ImageAndTemplateDownloadsOfAnExactMultipleOfTheChunkSendTheLastChunk()
        {
            // Both files are two full chunks, so the last chunk must still be sent and end the
            // transfer; user 1 has no User row here and the transfer still succeeds.
            byte[] image = Put(ClsConstClassHT.FALCON_THEME + "Exact.png", Bytes(2 * Chunk));
            byte[] template = Put(ClsConstClass.Template_Path + "Cardio/Exact.doc", Bytes(2 * Chunk));

            Service.BeginImgUpload(1, "Exact.png");
            Assert.Equal(image, Pull(p => { DownloadChunk c = Service.UploadImgChunk(1, "Exact.png", (int)p); return Tuple.Create(c.Data, c.EndOfFile); }));
            Assert.True(Service.EndImgUpload(1, "Exact.png", Md5(image)));

            Assert.Equal(template, DownloadTemplate(1, Service.GetTemplateFileList_().Single()));
        }

        // ---------- 7. Template upload and delete ----------

        [Fact]
        public void FRManagerUploadsATemplateAndDeleteMovesItToTheDeletedFolder()
        {
            User manager = NewUser(ClsConstClass.FRMANAGER);
            byte[] doc = Bytes(250000);
            Assert.True(Service.BeginTemplateUpload(manager.ID));
            Assert.True(Service.UploadTemplateChunk(manager.ID, Bytes(10), 10));  // left unfinished

            // Beginning again drops the 10 stray bytes: the file EndTemplateUpload writes for
            // folder Cardio and name Echo equals doc.
            Assert.True(Service.BeginTemplateUpload(manager.ID));
            Assert.True(Push(doc, (part, end) => Service.UploadTemplateChunk(manager.ID, part, end)));
            Assert.True(Service.EndTemplateUpload(manager.ID, "Cardio", "Echo", Md5(doc)));
            Assert.Equal(doc, File.ReadAllBytes(ClsConstClass.Template_Path + "Cardio/Echo.doc"));

            // Deleting moves the file under Deleted_Template_Path in the same folder, renamed to
            // start with the name and the manager's ID, content unchanged.
            Assert.True(Service.DeleteTemplate(manager.ID, "Cardio", "Echo"));
            Assert.False(File.Exists(ClsConstClass.Template_Path + "Cardio/Echo.doc"));
            string moved = Assert.Single(Directory.GetFiles(ClsConstClass.Deleted_Template_Path + "Cardio"));
            Assert.StartsWith("Echo_" + manager.ID + "_", Path.GetFileName(moved));
            Assert.Equal(doc, File.ReadAllBytes(moved));
        }

        [Fact]
        public void TemplateUploadAndDeleteAreRefusedForOthersWrongHashesOutsidePathsAndMissingFiles()
        {
            User manager = NewUser(ClsConstClass.FRMANAGER), fr = NewUser(ClsConstClass.FR);
            // Only an FRMANAGER may begin or send template chunks; an FR user is refused both.
            Assert.False(Service.BeginTemplateUpload(fr.ID));
            Assert.False(Service.UploadTemplateChunk(fr.ID, Bytes(10), 10));

            Service.BeginTemplateUpload(manager.ID);
            Service.UploadTemplateChunk(manager.ID, Bytes(10), 10);
            // A hash of different bytes and a folder that climbs out of the template root both
            // make EndTemplateUpload fail, and no .doc is left anywhere under Root.
            Assert.False(Service.EndTemplateUpload(manager.ID, "Cardio", "Echo", Md5(Bytes(9))));
            Service.BeginTemplateUpload(manager.ID);
            Service.UploadTemplateChunk(manager.ID, Bytes(10), 10);
            Assert.False(Service.EndTemplateUpload(manager.ID, "../../Escape", "Echo", Md5(Bytes(10))));
            Assert.Empty(Directory.GetFiles(Root, "*.doc", SearchOption.AllDirectories));

            // Deleting a template that does not exist returns false.
            Assert.False(Service.DeleteTemplate(manager.ID, "Cardio", "Missing"));
        }

        // ---------- 8. Template browse and download ----------

        [Fact]
        public void TemplatesAreListedByFolderAndDownloadedInChunks()
        {
            byte[] echo = Put(ClsConstClass.Template_Path + "Cardio/Echo.doc", Bytes(250000));
            Put(ClsConstClass.Template_Path + "Neuro/Sub/EEG.doc", Bytes(10));

            // Folders are listed by path relative to Template_Path with forward slashes, nested
            // ones included and Neuro listed though it holds only a subfolder.
            Assert.Equal(new[] { "Cardio", "Neuro", "Neuro/Sub" }, Service.GetTemplateFolders().Select(x => x.TemplatePath).OrderBy(x => x));
            ClsTemplateFile file = Assert.Single(Service.GetTemplateFileList("Cardio"));
            // Within a folder listing the local path is just the file name, with size and MD5;
            // GetTemplateFileList_ covers every folder with relative paths.
            Assert.Equal(new object[] { "Echo.doc", "Echo.doc", 250000L, Md5(echo) }, new object[] { file.TemplateName, file.TemplateLocalPath, file.FileSize, file.HashCode });
            Assert.Equal(new[] { "Cardio/Echo.doc", "Neuro/Sub/EEG.doc" }, Service.GetTemplateFileList_().Select(x => x.TemplateLocalPath).OrderBy(x => x));

            // User 7 has no User row and still downloads the template.
            Assert.Equal(echo, DownloadTemplate(7, file));
            // A server path outside the template folder is refused at BeginTemplatDownload.
            Assert.False(Service.BeginTemplatDownload(7, "pc", new ClsTemplateFile { TemplateName = "x", TemplateServerPath = "/etc/passwd" }));
        }

        // ---------- helpers ----------

        private byte[] DownloadTemplate(int userId, ClsTemplateFile file)
        {
            // Begins with the listed file, pulls chunks by TemplateName and asserts that End
            // returns the MD5 of the received bytes.
            Assert.True(Service.BeginTemplatDownload(userId, "pc", file));
            byte[] data = Pull(p => { DownloadChunk c = Service.Download_TemplateChunk(userId, file.TemplateName, p); return Tuple.Create(c.Data, c.EndOfFile); });
            Assert.Equal(Md5(data), Service.End_Template_Download(userId, file.TemplateName));
            return data;
        }

        private bool Upload(int userId, int taskId, byte[] doc, Acc acc)
        {
            // The && chain stops at the first failing step, so a refused Begin or chunk skips
            // EndDocUpload and Upload returns false.
            return Service.BeginDocUpload(userId, taskId)
                && Push(doc, (part, end) => Service.UploadDocChunk(taskId, part, end))
                && Service.EndDocUpload(taskId, Md5(doc), Demo(), acc);
        }

        private static HTDemo Demo()
        {
            // The metadata EndDocUpload writes to the workflow; its LC is stored as MLSLC.
            return new HTDemo { PatientName = "New Name", DOB = "02/02/1980", MRN = "NEW1", DictatorInitials = "DR", LC = 42.5m };
        }

        // Sends chunks with the offset of the end of each chunk, as the client does.
        private static bool Push(byte[] data, Func<byte[], int, bool> send)
        {
            // With 250000 bytes the parts are 102400, 102400 and 45200 with end offsets 102400,
            // 204800 and 250000; the first false from send stops the loop.
            for (int pos = 0; pos < data.Length; pos += Chunk)
            {
                byte[] part = data.Skip(pos).Take(Chunk).ToArray();
                if (!send(part, pos + part.Length)) return false;
            }
            return true;
        }

        private static User NewUser(int role, int? htMinutes = null, int theme = 0)
        {
            // Six hex characters of a new GUID keep names apart within a test; the name also names
            // the user's MLS folder.
            return Add(new User { Name = "user" + Guid.NewGuid().ToString("N").Substring(0, 6), Password = "pw", Role = role, HTMinutes = htMinutes, Theme = theme, Status = 0 });
        }

        private static void NewFile(long taskId, int workStatus, int? qa = null, int? qc = null, int audioSeconds = 0)
        {
            // Each task is dated taskId minutes past midnight, so rows differ in time but stay on
            // today.
            DateTime date = DateTime.Today.AddMinutes(taskId);
            Add(new Task { TaskID = taskId, date = date, fileName = "f" + taskId + ".wav", fileSize = 250000, clientNumber = "C1", department = "Dept", status = 0 });
            Add(new InhouseWorkFlow
            {
                TaskID = taskId, Date = date, Folder = Today, FileName = "f" + taskId + ".wav", Duration = 60, Priority = 1,
                PatientName = "Pat" + taskId, MRN = "M" + taskId, DOB = "01/01/1970", DictatorInitials = "DR",
                WorkStatus = workStatus, Inuse = 0, Allotted = 0, AutoSaved = 0, HomeTrans = 0, QA = qa, QC = qc
            });
            // Audio is written only when audioSeconds is positive, so the other files have no WAV
            // on disk.
            if (audioSeconds > 0) Put(ClsConstClass.path_ + Today + "/Audio/f" + taskId + ".wav", Wav(audioSeconds));
        }

        private static HomeTran Allot(long taskId, int userId, int status = 0, int active = 0)
        {
            // The default Status 0 and Active 0 give an allotment that the list and the download
            // accept; tests pass other values for finished or called-back rows.
            return Add(new HomeTran { TaskID = taskId, UserID = userId, Date = DateTime.Today, AllotmentDate = DateTime.Now, Folder = Today, FileName = "f" + taskId + ".wav", Duration = 60, Priority = 1, Status = status, Active = active });
        }

        private static byte[] Put(string path, byte[] data)
        {
            // Creates the directory first so nested paths such as Neuro/Sub can be written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return data;
        }
    }
}
