/*
 * Checks the WLM model without a server. Server type names are mapped to model classes, a client
 * output file is parsed into a code, a body and an error, and objects offer commands according to
 * their type and attributes. The constructor empties the shared WlmObjectManager before each test,
 * and Item builds objects through GetSpecializedObject.
 */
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
            // xUnit runs the constructor before every test, so clearing the singleton keeps
            // objects from other tests out.
            WlmObjectManager.Instance.Clear();
        }

        /// <summary>
        /// Attributes are name/value pairs; the returned object's class depends on its Type and,
        /// for some types, on an attribute.
        /// </summary>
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
            // SOLVETORPrg_Task is split by pHDType: Implementation gives a task, and Fix below
            // gives a bug.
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
            // An unknown type stays exactly a WlmObject rather than any subclass.
            Assert.Equal(typeof(WlmObject), Item("unknown_type", "13").GetType());
        }

        [Fact]
        public void ClientOutputIsReadWithItsDecodedBodyAndError()
        {
            var file = Path.Combine(TestEnvironment.TempFolder, "wlm_out.xml");
            // The body is URL-encoded and must come back as decoded XML; result becomes
            // ReturnCode, and an Error element yields an exception.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><Response result=\"3\"><Body>%3Cws+id%3D%22W1%22%2F%3E</Body>"
                                    + "<Error><Msg intlMessage=\"Workspace is locked\" id=\"E12\"/></Error></Response>");
            var output = new WlmClientOutput();
            Assert.True(output.BuildFromFile(file));
            Assert.Equal(3, output.ReturnCode);
            Assert.Equal("<ws id=\"W1\"/>", output.InnerXml);
            Assert.NotNull(output.Exception);

            // A response with no result and an empty body, and a missing file, both make
            // BuildFromFile return false instead of throwing.
            File.WriteAllText(file, "<Response><Body/></Response>");
            Assert.False(new WlmClientOutput().BuildFromFile(file));
            Assert.False(new WlmClientOutput().BuildFromFile(file + ".missing"));
        }

        [Fact]
        public void EachObjectTypeOffersItsCommands()
        {
            // Document commands depend on isVersionObject: a locked version object ends with
            // ##DOCUNLOCK, and a non-version document has none.
            var locked = Item("Document", "DOC2", "isVersionObject", "True", "locked", "TRUE");
            Assert.Equal("##DOCUNLOCK", locked.Commands.Last().Id);
            Assert.Empty(Item("Document", "DOC3", "isVersionObject", "False").Commands);

            // An assigned bug offers one command, a group named Workspace association whose
            // children include ##ASSOCWS.
            var bug = Item("DSXWI_Bug", "B2", "current", "Assigned");
            var association = bug.Commands.Single();
            Assert.Equal("Workspace association", association.Name);
            Assert.Contains("##ASSOCWS", association.Children.Select(c => c.Id));

            var task = Item("SOLVETORPrg_Task", "T2", "pHDType", "Implementation");
            // A URL added to a task shows up as the single ##DSXNATIVE child of its last command,
            // with the URL as its option.
            task.AddUrl("Start", "/enovia/rest/tasks/T2/start");
            Assert.Equal("##DSXNATIVE", task.Commands.Last().Children.Single().Id);
            Assert.Equal("/enovia/rest/tasks/T2/start", task.Commands.Last().Children.Single().Option);
        }
    }
}
