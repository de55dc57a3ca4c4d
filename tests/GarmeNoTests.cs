/*
 * Exercises the source-code-management commands end to end: each test builds deliveries and file
 * changes in the shared WlmObjectManager, runs a command of ScmEndUserCommands or ScmController,
 * and checks what the user would see. The static constructor prepares the process once. It selects
 * the LOCAL profile, creates a user folder with an admin subfolder, and writes a shell script that
 * acts as the diff tool and records the contents of its arguments. Before each test, the instance
 * constructor points the application's diff tool at that script. Diff clears the record, runs a
 * command under a ModalWatcher whose Messages must stay empty, then polls for the record, so the
 * compared file contents come back in the order the tool got them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ElveLia;
using GarmeNo;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.WLMModel;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The source-code-management commands as the explorer calls them, on the ADL stand-in
    /// (stubs/adl) and its data file, in the workspace of the site's profile (TCK_NAME).
    /// </summary>
    public class GarmeNoTests
    {
        /// <summary>
        /// Folder of the adl stub; the site-list test copies its adl_data.json to make data that
        /// answers another site.
        /// </summary>
        private static readonly string Stubs = TestEnvironment.Stub("adl");
        /// <summary>
        /// Path of the script written by the static constructor; Diff reads its record at this path
        /// with .out appended.
        /// </summary>
        private static readonly string DiffScript = Path.Combine(TestEnvironment.Root, "diff.sh");

        static GarmeNoTests()
        {
            // Runs once per process, before any test, so every lookup below uses the LOCAL profile
            // that FileChange also writes as siteId and location prefix.
            Environment.SetEnvironmentVariable("TCK_NAME", "LOCAL");
            // A folder from NewFolder, with an admin subfolder created in it, becomes
            // ADL_USER_PATH for the rest of the process.
            var adlUserPath = TestEnvironment.NewFolder("adl_user");
            Directory.CreateDirectory(Path.Combine(adlUserPath, "admin"));
            Environment.SetEnvironmentVariable("ADL_USER_PATH", adlUserPath);
            // The diff tool records the contents of the files it is given, in order.
            File.WriteAllText(DiffScript, "#!/bin/sh\nfor f in \"$@\"; do cat \"$(printf %s \"$f\" | tr '\\\\' /)\"; echo '<end>'; done > \"$0.tmp\" && mv \"$0.tmp\" \"$0.out\"\n");
            // The script writes to a .tmp file and renames it to .out only when done, so the
            // polling in Diff never reads a partial record. Its tr call turns backslashes into
            // slashes so that Windows-style paths open. chmod sets the execute bit, and
            // WaitForExit makes sure that is done before any test starts the tool.
            Process.Start("chmod", "+x " + DiffScript).WaitForExit();
        }

        public GarmeNoTests()
        {
            // Each test expects the default %MOD% %ORIG%, so the modified file is passed before
            // the original; Diff keeps that order when it quotes them, and the arrays it returns
            // follow it.
            Assert.Equal("%MOD% %ORIG%", ApplicationSettings.DiffToolOption);
            // Set in the instance constructor because xUnit builds a new instance for every test.
            ApplicationSettings.DiffTool = DiffScript;
        }

        /// <summary>
        /// Attributes come as name/value pairs, so an odd count throws IndexOutOfRangeException on
        /// the last name; the cast throws InvalidCastException unless the object the manager
        /// returns is a T.
        /// </summary>
        private static T Add<T>(string type, string id, params string[] attributes) where T : WlmObject
        {
            var obj = new WlmObject { Type = type, Id = id };
            for (int i = 0; i < attributes.Length; i += 2)
                obj.SetAttribute(attributes[i], attributes[i + 1]);
            return (T)WlmObjectManager.Instance.AddOrUpdateObject(obj);
        }

        /// <summary>
        /// A file change of the delivery of revision USER1.T1.rev, whose children are loaded.
        /// </summary>
        private static WlmFileChange FileChange(string rev, string path, string softId, string changeId)
        {
            // A new GUID in N format (32 hex digits, no dashes) gives each call its own ids, so
            // objects from different calls never share an id in the shared manager.
            var id = Guid.NewGuid().ToString("N");
            // The title embeds the revision, e.g. rev "2" gives DEL.USER1.T1.2; the delivery id is
            // D plus the GUID and the change id C plus the same GUID.
            var delivery = Add<WlmDelivery>(WlmDelivery.Typename, "D" + id, "title", "DEL.USER1.T1." + rev,
                "siteId", "LOCAL", "location", "LOCAL.USER1", "MinusProgramLoaded", "1");
            // changeId goes in unchanged, so an empty string gives an empty ContentModId, which
            // one test uses to reach NocontentmodifExc.
            var change = Add<WlmFileChange>(WlmFileChange.Typename, "C" + id, "title", path, "SoftId", softId,
                "ContentModId", changeId, "Modification type", "CHANGE_CONTENT");
            // Tests later reach this delivery from the change as change.Fathers[0].
            delivery.Children.Add(change);
            return change;
        }

        /// <summary>
        /// Runs the command and returns the contents of the files the diff tool was started on.
        /// </summary>
        private static string[] Diff(Action command)
        {
            var record = DiffScript + ".out";
            // Removing the old record first lets the polling below tell this command's record from
            // the one a previous call left.
            File.Delete(record);
            // Mono splits the arguments as a shell does: Windows paths keep their backslashes in quotes.
            var settings = QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default;
            settings["comparisonToolOptions"] = "\"%MOD%\" \"%ORIG%\"";
            try
            {
                using (var watcher = new ModalWatcher())
                {
                    command();
                    // Any message the command raises fails the test, because the diff is expected
                    // to start without an error.
                    Assert.Empty(watcher.Messages);
                }
            }
            finally
            {
                // Restored even when the command or the assertion throws, so later tests see the
                // unquoted form.
                settings["comparisonToolOptions"] = "%MOD% %ORIG%";
            }
            // The tool may still be running when the command returns, so the record is polled up
            // to 100 times at 100 ms, about 10 seconds; if it never appears, ReadAllText throws
            // FileNotFoundException.
            for (int i = 0; i < 100 && !File.Exists(record); i++)
                Thread.Sleep(100);
            // Splitting on the marker and newline the script writes after each file, with
            // RemoveEmptyEntries dropping the empty piece after the last marker, turns two files
            // into two strings, each keeping its own trailing newline.
            return File.ReadAllText(record).Split(new[] { "<end>\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Both changes are to SO_MAIN, and only the delivery revision in the title differs. The
        /// first path uses a backslash and the second a slash.
        /// </summary>
        [Fact]
        public void ViewOriginalPromotionComparesTheFileBeforeAndAfterItsPromotion()
        {
            // Collected by DEV at its revision 3: the original is DEV's revision 2.
            Assert.Equal(new[] { "int main() { return 1; }\n", "int main() { return 0; }\n" },
                Diff(() => ScmEndUserCommands.ViewOriginalPromotion(FileChange("2", @"src\main.c", "SO_MAIN", "CHG_0002"))));
            // Still waiting for DEV2: the original is DEV2's last revision.
            Assert.Equal(new[] { "int main() { return 2; }\n", "int main() { return 0; }\n" },
                Diff(() => ScmEndUserCommands.ViewOriginalPromotion(FileChange("3", "src/main.c", "SO_MAIN", "CHG_0003"))));
        }

        /// <summary>
        /// The release R1 is reached through bug, incident and regular. With USER1 and level R1 the
        /// promotion target is DEV, as the promotion-target test asserts, so the file is compared
        /// with DEV's.
        /// </summary>
        [Fact]
        public void ViewCurrentDifferencesComparesWithTheWorkspaceTheDeliveryPromotesTo()
        {
            var change = FileChange("3", "src/main.c", "SO_MAIN", "CHG_0003");
            var id = change.Id;
            var bug = Add<WlmBug>(WlmBug.Typename, "B" + id);
            var incident = Add<WlmIncident>(WlmIncident.Typename, "I" + id);
            var regular = Add<WlmRegular>(WlmRegular.Typename, "G" + id);
            regular.Children.Add(Add<WlmRelease>(WlmRelease.Typename, "L" + id, "name", "R1"));
            incident.Children.Add(regular);
            bug.Children.Add(incident);
            // change.Fathers[0] is the delivery FileChange created, so the bug ties that delivery
            // to the same release chain.
            bug.Children.Add(change.Fathers[0]);

            Assert.Equal(new[] { "int main() { return 2; }\n", "int main() { return 1; }\n" },
                Diff(() => ScmEndUserCommands.ViewCurrentDifferences(change)));
        }

        /// <summary>
        /// Checks a delivery and a single change against valid and unknown workspaces; the results
        /// arrive as messages in call order and the progress as status events.
        /// </summary>
        [Fact]
        public void CheckIfAvailableTellsWhetherTheChangesAreInTheWorkspace()
        {
            var change = FileChange("2", "src/main.c", "SO_MAIN", "CHG_0002");
            var delivery = change.Fathers[0];
            var statuses = new List<string>();
            InfoStatusChangeEventHandler onStatus = (sender, e) => statuses.Add(e.Text);
            // The handler is attached to the static event only for these checks and removed below,
            // so later tests do not add to this list.
            SolveTorInfo.ChangeInfoStatus += onStatus;
            using (var watcher = new ModalWatcher())
            {
                ScmEndUserCommands.CheckIfAvailable(delivery, "DEV");
                ScmEndUserCommands.CheckIfAvailable(delivery, "INTEG");
                ScmEndUserCommands.CheckIfAvailable(delivery, "NOPE");
                ScmEndUserCommands.CheckIfAvailable(change, "USER1");
                ScmEndUserCommands.CheckIfAvailable(change, "DEV2");
                Assert.Equal(new[]
                {
                    "All changes are included in the DEV workspace", "src/main.c file changes are not included in INTEG",
                    "NOPE is a not a valid workspace name", "Change is included in USER1", "Change is not included in DEV2"
                }, watcher.Messages);
            }
            SolveTorInfo.ChangeInfoStatus -= onStatus;
            Assert.Contains("Checking that src/main.c change is included in DEV...", statuses);
            // Running the checks leaves the delivery's profile attribute set to LOCAL, the profile
            // TCK_NAME selects.
            Assert.Equal("LOCAL", delivery.GetAttributeValue(WlmDelivery.ProfileAttr));
        }

        [Fact]
        public void ThePromotionTargetFollowsTheLevelsAndCertificationOfTheWorkspaces()
        {
            // Profile is set explicitly so that these lookups use the LOCAL workspaces whatever
            // ran before.
            ScmController.Profile = "LOCAL";
            Assert.False(ScmController.IsWsaBsf("USER1", "T1"));
            Assert.True(ScmController.IsWsaBsf("DEV", "T1"));
            // USER1 promotes to DEV (level R1) and DEV2 (level R2), both certified.
            Assert.Equal("DEV", ScmController.GetWsTo("USER1", "R1", "T1"));
            Assert.Equal("DEV2", ScmController.GetWsTo("USER1", "R2", "T1"));
            // No target takes R9 and USER1 has no children: its father is the default.
            Assert.Equal("DEV", ScmController.GetWsTo("USER1", "R9", "T1"));
            // DEV promotes nowhere: its certified father INTEG takes any level.
            Assert.Equal("INTEG", ScmController.GetWsTo("DEV", "R2", "T1"));
        }

        /// <summary>
        /// CHG_0005 is baselined in T1, so the command reports the ADLCMD 0311 error. An empty
        /// content id gives the second message, NocontentmodifExc.
        /// </summary>
        [Fact]
        public void ABaselinedChangeIsLookedUpAgainOnTheFatherRevisionAndItsErrorShown()
        {
            using (var watcher = new ModalWatcher())
            {
                ScmEndUserCommands.ViewOriginalPromotion(FileChange("3", "src/util.c", "SO_UTIL", "CHG_0005"));
                ScmEndUserCommands.ViewOriginalPromotion(FileChange("3", "src/util.c", "SO_UTIL", ""));
                Assert.Equal(2, watcher.Messages.Count);
                Assert.Contains("ADLCMD - 0311 The software object change CHG_0005 is baselined in the tree T1", watcher.Messages[0]);
                Assert.Equal(ScmController.NocontentmodifExc, watcher.Messages[1]);
            }
            // The lookup on tree T1 is also written to the log file in the temp folder.
            Assert.Contains("<OriginalDeliveryTree>T1</OriginalDeliveryTree>",
                File.ReadAllText(Path.Combine(TestEnvironment.TempFolder, "SolveTorRnDLog.xml")));
        }

        [Fact]
        public void AnEmptySiteListIsRestoredFromTheDefaultFileWithTheSitesTheToolsConfirm()
        {
            var userFile = CatToolServices.UserSettingsPath("SolveTorSites.xml");
            // The unclosed list holds no site, which starts the restore from the default file.
            File.WriteAllText(userFile, "<SolveTorSiteList><SiteList>");
            // Clearing the private static _instance makes the next Instance access build the list
            // again from the file.
            typeof(SolveTorSiteList).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var elsewhere = Path.Combine(TestEnvironment.Root, "elsewhere.json");
            // The copy reads ELSEWHERE where the stub data has LOCAL as its id, so the tools
            // report a different site.
            File.WriteAllText(elsewhere, File.ReadAllText(Path.Combine(Stubs, "adl_data.json")).Replace("\"id\": \"LOCAL\"", "\"id\": \"ELSEWHERE\""));
            using (var watcher = new ModalWatcher())
            {
                // The tools of the LOCAL profile answer another site: the site is dropped.
                Environment.SetEnvironmentVariable("ADL_DATA", elsewhere);
                // The restore keeps only sites the tools confirm; none is confirmed here, so no
                // SolveTorSite is written back.
                Assert.Null(SolveTorSiteList.Instance.GetProfileFromSiteName("LOCAL"));
                Assert.DoesNotContain("<SolveTorSite>", File.ReadAllText(userFile));
                // With ADL_DATA cleared, the stub data is read again and LOCAL is confirmed; the
                // list is still empty, so it is restored a second time, which gives the two
                // messages.
                Environment.SetEnvironmentVariable("ADL_DATA", null);
                Assert.Equal("LOCAL", SolveTorSiteList.Instance.GetProfileFromSiteName("LOCAL"));
                Assert.Equal(2, watcher.Messages.Count(m => m == "No site in your site list... Restoring your site list"));
            }
            Assert.Contains("<_id>LOCAL</_id>", File.ReadAllText(userFile));
        }
    }
}
