/*
 * Exercises the model's server operations (sign-in, listing and loading tasks and bugs, attribute
 * edits, promotions, documents, deliveries, native actions, saved settings) against a PlmServer
 * created and started for each test. The constructor points ApplicationSettings at that server and
 * gives the WLM client a new state folder; Dispose signs out and stops the server. LoadModel
 * follows the explorer's refresh: it lists the user's tasks, keeps only bugs tied to an open
 * incident, and loads details in two passes. It then merges incident and family properties into
 * the last bug of each incident.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElveLia;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.WLMModel;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The model's server jobs (WLMModel) against the PLM server replacement, a fresh one per test.
    /// </summary>
    public sealed class WlmModelTests : IDisposable
    {
        /// <summary>
        /// Ids of the server objects that the tests look up in the model.
        /// </summary>
        private const string Task101 = "21504.40330.1.101", Task102 = "21504.40330.1.102", Bug201 = "21504.40330.1.201",
            Bug202 = "21504.40330.1.202", Ir301 = "21504.40330.2.301", Function801 = "21504.40330.5.801";

        private readonly PlmServer.PlmServer _server;

        public WlmModelTests()
        {
            // The shared temp folder must exist before the server and the client state folder are
            // made.
            Assert.NotNull(TestEnvironment.TempFolder);
            _server = new PlmServer.PlmServer(0);
            _server.Start();
            // The sign-in opens the WLM client's session too.
            TestEnvironment.Stub("wlm");
            // WLM_STATE gets a new folder so the client starts without state left by another test.
            Environment.SetEnvironmentVariable("WLM_STATE", TestEnvironment.NewFolder("wlm"));
            // Every model command goes to the address set here.
            ApplicationSettings.ServerName = _server.Address;
        }

        public void Dispose()
        {
            // Logout also closes the client's session, as the sign-out test checks; the server
            // stops after it.
            WlmConnection.Logout();
            _server.Dispose();
        }

        private static WlmObjectManager Model
        {
            get { return WlmObjectManager.Instance; }
        }

        /// <summary>
        /// An object of another type throws InvalidCastException.
        /// </summary>
        private static T Get<T>(string id) where T : WlmObject
        {
            return (T)Model.GetObject(id);
        }

        private void SignIn()
        {
            Assert.True(WlmConnection.Login2("jdoe", "jdoe-pwd", _server.Address).IsSuccess);
        }

        /// <summary>
        /// Signs in and loads the model as the explorer's Refresh does (WLMView's WlmExplorerContentControl).
        /// </summary>
        private List<WlmObject> LoadModel()
        {
            SignIn();
            // The default view is set first because the view in effect decides what wlm_ls_task
            // returns, as the listing test shows with the second view.
            ViewDefinitionManager.Instance.Current = ViewDefinitionManager.Default;
            // Clearing the model makes a repeated LoadModel read the server's current values.
            Model.Clear();
            Assert.True(WlmCommands.wlm_ls_task(new Pno("jdoe", Pno.PnoUser), out var list));
            // && binds tighter than ||, so every non-bug is kept, while a bug stays only if it has
            // a related incident and is not Done.
            foreach (var item in list.Where(o => !(o is WlmBug) || ((WlmBug)o).RelatedIr != null && o.State != "Done"))
                Model.AddOrUpdateObject(item);
            // Two passes, so objects linked in while one pass loads details get their own details
            // on the next. ToList takes a copy because AddOrUpdateObject changes the model while
            // it is walked.
            for (var i = 0; i < 2; ++i)
                foreach (var item in Model.WlmObjectList.Where(x => !x.AllPropertiesLoaded && (x is WlmIncident || x is WlmFunction || x is WlmGenericDocument || x is WlmFamily)).ToList())
                {
                    item.GetDetails(false);
                    Model.AddOrUpdateObject(item);
                }
            // Each incident's last bug takes the incident's properties, then those of the
            // incident's last family if it has one. An incident with no bug is skipped through ?.
            // .
            foreach (var incident in Model.GetObjects<WlmIncident>())
            {
                var bug = incident.Children.OfType<WlmBug>().LastOrDefault();
                bug?.MergePropertiesBetweenDifferentTypes(incident);
                if (incident.Children.OfType<WlmFamily>().Any())
                    bug?.MergePropertiesBetweenDifferentTypes(incident.Children.OfType<WlmFamily>().Last());
            }
            return list;
        }

        [Fact]
        public void SignInAboutAndSignOut()
        {
            // A refused sign-in leaves neither a connection nor a credential.
            Assert.False(WlmConnection.Login2("jdoe", "wrong", _server.Address).IsSuccess);
            Assert.False(WlmCommands.IsConnected);
            Assert.Null(WlmConnection.CurrentCredential);

            SignIn();
            Assert.True(WlmCommands.IsConnected);
            // The credential's Domain holds the server address used at sign-in.
            Assert.Equal(_server.Address, WlmCommands.CurrentCredential.Domain);
            var about = WlmConnection.About();
            Assert.True(about.IsSuccess);
            Assert.Contains("user=\"jdoe\"", about.RequestResult.Content);

            Assert.True(WlmConnection.Logout().IsSuccess);
            Assert.False(WlmCommands.IsConnected);
            Assert.False(WlmConnection.About().IsSuccess);
            // The client's session is closed with the sign-in.
            Assert.False(WlmCommands.WlmListWorkspace("jdoe").IsSuccess);
            // Signing in again brings About back.
            SignIn();
            Assert.True(WlmConnection.About().IsSuccess);
        }

        [Fact]
        public void TheServerFormSignInKeepsOnlyAcceptedIdentifiersAndSignsInAgainAfterASignOut()
        {
            // Login, like Login2, keeps no credential after a refusal and signs in again after
            // Logout.
            Assert.False(WlmConnection.Login("jdoe", "wrong", _server.Address).IsSuccess);
            Assert.Null(WlmConnection.CurrentCredential);
            Assert.True(WlmConnection.Login("jdoe", "jdoe-pwd", _server.Address).IsSuccess);
            Assert.True(WlmConnection.Logout().IsSuccess);
            Assert.True(WlmConnection.Login("jdoe", "jdoe-pwd", _server.Address).IsSuccess);
            Assert.True(WlmConnection.About().IsSuccess);
        }

        [Fact]
        public void AThirdSignInAfterTwoRefusalsSucceeds()
        {
            // Two refusals in a row do not block the next sign-in.
            Assert.False(WlmConnection.Login2("jdoe", "wrong", _server.Address).IsSuccess);
            Assert.False(WlmConnection.Login2("jdoe", "wrong", _server.Address).IsSuccess);
            SignIn();
        }

        [Fact]
        public void ALostSessionIsOpenedAgainAndWithoutSignInGrantTheExplorerIsAskedToClose()
        {
            // Requests sent through CatEventManager are collected; the handler is removed in
            // finally.
            var exits = new List<CATCommands>();
            EventHandler<CatEventArgs> onRequest = (sender, e) => exits.Add(e.CmdId);
            CatEventManager.Instance().CmdRequested += onRequest;
            try
            {
                SignIn();
                // With false the sessions end but the sign-in holds: the first About fails and the
                // second succeeds. With true the sign-in ends too, so About keeps failing and
                // CATExit is requested.
                _server.EndSessions(false);
                Assert.False(WlmConnection.About().IsSuccess);
                Assert.True(WlmConnection.About().IsSuccess);

                _server.EndSessions(true);
                exits.Clear();
                Assert.False(WlmConnection.About().IsSuccess);
                Assert.False(WlmConnection.About().IsSuccess);
                Assert.Contains(CATCommands.CATExit, exits);
            }
            finally
            {
                CatEventManager.Instance().CmdRequested -= onRequest;
            }
        }

        [Fact]
        public void TheUserTasksAndBugsAreListedAndLoadedWithTheirRelatedObjects()
        {
            // The list keeps the server's order: two tasks, then two bugs.
            var list = LoadModel();
            Assert.Equal(new[] { "TSK-101", "TSK-102", "BUG-201", "BUG-202" }, list.Select(o => o.Name));
            var bug = Get<WlmBug>(Bug201);
            Assert.Equal("IR-301", bug.RelatedIr.Name);
            Assert.True(bug.RelatedFamily.IsRegression);
            Assert.Equal("R2025x", bug.ScmLevel);
            Assert.Equal("High", bug.GetAttributeValue("severity"));
            Assert.Equal("ECO-401", Get<WlmBug>(Bug202).RelatedIr.Name);
            Assert.Equal("Parser", Get<WlmFunction>(Function801).Title);

            // The team listing reaches tasks beyond the user's own, and the second view definition
            // lists only TSK-103.
            Assert.True(WlmCommands.wlm_ls_task(new Pno("jdoe", Pno.PnoTeam), out var team));
            Assert.Contains("TSK-104", team.Select(o => o.Name));
            ViewDefinitionManager.Instance.Current = ViewDefinitionManager.Instance.ViewDefinitionList[1];
            Assert.True(WlmCommands.wlm_ls_task(new Pno("jdoe", Pno.PnoUser), out var closed));
            Assert.Equal(new[] { "TSK-103" }, closed.Select(o => o.Name));
        }

        [Fact]
        public void TheDisplayTreeAndTheCommandsOfEachObject()
        {
            LoadModel();
            // ComputeDisplay builds the DisplayChildren tree: project, function, task, delivery,
            // and each bug under its regular object.
            Model.ComputeDisplay();
            var task = Get<WlmTask>(Task101);
            Assert.Contains(Get<WlmFunction>(Function801), Get<WlmProject>("21504.40330.6.901").DisplayChildren);
            Assert.Contains(task, Get<WlmFunction>(Function801).DisplayChildren);
            Assert.Equal(new[] { "DEL-1001" }, task.DisplayChildren.Select(o => o.Name));
            Assert.Contains(Get<WlmBug>(Bug201), Get<WlmRegular>("21504.40330.4.601").DisplayChildren);
            // Ids are sorted before comparing, so the order DisplayChildren gives does not matter.
            Assert.Equal(new[] { "21504.40330.7.711", "21504.40330.8.1002" }, Get<WlmBug>(Bug201).DisplayChildren.Select(o => o.Id).OrderBy(id => id));

            // Commands are filled in by GetDetails(true).
            task.GetDetails(true);
            Assert.Equal(new[] { "Workspace association", "Native commands" }, task.Commands.Select(c => c.Name));
            Assert.Equal("Set Progress", task.Commands[1].Children.Single().Name);
            // Document 711 offers only download, while 712 also offers upload and lock.
            Assert.Equal(new[] { "##DOWNLOADDOC" }, Get<WlmGenericDocument>("21504.40330.7.711").Commands.Select(c => c.Id));
            Assert.Equal(new[] { "##DOWNLOADDOC", "##UPLOADDOC", "##DOCLOCK" }, Get<WlmGenericDocument>("21504.40330.7.712").Commands.Select(c => c.Id));
        }

        [Fact]
        public void AnAttributeIsChangedOnTheServerAlsoThroughTheBugThatBorrowsIt()
        {
            LoadModel();
            var task = Get<WlmTask>(Task102);
            // ModifyAttribute returns 0 when the server takes the change. The values carry &, <,
            // >, quotes and a non-ASCII letter, and a fresh LoadModel reads them back unchanged.
            Assert.Equal(0, task.ModifyAttribute("priority", "1"));
            Assert.Equal(0, task.ModifyAttribute("comment", "Grammar & <lexer> reviewed"));
            Assert.Equal(0, task.ModifyAttribute("title", "Error \"recovery\" après"));
            LoadModel();
            task = Get<WlmTask>(Task102);
            Assert.Equal(new[] { "1", "Grammar & <lexer> reviewed", "Error \"recovery\" après" }, new[] { "priority", "comment", "title" }.Select(task.GetAttributeValue));

            var bug = Get<WlmBug>(Bug201);
            // Severity is borrowed from the incident, so changing it on the bug changes it on
            // RelatedIr too, which is still the same incident.
            Assert.Equal(0, bug.ModifyAttribute("severity", "Low & \"minor\""));
            Assert.Equal("Low & \"minor\"", bug.GetAttributeValue("severity"));
            Assert.Equal("Low & \"minor\"", bug.RelatedIr.GetAttributeValue("severity"));
            Assert.Equal(Ir301, bug.RelatedIr.Id);
            // An update the server does not take (its session and sign-in ended) is reported.
            _server.EndSessions(true);
            // With the session and sign-in ended, the update returns non-zero.
            Assert.NotEqual(0, task.ModifyAttribute("priority", "2"));
        }

        [Fact]
        public void ABorrowedAttributeEditedTwiceReachesTheLenderBothTimes()
        {
            LoadModel();
            var bug = Get<WlmBug>(Bug201);
            foreach (var value in new[] { "Crash on empty input", "Crash on empty or blank input" })
            {
                // The bug's irs_description is stored as the incident's description; the second
                // edit checks that the link still holds after the first.
                Assert.Equal(0, bug.ModifyAttribute("irs_description", value));
                Assert.Equal(value, Get<WlmIncident>(Ir301).GetAttributeValue("description"));
            }
        }

        [Fact]
        public void TheDetailsOfSeveralChildrenAreLoadedAtOnceAsTheSelectionLoadsThem()
        {
            LoadModel();
            var children = Get<WlmTask>(Task101).Children;
            // Details are loaded on several threads at once, as the selection does, and every
            // child must end up with a title.
            System.Threading.Tasks.Parallel.ForEach(children, child => child.GetDetails(true));
            Assert.All(children, child => Assert.NotNull(child.Title));
        }

        [Fact]
        public void TasksArePromotedAndABugStartsTheTechnicalAnalysisOfItsIncident()
        {
            LoadModel();
            var task = Get<WlmTask>(Task102);
            // Promoting the bug moves its incident to Technical Analysis, which shows only after
            // the incident's details are reloaded.
            task.PromoteToAssignedState();
            Assert.Equal("Assigned", task.State);

            var bug = Get<WlmBug>(Bug201);
            bug.PromoteToAssignedState();
            Assert.Equal("Assigned", bug.State);
            bug.RelatedIr.GetDetails(true);
            Assert.Equal("Technical Analysis", bug.RelatedIr.State);

            // A bug without an incident (one of the team's) is promoted all the same.
            Assert.True(WlmCommands.wlm_ls_task(new Pno("jdoe", Pno.PnoTeam), out var team));
            // BUG-203 comes from the team listing and has no incident, yet it still reaches
            // Assigned.
            var alone = team.OfType<WlmBug>().Single(b => b.Name == "BUG-203");
            alone.PromoteToAssignedState();
            alone.GetDetails(true);
            Assert.Equal("Assigned", alone.State);
        }

        [Fact]
        public void TasksAreAssociatedWithTheCurrentWorkspaceAndRemoved()
        {
            LoadModel();
            var task = Get<WlmTask>(Task101);
            // WorkspaceName decides where AddNewTaskToCurrentWs puts the task. The link is kept
            // both on the task and in ApplicationSettings.ListOfWsInfo.
            WsManager.Instance.WorkspaceName = "ws_atlas";
            WsManager.Instance.AddNewTaskToCurrentWs(task);
            Assert.Equal("ws_atlas", task.Workspace.Name);
            Assert.Contains(Task101, ApplicationSettings.ListOfWsInfo.Single(w => w.WsName == "ws_atlas").TaskIdList);
            // With another workspace current, the task's first command offers to open or remove
            // its association with ws_atlas.
            WsManager.Instance.WorkspaceName = "ws_other";
            Assert.Equal(new[] { "Open associated Workspace: ws_atlas", "Remove association with Workspace: ws_atlas" },
                task.Commands[0].Children.Select(c => c.Name));

            // RemoveTask clears the task's workspace and removes its id from the saved list.
            WsManager.Instance.RemoveTask(task);
            Assert.Null(task.Workspace);
            Assert.DoesNotContain(Task101, ApplicationSettings.ListOfWsInfo.Single(w => w.WsName == "ws_atlas").TaskIdList);

            // The workspace tools change the workspace through their event.
            CatEventManager.Instance().SendAfterEvent(new CatAfterEventArgs("ws_atlas", "", CATCommands.CATMsgWorkspaceChanged, 0));
            // Once the workspace-changed event names ws_atlas, the task goes there and not to
            // ws_other, the name set last.
            WsManager.Instance.AddNewTaskToCurrentWs(task);
            Assert.Equal("ws_atlas", task.Workspace.Name);
            Assert.Contains(Task101, ApplicationSettings.ListOfWsInfo.Single(w => w.WsName == "ws_atlas").TaskIdList);
            Assert.DoesNotContain(Task101, ApplicationSettings.ListOfWsInfo.Single(w => w.WsName == "ws_other").TaskIdList);
        }

        [Fact]
        public void DocumentsAreOpenedLockedUnlockedAndUploaded()
        {
            LoadModel();
            var doc = Get<WlmGenericDocument>("21504.40330.7.712");
            // Document files are reached through the document's single father and its title; an
            // unknown title gives null.
            var father = doc.Fathers.Single();
            var file = WlmCommands.wlm_co_doc(father.Id, doc.Title);
            Assert.Equal("The parser turns tokens into a syntax tree.", File.ReadAllText(file));
            Assert.Null(WlmCommands.wlm_co_doc(father.Id, "missing.txt"));

            // The lock state shows only after Update reloads the document.
            Assert.True(WlmCommands.wlm_lock_doc(father.Id, doc.Title));
            doc.Update();
            Assert.True(doc.Locked);
            Assert.True(WlmCommands.wlm_unlock_doc(father.Id, doc.Title));
            doc.Update();
            Assert.False(doc.Locked);

            var upload = Path.Combine(TestEnvironment.NewFolder("upload"), "parser spec v2.txt");
            File.WriteAllText(upload, "Version 2 of the specification");
            // After the upload and a reload of the father, removing the old document object leaves
            // one document named after the uploaded file.
            Assert.True(WlmCommands.wlm_ci_doc(father.Id, doc.Title, upload));
            father.GetDetails(true);
            father.Children.Remove(doc);
            Assert.Equal("parser spec v2.txt", father.Children.OfType<WlmGenericDocument>().Single().Title);
            // With a third argument, the file is downloaded to that path, which is returned.
            var again = WlmCommands.wlm_co_doc(father.Id, "parser spec v2.txt", Path.Combine(TestEnvironment.NewFolder("download"), "v2.txt"));
            Assert.Equal("Version 2 of the specification", File.ReadAllText(again));
            // An upload the server refuses (no such document) fails the check-in.
            Assert.False(WlmCommands.wlm_ci_doc("21504.40330.7.799", doc.Title, upload));
        }

        [Fact]
        public void ADocumentIsCreatedOnAFunctionAndItsFileUploaded()
        {
            LoadModel();
            var function = Get<WlmFunction>(Function801);
            // The document is made with an empty id and tied to the function through RelObject.
            // The creation returns what the server made, whose title keeps the & and quotes.
            var doc = new WlmSpecificationDocument("") { Policy = WlmSpecificationDocument.DocpolicyValue, Title = "Parser errors & \"warnings\"", RelObject = function };
            Model.CreateObjectInEnovia(doc, out var created);
            var result = (WlmSpecificationDocument)created.Single();
            Assert.Equal("Parser errors & \"warnings\"", result.Title);

            var upload = Path.Combine(TestEnvironment.NewFolder("create"), "errors.txt");
            File.WriteAllText(upload, "E001 unexpected end");
            // Uploading to the new document adds a child document named after the file, and the
            // function lists the new document once its details reload.
            WlmCommands.wlm_ci_doc(result.Id, "errors.txt", upload);
            result.GetDetails(true);
            Assert.Equal("errors.txt", result.Children.OfType<WlmSpecificationDocument>().Single().Title);
            function.GetDetails(true);
            Assert.Contains(result, function.Children);
        }

        [Fact]
        public void DeliveriesListTheirFileChanges()
        {
            LoadModel();
            var delivery = Get<WlmTask>(Task101).Children.OfType<WlmDelivery>().Single();
            // SearchForChildren loads the delivery's file changes, in the server's order.
            delivery.SearchForChildren();
            var changes = delivery.Children.OfType<WlmFileChange>().ToList();
            Assert.Equal(new[] { "src/tokenizer.c CHANGE_CONTENT", "src/lexer.h CREATE", "src/old_scanner.c DELETE", "src/legacy DELETE" },
                changes.Select(c => c.Title + " " + c.ModificationType));
            Assert.Equal("CM-501", changes[0].ContentModificationId);
            // The fourth change, a deletion, gets the SOCDeleted icon.
            Assert.Equal("SOCDeleted", changes[3].IconName);
            Assert.Equal(new[] { "atlas_main", "ws_atlas", "ws_atlas.atlas_main.17", "PAR" }, new[] { delivery.Tree, delivery.Workspace, delivery.WorkspaceRevision, delivery.SiteId });
            Assert.Equal(3, changes[0].Commands.Single().Children.Count);
            // A value set under ProfileAttr is read back through Profile.
            delivery.SetAttribute(WlmDelivery.ProfileAttr, "PAR_PROFILE");
            Assert.Equal("PAR_PROFILE", delivery.Profile);

            var old = Get<WlmBug>(Bug201).Children.OfType<WlmDelivery>().Single();
            // Bug201's delivery is not new, and its single file change offers only
            // ##VIEWPROMOTION.
            Assert.False(old.IsNewDelivery);
            old.SearchForChildren();
            Assert.Equal("##VIEWPROMOTION", old.Children.OfType<WlmFileChange>().Single().Commands.Single().Children.Single().Id);
        }

        [Fact]
        public void ARequestThatFailsOrAReplyThatIsNotXmlFailsTheCommand()
        {
            LoadModel();
            // The navigator answers with a page, not XML.
            const string page = "/enovia/common/emxNavigator.jsp";
            // Each call asks for a path that answers with a page instead of XML, so each reports
            // failure; a failed content request gives null.
            Assert.False(WlmCommands.generic_cmd_getAttributes(page, Get<WlmTask>(Task101), out WlmClientOutput _));
            Assert.False(WlmCommands.WlmPost_getChildren(page, "<documents/>", out _));
            Assert.Null(WlmConnection.GetRequestContentAsString("/enovia/rest/adeleinfo/21504.40330.8.1999/minusprogram"));
        }

        [Fact]
        public void NativeActionsAreDescribedAndRun()
        {
            LoadModel();
            var task = Get<WlmTask>(Task101);
            task.GetDetails(true);
            // The task's single URL names a native action with one parameter. Posting
            // percentComplete=80 runs it, and Update reads the new value back.
            var action = WlmObjectActions.GetAction(task.UrlList.Single().Url);
            Assert.Equal("Set the progress of the task", action.Name);
            Assert.Equal("percentComplete", action.ParamList.Single().Name);
            Assert.True(WlmCommands.WlmPost_getAttributes(action.Url + "?percentComplete=80", "", out _));
            task.Update();
            Assert.Equal("80", task.GetAttributeValue("percentComplete"));
        }

        [Fact]
        public void SavedFiltersAreWrittenAndReadBack()
        {
            // The filter is added to the shared settings and written out, then read back through
            // the private static GetFromFile, reached by reflection because it is not public.
            WlmSettings.Instance.Filters.Add(new WlmFilterName("hmaflag", "HMA flag"));
            WlmSettings.Instance.WriteToFile();
            var read = (WlmSettings)typeof(WlmSettings).GetMethod("GetFromFile", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Contains(read.Filters, f => f.InternalName == "hmaflag" && f.DisplayName == "HMA flag");
        }

        [Fact]
        public void AttributesTakeTheirMetadataAndAReplyWithoutValuesKeepsWhatItHas()
        {
            LoadModel();
            var task = Get<WlmTask>(Task102);
            var priority = task.GetAttribute("priority");
            // Each attribute carries display name, editable flag and type besides its value:
            // priority shows 3, is not editable and is typed Int.
            Assert.Equal(new object[] { "3", "Priority", false, AttributeType.Int }, new object[] { priority.DisplayValue, priority.DisplayName, priority.Editable, priority.Type });
            Assert.Equal("Progress (%)", Get<WlmTask>(Task101).GetAttribute("percentComplete").DisplayName);
            Assert.Equal("Waiting for the grammar review", task.GetAttributeValue("comment"));
            Assert.Equal("Comment", task.GetAttribute("comment").DisplayName);
            Assert.Equal(AttributeType.Date, task.GetAttribute("originated").Type);
            Assert.True(Get<WlmGenericDocument>("21504.40330.7.711").GetAttribute("isVersionObject").Hidden);
            Assert.False(task.GetAttribute("pHDType").Editable);
            // comment counts as a sub-node of the task type, while title does not.
            Assert.True(WlmAttributeProp.Instance.IsSubNode("comment", WlmTask.Typename));
            Assert.False(WlmAttributeProp.Instance.IsSubNode("title", WlmTask.Typename));
        }
    }
}
