/*
 * Tests the user settings store, the compare-tool setting that switches store with the session
 * mode, error reporting into the XML log, temp-file and download helpers, file-name parts and date
 * conversion. Settings live in the file given by CatToolServices.UserSettingsPath under
 * TestEnvironment.Root. ModalWatcher collects the message boxes the code shows so that the tests
 * can check their text.
 */
using System;
using System.IO;
using System.Linq;
using ElveLia;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Rfl.Package.OptionPages;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    public class ElveLiaTests
    {
        public ElveLiaTests()
        {
            // Reading TempFolder first makes sure the run's settings and temp folder exist before
            // any test writes to them.
            Assert.NotNull(TestEnvironment.TempFolder);
        }

        [Fact]
        public void SettingsAreSavedInTheUserFileAndReadBack()
        {
            // Each setter saves at once: the file read below already holds the server name, with
            // no explicit save call.
            ApplicationSettings.ServerName = "http://127.0.0.1:8123";
            var ws = new WsInfo { WsName = "WS_A" };
            ws.TaskIdList.Add("T1");
            ApplicationSettings.ListOfWsInfo = new System.Collections.Generic.List<WsInfo> { ws };

            var file = CatToolServices.UserSettingsPath("SolveTorRnD.xml");
            // The settings file lies under the test root, so the writes stay inside it.
            Assert.StartsWith(TestEnvironment.Root, file);
            Assert.Contains("<ServerName>http://127.0.0.1:8123</ServerName>", File.ReadAllText(file));

            var read = UserSettings.GetFromFile();
            Assert.Equal("http://127.0.0.1:8123", read.ServerName);
            Assert.Equal(TestEnvironment.TempFolder, read.TempFolder);
            Assert.Equal(new[] { "T1" }, read.ListOfWsInfo.Single(w => w.WsName == "WS_A").TaskIdList);
        }

        [Fact]
        public void AnUnreadableSettingsFileIsKeptAsOldAndTheDefaultsAreUsed()
        {
            var file = CatToolServices.UserSettingsPath("SolveTorRnD.xml");
            // The file is saved here and written back in finally, because the test first corrupts
            // it and then has it renamed away.
            var saved = File.ReadAllText(file);
            try
            {
                File.WriteAllText(file, "<UserSettings><Timeout>not a number");
                var read = UserSettings.GetFromFile();
                // A truncated file cannot be parsed. GetFromFile falls back to the defaults (a
                // Timeout of 60000), renames the bad file to .old and leaves no settings file in
                // its place.
                Assert.Equal(60000, read.Timeout);
                Assert.False(File.Exists(file));
                Assert.Equal("<UserSettings><Timeout>not a number", File.ReadAllText(file + ".old"));
            }
            finally
            {
                File.WriteAllText(file, saved);
            }
        }

        [Fact]
        public void TheCompareToolComesFromTheStoreOfTheSessionMode()
        {
            try
            {
                // When not standalone, DiffToolOption has its default argument pattern and
                // DiffTool writes to the hosted Settings.Default.comparisonTool. When standalone,
                // DiffTool goes to the XML file. Switching back reads the hosted value again, so
                // the two stores never mix.
                SessionInfo.StandAlone = false;
                Assert.Equal("%MOD% %ORIG%", ApplicationSettings.DiffToolOption);
                ApplicationSettings.DiffTool = "hosted-diff";
                Assert.Equal("hosted-diff", QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.comparisonTool);

                SessionInfo.StandAlone = true;
                ApplicationSettings.DiffTool = "standalone-diff";
                Assert.Equal("standalone-diff", ApplicationSettings.DiffTool);
                Assert.Contains("<DiffTool>standalone-diff</DiffTool>", File.ReadAllText(CatToolServices.UserSettingsPath("SolveTorRnD.xml")));

                SessionInfo.StandAlone = false;
                Assert.Equal("hosted-diff", ApplicationSettings.DiffTool);
            }
            finally
            {
                // SessionInfo.StandAlone is static, so it is reset even if an assertion fails.
                SessionInfo.StandAlone = false;
            }
        }

        [Fact]
        public void WithoutAConfiguredCompareToolTheUserIsToldWhereToSetOne()
        {
            ApplicationSettings.DiffTool = "";
            using (var watcher = new ModalWatcher())
            {
                // The options page shows the stored value, with no search.
                var options = (SolveTorRnDViewOptions)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SolveTorRnDViewOptions));
                // The constructor never ran on this object, so its finalizer is suppressed.
                GC.SuppressFinalize(options);
                // The options page reads the empty value silently. Reading
                // ApplicationSettings.DiffTool afterwards is what shows the "Compare tool not
                // found" message.
                Assert.Equal("", options.CompareTool);
                Assert.Empty(watcher.Messages);
                Assert.Equal("", ApplicationSettings.DiffTool);
                Assert.Contains(watcher.Messages, m => m.StartsWith("Compare tool not found"));
            }
        }

        [Fact]
        public void AReportedExceptionIsWrittenToTheLogWithTheHistories()
        {
            var logFile = Path.Combine(TestEnvironment.TempFolder, "SolveTorRnDLog.xml");
            // The request history and the command placed first in CommandList must both appear in
            // the log. The command's angle brackets are expected to be escaped in the XML.
            Log.HistoryLog("req", "/enovia/rest/tasks");
            var command = new CatDosCommand("SCM", "adl_ls_ws", "") { Summary = "adl_ls_ws <done>" };
            CatToolServices.Instance.CommandList.Insert(0, command);

            using (var watcher = new ModalWatcher())
            {
                // The report shows the exception's message exactly once and writes it, together
                // with the histories, to the log in TempFolder.
                Log.MessageNReportLog(new InvalidOperationException("The tree is locked"));
                Assert.Equal(new[] { "The tree is locked" }, watcher.Messages);
            }

            var log = File.ReadAllText(logFile);
            Assert.Contains("<req>/enovia/rest/tasks</req>", log);
            Assert.Contains("<Message>The tree is locked</Message>", log);
            Assert.Contains("adl_ls_ws &lt;done&gt;", log);
            CatToolServices.Instance.CommandList.Remove(command);
        }

        [Fact]
        public void AFilteredMessageIsNotReported()
        {
            var logFile = Path.Combine(TestEnvironment.TempFolder, "SolveTorRnDLog.xml");
            // The log is deleted first so that its absence proves the filtered message wrote
            // nothing.
            File.Delete(logFile);
            Log.SilentReport(new Exception("Invalid password for user"));
            Assert.False(File.Exists(logFile));
        }

        [Fact]
        public void TempNamesTakeTheFirstFreeIndexAndFoldersAreCreated()
        {
            // Names take the first free index: note0.txt and then note1.txt. Backslashes are
            // replaced only so that the paths compare on this platform.
            var first = Utility.WriteStringToFile("one", "note", ".txt");
            var second = Utility.WriteStringToFile("two", "note", ".txt");
            Assert.Equal(Path.Combine(TestEnvironment.TempFolder, "note0.txt"), first.Replace('\\', '/'));
            Assert.Equal(Path.Combine(TestEnvironment.TempFolder, "note1.txt"), second.Replace('\\', '/'));
            Assert.Equal("two", File.ReadAllText(second));

            var folder = Utility.GetTempFolderName("docs");
            Assert.True(Directory.Exists(folder));
            // Two calls with the same stem give two different folders, and each one is created.
            Assert.NotEqual(folder, Utility.GetTempFolderName("docs"));
        }

        [Fact]
        public void ADownloadOverAFileInUseIsComparedWithThatFile()
        {
            // The ':' of a drive makes the download's temp name a sibling of the file, as on Windows.
            var file = Path.Combine(TestEnvironment.NewFolder("C:"), "spec.txt");
            File.WriteAllText(file, "old");
            // Because the file stays open with FileShare.Read, writing over it fails.
            // WriteStreamToFile then saves the download elsewhere, tells the user, and returns the
            // path it actually wrote.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var watcher = new ModalWatcher())
            {
                var saved = Utility.WriteStreamToFile(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("new")), file);
                Assert.StartsWith("Another file with the same name", watcher.Messages.Single());
                Assert.Equal("new", File.ReadAllText(saved));
            }
        }

        [Fact]
        public void FileNamePartsIgnoreTheDotsOfFolders()
        {
            // The extension is taken only after the last separator of either kind, so the dot in
            // Mod.m is ignored. A name with no dot gives null rather than an empty string, and its
            // name without extension is the whole name.
            Assert.Equal(".cpp", Utility.GetFileExtension(@"Fw\Mod.m\src\main.cpp"));
            Assert.Null(Utility.GetFileExtension("Fw/Mod.m/src/Makefile"));
            Assert.Equal("Makefile", Utility.GetFileNameWithoutExtension("Fw/Mod.m/src/Makefile"));
        }

        [Fact]
        public void DatesAreWrittenAndReadInTheServerFormat()
        {
            // DateTime2String writes a local time together with its UTC offset. String2DateTime
            // keeps only the date and drops the time of day.
            Assert.Equal("2015-03-14T01:00:00+01:00", TimeConversions.DateTime2String(new DateTime(2015, 3, 14, 10, 0, 0)));
            Assert.Equal(new DateTime(2015, 3, 14), TimeConversions.String2DateTime("2015-03-14T10:00:00"));
        }
    }
}
