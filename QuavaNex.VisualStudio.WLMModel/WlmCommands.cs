using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml;
using QuavaNex.VisualStudio.Common.Foundation.Services;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;
using ElveLia;


namespace QuavaNex.VisualStudio.WLMModel
{
    public static class WlmCommands
    {
        // ***********************       Constants          ***************************
        private const string CommandCategory = "ALM";
        // ***********************       Private fields     ***************************
        private static IFileService _fileService;
        private static NetworkCredential _currentCredential;
  

        public static IFileService FileService
        {
            get
            {
                if (_fileService == null)
                    _fileService = new FileService();
                return _fileService;
            }
        }

        public static NetworkCredential CurrentCredential
        {
            get => _currentCredential;
            internal set => _currentCredential = value;
        }

        public static bool IsConnected
        {
            get { return (CurrentCredential != null); }
        }


        private static bool IsUrl(string url)
        {
            return url.StartsWith("/");

        }

       private static XmlDocument XmlDoc(string cmd, out WlmClientOutput wlmClientOutput, out string cmdTrace, out string headers, string description)
        {
            wlmClientOutput = null;
            var xmlResult = new XmlDocument { XmlResolver = null };
            cmdTrace = "";
            if (IsUrl(cmd))
            {
                var xml = WlmConnection.Get(cmd, null, out headers);
                if(xml != null && xml.Contains("Service Temporarily Unavailable"))
                {
                    Utility.ShowMessageBox("Server Temporarily Unavailable");
                    return null;
                }
                if (null == xml) return null;
                try { xmlResult.LoadXml(xml); }
                catch (XmlException) { return null; }
            }
            else
            {
                headers = "";
                // A command of the WLM command-line client: it runs in the tool services' shell
                // and writes its output file, whose body is the XML returned.
                var outputFile = FileService.GetRandomFileName("xml");
                var command = new CatDosCommand(CommandCategory, BuildCommandText(cmd, new string[0], outputFile), description);
                var exitCode = CatToolServices.Instance.ExecuteDosCommand(command);
                cmdTrace = command.Trace.ToString();
                wlmClientOutput = new WlmClientOutput();
                var read = wlmClientOutput.BuildFromFile(outputFile);
                File.Delete(outputFile);
                if (exitCode != 0 || !read)
                    return null;
                if (!string.IsNullOrEmpty(wlmClientOutput.InnerXml))
                    xmlResult.LoadXml(wlmClientOutput.InnerXml);
            }

            return xmlResult;

        }

        private static void CheckNonEmptyArgs(params string[] args) {
            if (Log.Debug == 0)
                return;
            for (var i = 0; i < args.Length; ++i)
                if (String.IsNullOrEmpty(args[i]))
                {
                    var stackFrame = new StackFrame(1);
                    var method = stackFrame.GetMethod();
                    if (null == method)
                        return;
                    var type = method.DeclaringType;
                    if (null == type)
                        return;
                    var typeName = type.Name;

                    var methodName = method.Name;
                    throw new Exception("Argument number " + i + " in " + typeName + "::" + methodName + " is null or empty");
                }
        }

        private static void XmlParsingInternal(ref WlmObject wlmObj, XmlNode node)
        {
            if(wlmObj == null || node == null)
                return;
            if (node.Attributes == null)
                return;

            var key = wlmObj.Key;
            var objType = wlmObj.Type;
            foreach (XmlAttribute attribute in node.Attributes)
                wlmObj.SetAttribute(attribute.Name, attribute.Value);
            //Since getAttributes returns a false ouid (last revision), get back at least the ouid to put back to wlmObj.Attributes
            if (!String.IsNullOrEmpty(key))
                Debug.Assert(wlmObj.Key == key);

            foreach (XmlNode childNode in node.ChildNodes) {
                if (childNode.Attributes != null && (childNode.Attributes["id"] != null || childNode.Attributes["taskId"] != null)) {
                    var obj = new WlmObject();
                    XmlParsingInternal(ref obj, childNode);
                    if (String.IsNullOrEmpty(obj.Type))
                        obj.Type = childNode.Name;
                    wlmObj.Children.Add(WlmObjectManager.GetSpecializedObject(obj));
                }
                else
                {
                    if (childNode.Attributes == null || childNode.Attributes.Count == 0)
                    {
                        wlmObj.SetAttribute(childNode.Name, childNode.InnerText);
                    }
                    else
                    {
                        var valueAttr = childNode.Attributes["value"];
#if DEBUG
                        Debug.WriteLineIf(valueAttr == null, "Missing attribute \"value\" on node: " + childNode.OuterXml);
#endif
                        var value = valueAttr != null ? valueAttr.Value : string.Empty;
                        var intlValueAttr = childNode.Attributes["intlValue"];
#if DEBUG
                        Debug.WriteLineIf(intlValueAttr == null, "Missing attribute \"intlValue\" on node: " + childNode.OuterXml);
#endif
                        var intlValue = intlValueAttr != null ? intlValueAttr.Value : null;
                        var displayName = WlmAttributeProp.Instance.GetDisplayName(childNode.Name, wlmObj.Type);
                        var wlmAttrList = new List<WlmAttribute>();
                        wlmObj.SetAttribute(childNode.Name, displayName, value, intlValue, wlmAttrList);
                    }
                }
            }
        }

        private static string BuildAddress(string userName, string password, string domain)
        {
            var uri = new System.Uri(domain, System.UriKind.Absolute);
            return string.Format("{0}://{1}:{2}@{3}{4}", uri.Scheme, userName, password, uri.Host, uri.AbsolutePath);
        }

        private static string BuildCommandText(string commandRoot, IEnumerable<string> commandArguments,
                                               string outputFilePath)
        {
            var commandText = new StringBuilder(commandRoot);

            foreach (var commandArgument in commandArguments)
            {
                commandText.Append(' ').Append(commandArgument);
            }

            commandText.Append(' ').AppendFormat("-xml -o \"{0}\"", outputFilePath).Append(' ').
                AppendFormat(Log.Debug > 0 ? "-d" : "").Append(' ').AppendFormat(" && SET");


            var result = commandText.ToString();
            return result;
        }

        // ******************       Private helpers ***********************

        private static bool generic_cmd_getChildren(string cmd, out List<WlmObject> objectList, string description = "")
        {
            objectList = new List<WlmObject>();
            WlmClientOutput wlmClientOutput;

            var xmlDoc = XmlDoc(cmd, out wlmClientOutput, out string cmdTrace, out string _, description);

            if (null == xmlDoc) return false;
            try {
                if (xmlDoc.DocumentElement != null)
                    foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes) {
                        var obj = new WlmObject();
                        XmlParsingInternal(ref obj, node);
                        var result = (null == obj.Type) ? WlmObjectManager.GetSpecializedObject(obj, node.Name) : WlmObjectManager.GetSpecializedObject(obj);
                        objectList.Add(result);
                    }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool generic_cmd_getChildren(string url, string postContent, out List<WlmObject> objectList) {
            objectList = new List<WlmObject>();
            if (!IsUrl(url)) return false;
            string headers;
            var xmlDoc = new XmlDocument { XmlResolver = null };
            var content = Encoding.UTF8.GetBytes(postContent);            
            var xml = WlmConnection.Get(url, content, out headers);
            if(xml != null && xml.Contains("Service Temporarily Unavailable"))
            {
                Utility.ShowMessageBox("Server Temporarily Unavailable");
                return false;
            }
            if (null == xml) return false;
            try {
                xmlDoc.LoadXml(xml);
                if (xmlDoc.DocumentElement != null)
                    foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes) {
                        var obj = new WlmObject();
                        XmlParsingInternal(ref obj, node);
                        var result = (null == obj.Type) ? WlmObjectManager.GetSpecializedObject(obj, node.Name) : WlmObjectManager.GetSpecializedObject(obj);
                        objectList.Add(result);
                    }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool generic_cmd_getAttributes(string cmd, WlmObject obj) {
            return generic_cmd_getAttributes(cmd, obj, out string cmdTrace);
        }

        private static bool generic_cmd_getAttributes(string cmd, WlmObject obj, out string cmdTrace)
        {
            return generic_cmd_getAttributes(cmd, obj, out _, out cmdTrace, "");
        }

        public static bool generic_cmd_getAttributes(string cmd, WlmObject obj, out WlmClientOutput wlmClientOutput)
        {
            return generic_cmd_getAttributes(cmd, obj, out wlmClientOutput, out string _, "");
        }

        private static bool generic_cmd_getAttributes(string cmd, WlmObject obj, out WlmClientOutput wlmClientOutput, out string cmdTrace
        , string description = "")
        {
            var xmlDoc = XmlDoc(cmd, out wlmClientOutput, out cmdTrace, out string headers, description);

            if (xmlDoc == null || null == obj) return false;
            var key = obj.Key;
            XmlParsingInternal(ref obj, xmlDoc.DocumentElement);
            //Since getAttributes returns a false ouid (last revision), get back at least the ouid to put back to wlmObj.Attributes
            if ( !String.IsNullOrEmpty(key))
                Debug.Assert(key == obj.Key);
            //Parse headers here, they contains link
            if (!String.IsNullOrEmpty(headers))
            {
                var headersArray = headers.Split(',');
                foreach (var header in headersArray)
                {
                    //Convert string to link object
                    var attrParagraph = header.Split(';');
                    var strUrl = attrParagraph[0];
                    var strType = attrParagraph[1];
                    if (null != strType &&
                        strType.Length > "rel=".Length)
                        //Remove rel= in front of type
                        strType = strType.Substring("rel=".Length);
                    var trimArray = new[] { '<', '>' };
                    strUrl = strUrl.Trim(trimArray);
                    strUrl = strUrl.Substring(strUrl.IndexOf("/enovia/", System.StringComparison.Ordinal));

                    obj.AddUrl(strType, strUrl);
                }
            }
            return true;
        }

        private static bool generic_cmd(string cmd)
        {
            return generic_cmd(cmd, out var _);
        }

        private static bool generic_cmd(string cmd, out string cmdTrace)
        {
            return generic_cmd(cmd, out var _, out cmdTrace, "");
        }

        private static bool generic_cmd(string cmd, out WlmClientOutput wlmClientOutput, out string cmdTrace
        , string description = "")
        {
            var xmlDoc = XmlDoc(cmd, out wlmClientOutput, out cmdTrace, out string _, description);

            if (null == xmlDoc) return false;
            return true;
        }

        private static bool generic_post_cmd(string cmd) {
            var xml = WlmConnection.Get(cmd, new byte[] { }, out var _);
            return xml != null;
        }

        //The classic function to get the user's taks
        public static bool wlm_ls_task(Pno pno, out List<WlmObject> taskList)
        {
            if (ViewDefinitionManager.Instance.Current.TaskStates.Count == 0)
            {
                taskList = new List<WlmObject>();
                return true;
            }
            string cmd;
            CheckNonEmptyArgs(pno.UserName, pno.Level);
            cmd = "/enovia/rest/tasks/?owner=" + pno.UserName + "&ownerpno=" + pno.Level + "&gasfilter=" +
                  ViewDefinitionManager.Instance.Current.GAS;
            cmd += "&states=";
            foreach (var state in ViewDefinitionManager.Instance.Current.TaskStates)
                cmd = cmd + "+\"" + state + "\"";
            cmd += "&vault=eService+Production";
            return generic_cmd_getChildren(cmd, out taskList, "List user tasks");
        }

        public static bool WlmPost_getAttributes(string url, string postContent, out WlmObject outObj) {
            CheckNonEmptyArgs(url);
            outObj = null;
            var content = Encoding.UTF8.GetBytes(postContent);
            WlmConnection.Get(url, content, out var _);
            return true;
        }

        //Get the children in the reply
        public static bool WlmPost_getChildren(string url, string postContent, out WlmObject outObj)
        {
            CheckNonEmptyArgs(url, postContent);
            outObj = null;
            if (!generic_cmd_getChildren(url, postContent, out var objectList)) return false;
            if (objectList.Count == 1)
                outObj = WlmObjectManager.GetSpecializedObject(objectList[0]);
            return true;
        }

        public static string wlm_co_doc(string docId, string fileName) {
            var filePath = ApplicationSettings.TempFolder + @"\" + fileName;
            return wlm_co_doc(docId, fileName, filePath);
        }

        public static string wlm_co_doc(string docId, string fileName, string filePath) {
            CheckNonEmptyArgs(docId, fileName, filePath);
            var fn = HttpUtility.UrlEncode(fileName);
            if (fn != null) {
                var query = "/enovia/rest/documents/" + docId + "/" + fn.Replace("+", "%20");
                var stream = WlmConnection.GetStream(query, null, null);
                return stream == null ? null : Utility.WriteStreamToFile(stream, filePath);
            }
            return null;
        }

        public static bool wlm_lock_doc(string docId, string fileName)
        {
            CheckNonEmptyArgs(docId, fileName);
            var fn = HttpUtility.UrlEncode(fileName);
            if (fn != null)
            {
                string query = "/enovia/rest/documents/" + docId + @"/" + fn.Replace("+", "%20") + "/lock";
                return generic_post_cmd(query);
            }

            return false;
        }

        public static bool wlm_unlock_doc(string docId, string fileName)
        {
            CheckNonEmptyArgs(docId, fileName);
            var fn = HttpUtility.UrlEncode(fileName);
            if (fn != null)
            {
                string query = "/enovia/rest/documents/" + docId + @"/" + fn.Replace("+", "%20") + "/lock?unlock=true";
                return generic_post_cmd(query);
            }
            return false;
        }
        public static bool wlm_ci_doc(string docId, string fileName, string filePath)
        {
            CheckNonEmptyArgs(docId, fileName);
            var fn = HttpUtility.UrlEncode(fileName);
            if (fn != null)
            {
                string query = "/enovia/rest/documents/" + docId + @"/" + fn.Replace("+", "%20");
                try
                {
                    WlmConnection.WebClient.UploadFile(WlmConnection.CurrentCredential.Domain + query, filePath);
                }
                catch (Exception ex) {
                    
                    if(ex.InnerException != null && ex.InnerException.Message.Contains("used by another process"))
                        Utility.ShowMessageBox("The file "+filePath + " is currently in use : please retry after closing the application that uses it");
                    return false;
                }
            }
            return true;
        }

        // ******************       WLM command-line client       ***********************

        private static string Quote(string text)
        {
            return "\"" + text + "\"";
        }

        /// <summary>
        /// Runs a command of the WLM client; the result tells whether it ran and what its output
        /// file says.
        /// </summary>
        private static WlmClientResult Client(string description, string commandRoot, params string[] arguments)
        {
            var ran = generic_cmd(commandRoot + " " + string.Join(" ", arguments), out WlmClientOutput output, out string trace, description);
            return new WlmClientResult(ran, output, trace);
        }

        /// <summary>
        /// Starts the client through its init program at clientPath, and takes on the environment
        /// it sets.
        /// </summary>
        public static PromptResult WlmInit(string clientPath)
        {
            var result = Client("Start the WLM client", Quote(clientPath));
            if (result.IsSuccess)
                CatToolServices.Instance.OverWriteEnvironment(result.Trace);
            return new PromptResult(result);
        }

        public static WlmClientResults.WlmAboutResult WlmAbout()
        {
            return new WlmClientResults.WlmAboutResult(Client("About the WLM client", "wlm_about"));
        }

        /// <summary>
        /// Opens the client's session on the server at domain; once it is open, the credential is
        /// the current one.
        /// </summary>
        public static WlmClientResults.WlmConnectResult WlmConnect(string userName, string password, string domain)
        {
            var result = Client("Connect to " + domain, "wlm_connect", Quote(BuildAddress(userName, password, domain)));
            if (result.IsSuccess)
                CurrentCredential = new NetworkCredential(userName, password, domain);
            return new WlmClientResults.WlmConnectResult(result);
        }

        public static WlmClientResults.WlmDisconnectResult WlmDisconnect()
        {
            var result = Client("Disconnect", "wlm_disconnect");
            if (result.IsSuccess)
                CurrentCredential = null;
            return new WlmClientResults.WlmDisconnectResult(result);
        }

        public static WlmClientResults.WlmWorkspaceListResult WlmListWorkspace(string owner)
        {
            return new WlmClientResults.WlmWorkspaceListResult(Client("List workspaces", "wlm_ls_ws", "-owner", owner));
        }

        public static WlmClientResults.WlmWorkspaceDescribeResult WlmDescribeWorkspace(string workspaceId)
        {
            return new WlmClientResults.WlmWorkspaceDescribeResult(Client("Describe workspace", "wlm_ds_ws", workspaceId));
        }

        public static WlmClientResults.WlmTaskListResult WlmListTask(string owner)
        {
            return new WlmClientResults.WlmTaskListResult(Client("List tasks", "wlm_ls_task", "-owner", owner));
        }

        public static WlmClientResults.WlmTaskDescribeResult WlmDescribeTask(string taskId)
        {
            return new WlmClientResults.WlmTaskDescribeResult(Client("Describe task", "wlm_ds_task", taskId));
        }

        public static WlmClientResults.WlmOperationSetListResult WlmListOperationSets()
        {
            return new WlmClientResults.WlmOperationSetListResult(Client("List operation sets", "wlm_ls_opset"));
        }

        public static WlmClientResults.WlmOperationSetDescribeResult WlmDescribeOperationSet(string opsetId)
        {
            return new WlmClientResults.WlmOperationSetDescribeResult(Client("Describe operation set", "wlm_ds_opset", opsetId));
        }

        public static WlmClientResults.WlmOperationSetAddResult WlmAddOperationSet(string workspaceId, string taskId, string comment)
        {
            return new WlmClientResults.WlmOperationSetAddResult(Client("Add operation set", "wlm_mk_opset",
                "-ws", workspaceId, "-task", taskId, "-comment", Quote(comment)));
        }

        public static WlmClientResults.WlmOperationSetUpdateResult WlmUpdateOperationSet(string opsetId, string workspaceId, string taskId, string comment)
        {
            return new WlmClientResults.WlmOperationSetUpdateResult(Client("Update operation set", "wlm_ch_opset", opsetId,
                "-ws", workspaceId, "-task", taskId, "-comment", Quote(comment)));
        }

        public static WlmClientResults.WlmTransactionListResult WlmListTransactions(string workspaceId)
        {
            return new WlmClientResults.WlmTransactionListResult(Client("List transactions", "wlm_ls_trans", "-ws", workspaceId));
        }

        public static WlmClientResults.WlmValidationDescribeResult WlmDescribeValidation(string workspaceId, string validationId)
        {
            return new WlmClientResults.WlmValidationDescribeResult(Client("Describe validation", "wlm_ds_validation", validationId, "-ws", workspaceId));
        }

        public static WlmClientResults.WlmValidateStartResult WlmStartValidation(string workspaceId)
        {
            return new WlmClientResults.WlmValidateStartResult(Client("Start validation", "wlm_validate", "-ws", workspaceId, "-start"));
        }

        public static WlmClientResults.WlmValidateGetStatusResult WlmGetValidationStatus(string workspaceId)
        {
            return new WlmClientResults.WlmValidateGetStatusResult(Client("Validation status", "wlm_validate", "-ws", workspaceId, "-status"));
        }

        public static WlmClientResults.WlmValidateGetDetailsResult WlmGetValidationDetails(string workspaceId)
        {
            return new WlmClientResults.WlmValidateGetDetailsResult(Client("Validation details", "wlm_validate", "-ws", workspaceId, "-details"));
        }

        public static WlmClientResults.WlmReplicationListResult WlmListReplication()
        {
            return new WlmClientResults.WlmReplicationListResult(Client("List replications", "wlm_ls_repl"));
        }

        public static WlmClientResults.WlmReplicationStartResult WlmStartReplication(string workspaceId, string image, string path)
        {
            return new WlmClientResults.WlmReplicationStartResult(Client("Start replication", "wlm_repl", "-ws", workspaceId, "-start",
                "-image", Quote(image), "-path", Quote(path)));
        }

        public static WlmClientResults.WlmReplicationRefreshResult WlmRefreshReplication(string workspaceId, RefreshMode mode)
        {
            return new WlmClientResults.WlmReplicationRefreshResult(Client("Refresh replication", "wlm_repl", "-ws", workspaceId, "-refresh", mode.ToString()));
        }

        public static WlmClientResults.WlmReplicationGetStatusResult WlmGetReplicationStatus(string workspaceId)
        {
            return new WlmClientResults.WlmReplicationGetStatusResult(Client("Replication status", "wlm_repl", "-ws", workspaceId, "-status"));
        }

        public static WlmClientResults.WlmReplicationDeployResult WlmDeployReplication(string workspaceId)
        {
            return new WlmClientResults.WlmReplicationDeployResult(Client("Deploy replication", "wlm_repl", "-ws", workspaceId, "-deploy"));
        }

        public static WlmClientResults.WlmElementAddResult WlmAddElement(string elementName)
        {
            return new WlmClientResults.WlmElementAddResult(Client("Declare element", "wlm_mk_elem", Quote(elementName)));
        }

        public static WlmClientResults.WlmElementMoveResult WlmMoveElement(string elementName, string destinationName, bool force)
        {
            return new WlmClientResults.WlmElementMoveResult(Client("Move element", "wlm_mv", Quote(elementName), Quote(destinationName), force ? "-force" : ""));
        }

        public static WlmClientResults.WlmElementRemoveResult WlmRemoveElement(string elementName, bool force)
        {
            return new WlmClientResults.WlmElementRemoveResult(Client("Remove element", "wlm_rm", Quote(elementName), force ? "-force" : ""));
        }

        public static WlmClientResults.WlmCheckoutResult WlmCheckout(string filePath, bool force)
        {
            return new WlmClientResults.WlmCheckoutResult(Client("Check out", "wlm_co", Quote(filePath), force ? "-force" : ""));
        }

        public static WlmClientResults.WlmMergeListResult WlmListMerges(string workspaceId)
        {
            return new WlmClientResults.WlmMergeListResult(Client("List merges", "wlm_ls_merge", "-ws", workspaceId));
        }

        /// <summary>
        /// Writes to archivePath the two sides (mine, theirs) of a merge of the given kind.
        /// </summary>
        private static WlmClientResults.WlmMergeGetResult GetMerge(string kind, string workspaceId, string softwareObjectId, string archivePath)
        {
            return new WlmClientResults.WlmMergeGetResult(Client("Get merge", "wlm_get_merge", "-ws", workspaceId, "-so", softwareObjectId,
                "-type", kind, "-archive", Quote(archivePath)));
        }

        public static WlmClientResults.WlmMergeGetResult WlmGetContentMerge(string workspaceId, string softwareObjectId, string archivePath)
        {
            return GetMerge("content", workspaceId, softwareObjectId, archivePath);
        }

        public static WlmClientResults.WlmMergeGetResult WlmGetMoveMerge(string workspaceId, string softwareObjectId, string archivePath)
        {
            return GetMerge("move", workspaceId, softwareObjectId, archivePath);
        }

        public static WlmClientResults.WlmMergeGetResult WlmGetAddRemoveMerge(string workspaceId, string softwareObjectId, string archivePath)
        {
            return GetMerge("addremove", workspaceId, softwareObjectId, archivePath);
        }

        /// <summary>
        /// Solves a merge of the given kind with the solution (option and its value), recorded
        /// against an intent (-intent) or a task (-task).
        /// </summary>
        private static WlmClientResults.WlmMergeSolveResult SolveMerge(string kind, string workspaceId, string softwareObjectId,
            string option, string solution, string owner, string ownerId)
        {
            return new WlmClientResults.WlmMergeSolveResult(Client("Solve merge", "wlm_solve_merge", "-ws", workspaceId, "-so", softwareObjectId,
                "-type", kind, option, Quote(solution), owner, ownerId));
        }

        public static WlmClientResults.WlmMergeSolveResult WlmSolveContentMergeWithIntent(string workspaceId, string softwareObjectId, string resultPath, string intentId)
        {
            return SolveMerge("content", workspaceId, softwareObjectId, "-result", resultPath, "-intent", intentId);
        }

        public static WlmClientResults.WlmMergeSolveResult WlmSolveContentMergeWithTask(string workspaceId, string softwareObjectId, string resultPath, string taskId)
        {
            return SolveMerge("content", workspaceId, softwareObjectId, "-result", resultPath, "-task", taskId);
        }

        public static WlmClientResults.WlmMergeSolveResult WlmSolveMoveMergeWithIntent(string workspaceId, string softwareObjectId, string pathToKeep, string intentId)
        {
            return SolveMerge("move", workspaceId, softwareObjectId, "-keep", pathToKeep, "-intent", intentId);
        }

        public static WlmClientResults.WlmMergeSolveResult WlmSolveMoveMergeWithTask(string workspaceId, string softwareObjectId, string pathToKeep, string taskId)
        {
            return SolveMerge("move", workspaceId, softwareObjectId, "-keep", pathToKeep, "-task", taskId);
        }

        public static WlmClientResults.WlmMergeSolveResult WlmSolveAddRemoveMergeWithIntent(string workspaceId, string softwareObjectId, bool keepFile, string intentId)
        {
            return SolveMerge("addremove", workspaceId, softwareObjectId, "-keep", keepFile ? "true" : "false", "-intent", intentId);
        }

        public static WlmClientResults.WlmMergeSolveResult WlmSolveAddRemoveMergeWithTask(string workspaceId, string softwareObjectId, bool keepFile, string taskId)
        {
            return SolveMerge("addremove", workspaceId, softwareObjectId, "-keep", keepFile ? "true" : "false", "-task", taskId);
        }

        public static WlmClientResults.WlmCheckinResult WlmSimulateCheckin(string workspaceId)
        {
            return new WlmClientResults.WlmCheckinResult(Client("Simulate check-in", "wlm_checkin", "-ws", workspaceId, "-simul"));
        }

        public static WlmClientResults.WlmCheckinResult WlmCheckin(string workspaceId)
        {
            return new WlmClientResults.WlmCheckinResult(Client("Check in", "wlm_checkin", "-ws", workspaceId));
        }

        public static WlmClientResults.WlmPromoteResult WlmSimulatePromote(string workspaceId)
        {
            return new WlmClientResults.WlmPromoteResult(Client("Simulate promotion", "wlm_promote", "-ws", workspaceId, "-simul"));
        }

        public static WlmClientResults.WlmPromoteResult WlmPromote(string workspaceId)
        {
            return new WlmClientResults.WlmPromoteResult(Client("Promote", "wlm_promote", "-ws", workspaceId));
        }

        public static WlmClientResults.WlmSynchronizeResult WlmSynchronize(string workspaceId)
        {
            return new WlmClientResults.WlmSynchronizeResult(Client("Synchronize", "wlm_sync", "-ws", workspaceId));
        }

        public static WlmClientResults.WlmCheckResult WlmCheck(string workspaceId)
        {
            return new WlmClientResults.WlmCheckResult(Client("Check workspace", "wlm_chk", "-ws", workspaceId));
        }

        /// <summary>
        /// Writes to zipPath the archive of the versions of the file, with its description.xml.
        /// </summary>
        public static WlmClientResults.WlmFileVersionsResult WlmFileVersions(string fileName, string zipPath)
        {
            return new WlmClientResults.WlmFileVersionsResult(Client("File versions", "wlm_file_versions", Quote(fileName), "-archive", Quote(zipPath)));
        }

        public static WlmClientResults.WlmBoundTaskAddResult WlmAddBoundTask(string workspaceId, string taskId)
        {
            return new WlmClientResults.WlmBoundTaskAddResult(Client("Bind task", "wlm_bind_task", "-ws", workspaceId, "-task", taskId));
        }

        public static WlmClientResults.WlmBoundTaskRemoveResult WlmRemoveBoundTask(string workspaceId, string taskId)
        {
            return new WlmClientResults.WlmBoundTaskRemoveResult(Client("Unbind task", "wlm_bind_task", "-ws", workspaceId, "-task", taskId, "-remove"));
        }

        public static WlmClientResults.WlmBoundTaskListResult WlmListBoundTasks(string workspaceId)
        {
            return new WlmClientResults.WlmBoundTaskListResult(Client("List bound tasks", "wlm_ls_bound_task", "-ws", workspaceId));
        }

        /// <summary>
        /// Promotes the workspace (args "-simul" only lists what would be promoted); result is the
        /// client's WLMResponse, progress gets what the client printed. Returns 0 on success.
        /// </summary>
        public static int wlm_promote(WlmWorkspace workspace, string args, IProgress<string> progress, out string result)
        {
            var res = Client("Promote workspace", "wlm_promote", "-ws", workspace.Id, args);
            if (progress != null)
                progress.Report(res.Trace);
            result = res.Output == null ? "" : res.Output.InnerXml;
            return res.IsSuccess ? 0 : 1;
        }

        /// <summary>
        /// Makes an intent of the task in the workspace; intent takes the server's attributes and
        /// becomes the object manager's object, a child of its task. Returns 0 on success.
        /// </summary>
        public static int wlm_mk_intent(string taskId, string workspaceId, string title, ref WlmIntent intent)
        {
            var cmd = "wlm_mk_intent -task " + taskId + " -ws " + workspaceId + " -title " + Quote(title);
            if (!generic_cmd_getAttributes(cmd, intent, out WlmClientOutput output) || output.ReturnCode != 0)
                return 1;
            intent = (WlmIntent)WlmObjectManager.Instance.AddOrUpdateObject(intent);
            var task = intent.RelatedTask;
            if (task != null && !task.Children.Contains(intent))
                task.Children.Add(intent);
            return 0;
        }

        /// <summary>
        /// Binds to the current workspace the tasks the server binds to it; progress gets the title
        /// of each.
        /// </summary>
        public static void PopulateBoundTasks(IProgress<string> progress)
        {
            var workspace = WsManager.Instance.CurrentWorkspace;
            if (workspace == null)
                return;
            foreach (var boundTask in WlmListBoundTasks(workspace.Id).Tasks)
            {
                var obj = new WlmObject { Type = boundTask.type, Id = boundTask.id, Title = boundTask.title };
                var task = WlmObjectManager.Instance.AddOrUpdateObject(obj) as WlmGenericTask;
                if (task == null)
                    continue;
                WsManager.Instance.AddNewTaskToCurrentWs(task);
                if (progress != null)
                    progress.Report(task.Title);
            }
        }

        /// <summary>
        /// The findings of the workspace check (WLMChkObject elements, with code, path and expl
        /// attributes); null when the check fails.
        /// </summary>
        public static XmlNodeList CheckWorkspace(WlmWorkspace workspace)
        {
            var doc = XmlDoc("wlm_chk -ws " + workspace.Id, out _, out _, out _, "Check workspace");
            return doc == null || doc.DocumentElement == null ? null : doc.DocumentElement.ChildNodes;
        }

        /// <summary>
        /// The changes of the workspace that a check-in would take: as XML, the WLMClientCheckins;
        /// otherwise what the client printed.
        /// </summary>
        public static string CheckInWorkingFolder(WlmWorkspace workspace, bool asXml)
        {
            var result = WlmSimulateCheckin(workspace.Id);
            if (!asXml)
                return result.Trace;
            return result.Output == null ? null : result.Output.InnerXml;
        }

        /// <summary>
        /// The archive of the versions of the file, in a new temp file; null when there is none.
        /// </summary>
        public static string wlm_file_versions(string filePath)
        {
            var zipPath = FileService.GetRandomFileName("zip");
            return WlmFileVersions(filePath, zipPath).IsSuccess ? zipPath : null;
        }
    }
}
