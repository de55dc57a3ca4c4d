using System.IO;
using System.Linq;
using QuavaNex.VisualStudio.WLMModel;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    public class ModelTests
    {
        public ModelTests()
        {
            WlmObjectManager.Instance.Clear();
        }

        private static WlmObject Item(string type, string id, params string[] attributes)
        {
            var obj = new WlmObject { Type = type, Id = id };
            for (var i = 0; i < attributes.Length; i += 2)
                obj.SetAttribute(attributes[i], attributes[i + 1]);
            return WlmObjectManager.GetSpecializedObject(obj);
        }

        [Fact]
        public void ServerTypesAreReadIntoTheirClasses()
        {
            Assert.IsType<WlmTask>(Item("SOLVETORPrg_Task", "1", "pHDType", "Implementation"));
            Assert.IsType<WlmBug>(Item("SOLVETORPrg_Task", "2", "pHDType", "Fix"));
            Assert.IsType<WlmBug>(Item("DSXWI_Bug", "3"));
            Assert.IsType<WlmWorkspace>(Item("DSXWLM_WS_INFO", "4"));
            Assert.IsType<WlmIncident>(Item("irs", "5"));
            Assert.IsType<WlmFamily>(Item("DSXECR_ECR", "6"));
            Assert.IsType<WlmDelivery>(Item("SOLVETORDel_AdeleInfo", "7"));
            Assert.IsType<WlmFileChange>(Item("Software object change", "8"));
            Assert.IsType<WlmSpecificationDocument>(Item("SOLVETORFun_SpecificationDocument", "9"));
            Assert.IsType<WlmDesignDocument>(Item("SOLVETORFun_DesignDocument", "10"));
            Assert.IsType<WlmFunction>(Item("SOLVETORFun_Function", "11"));
            Assert.IsType<WlmRegular>(Item("SOLVETORRel_Regular", "12"));
            Assert.Equal(typeof(WlmObject), Item("unknown_type", "13").GetType());
        }

        [Fact]
        public void ClientOutputIsReadWithItsDecodedBodyAndError()
        {
            var file = Path.Combine(TestEnvironment.TempFolder, "wlm_out.xml");
            File.WriteAllText(file, "<?xml version=\"1.0\"?><Response result=\"3\"><Body>%3Cws+id%3D%22W1%22%2F%3E</Body>"
                                    + "<Error><Msg intlMessage=\"Workspace is locked\" id=\"E12\"/></Error></Response>");
            var output = new WlmClientOutput();
            Assert.True(output.BuildFromFile(file));
            Assert.Equal(3, output.ReturnCode);
            Assert.Equal("<ws id=\"W1\"/>", output.InnerXml);
            Assert.NotNull(output.Exception);

            File.WriteAllText(file, "<Response><Body/></Response>");
            Assert.False(new WlmClientOutput().BuildFromFile(file));
            Assert.False(new WlmClientOutput().BuildFromFile(file + ".missing"));
        }

        [Fact]
        public void TheDisplayTreeHangsTasksUnderFunctionsAndBugsUnderReleases()
        {
            var manager = WlmObjectManager.Instance;
            var project = Item("SOLVETORPrg_Project", "P1");
            var function = Item("SOLVETORFun_Function", "F1");
            var task = Item("SOLVETORPrg_Task", "T1", "pHDType", "Implementation");
            var delivery = Item("SOLVETORDel_AdeleInfo", "D1");
            task.Children.Add(project);
            task.Children.Add(function);
            task.Children.Add(delivery);
            var bug = Item("DSXWI_Bug", "B1");
            var release = Item("SOLVETORRel_Regular", "R1");
            var incident = Item("incident", "I1");
            incident.Children.Add(bug);
            incident.Children.Add(release);
            manager.AddOrUpdateObject(task);
            manager.AddOrUpdateObject(incident);

            manager.ComputeDisplay();

            Assert.Equal(new[] { "F1" }, manager.GetObject("P1").DisplayChildren.Select(o => o.Id));
            Assert.Equal(new[] { "T1" }, manager.GetObject("F1").DisplayChildren.Select(o => o.Id));
            Assert.Equal(new[] { "D1" }, manager.GetObject("T1").DisplayChildren.Select(o => o.Id));
            Assert.Equal(new[] { "B1" }, manager.GetObject("R1").DisplayChildren.Select(o => o.Id));
            Assert.Equal(new[] { "ref_D1" }, manager.GetObject("D1").DisplayChildren.Select(o => o.Id));
        }

        [Fact]
        public void EachObjectTypeOffersItsCommands()
        {
            var unlocked = Item("Document", "DOC1", "isVersionObject", "True", "locked", "FALSE");
            Assert.Equal(new[] { "##DOWNLOADDOC", "##UPLOADDOC", "##DOCLOCK" }, unlocked.Commands.Select(c => c.Id));
            var locked = Item("Document", "DOC2", "isVersionObject", "True", "locked", "TRUE");
            Assert.Equal("##DOCUNLOCK", locked.Commands.Last().Id);
            Assert.Empty(Item("Document", "DOC3", "isVersionObject", "False").Commands);

            var bug = Item("DSXWI_Bug", "B2", "current", "Assigned");
            var association = bug.Commands.Single();
            Assert.Equal("Workspace association", association.Name);
            Assert.Contains("##ASSOCWS", association.Children.Select(c => c.Id));

            var task = Item("SOLVETORPrg_Task", "T2", "pHDType", "Implementation");
            task.AddUrl("Start", "/enovia/rest/tasks/T2/start");
            Assert.Equal("##DSXNATIVE", task.Commands.Last().Children.Single().Id);
            Assert.Equal("/enovia/rest/tasks/T2/start", task.Commands.Last().Children.Single().Option);
        }
    }
}
