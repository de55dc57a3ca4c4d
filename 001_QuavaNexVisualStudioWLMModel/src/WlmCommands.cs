using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml;
using QuavaNex.VisualStudio.Common.Foundation.Services;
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
                xmlResult.LoadXml(xml);
            }
            else
            {
                headers = "";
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

            foreach (XmlNode node2 in node.ChildNodes) {
                if (node2.Attributes != null && (node2.Attributes["id"] != null || node2.Attributes["taskId"] != null)) {
                    var obj = new WlmObject();
                    XmlParsingInternal(ref obj, node2);
                    if (String.IsNullOrEmpty(obj.Type))
                        obj.Type = node2.Name;
                    wlmObj.Children.Add(WlmObjectManager.GetSpecializedObject(obj));
                }
                else
                {
                    if (node2.Attributes == null || node2.Attributes.Count == 0)
                    {
                        wlmObj.SetAttribute(node2.Name, node2.InnerText);
                    }
                    else
                    {
                        var valueAttr = node2.Attributes["value"];
#if DEBUG
                        Debug.WriteLineIf(valueAttr == null, "Missing attribute \"value\" on node: " + node2.OuterXml);
#endif
                        var value = valueAttr != null ? valueAttr.Value : string.Empty;
                        var intlValueAttr = node2.Attributes["intlValue"];
#if DEBUG
                        Debug.WriteLineIf(intlValueAttr == null, "Missing attribute \"intlValue\" on node: " + node2.OuterXml);
#endif
                        var intlValue = intlValueAttr != null ? intlValueAttr.Value : null;
                        var displayName = WlmAttributeProp.Instance.GetDisplayName(node2.Name, wlmObj.Type);
                        var wlmAttrList = new List<WlmAttribute>();
                        wlmObj.SetAttribute(node2.Name, displayName, value, intlValue, wlmAttrList);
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
            var content = Encoding.ASCII.GetBytes(postContent);            
            var xml = WlmConnection.Get(url, content, out headers);
            if(xml != null && xml.Contains("Service Temporarily Unavailable"))
            {
                Utility.ShowMessageBox("Server Temporarily Unavailable");
                return false;
            }
            if (null == xml) return false;
            xmlDoc.LoadXml(xml);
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
            var content = Encoding.ASCII.GetBytes(postContent);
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

                }
            }
            return true;
        }
    }
}
