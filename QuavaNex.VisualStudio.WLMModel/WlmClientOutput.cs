/*
 * Reads the XML file that the WLM command-line client writes. The root's result attribute becomes
 * ReturnCode, the URL-decoded Body text becomes InnerXml, and the first child of Error becomes
 * Exception. XmlDoc in WlmCommands makes a new instance per command, calls BuildFromFile, loads
 * InnerXml as the command's result and then deletes the file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmClientOutput
    {
        private string _innerXml;
        private WlmClientException _exception;
        private int _returnCode;

        public string InnerXml
        {
            get
            {
                return _innerXml;
            }
        }

        public WlmClientException Exception
        {
            get { return _exception; }
        }

        public int ReturnCode
        {
            get
            {
                return _returnCode;
            }
        }

        private bool BuildFromString(string xml)
        {
            var doc = new XmlDocument { XmlResolver = null };
            if(String.IsNullOrEmpty(xml)) {
                return false;
            }
            // Everything up to and including the last ?> is dropped, so any XML declaration and
            // any text before it never reach LoadXml. Malformed XML still throws from LoadXml and
            // is not caught here.
            if( xml.Contains("?>"))
                xml = xml.Substring(xml.LastIndexOf("?>", System.StringComparison.Ordinal) + "?>".Length);
            doc.LoadXml(xml);
            if (doc.DocumentElement == null)
            {
                return false;
            }
            var responseNode = doc.DocumentElement;
            if (responseNode == null || null == responseNode.Attributes)
            {
                return false;
            }
            try
            {
                // A missing result attribute makes the indexer return null and .Value throw, which
                // is caught and reported as a failure. A non-numeric value such as "abc" just
                // leaves ReturnCode at 0.
                Int32.TryParse(responseNode.Attributes["result"].Value, out _returnCode);
            }
            catch (Exception)
            {
                return false;
            }
            foreach (XmlNode node in responseNode.ChildNodes)
            {
                switch (node.Name) {
                    case "Body":
                        _innerXml = HttpUtility.UrlDecode(node.InnerText);
                        if (null == _innerXml) {
                            return false;
                        }

                        // An HTML page in the body only shows a message when not standalone;
                        // parsing still goes on and can return true.
                        if (_innerXml.Contains("<html>"))
                        {
                            //A real html page
                            if (!SessionInfo.StandAlone)
                            {
                                MessageBox.Show(Resource._internal___open_web_browser);
                            }
                        }
                        break;
                    case "Error":
                        if (node.ChildNodes.Count == 0)
                        {
                            return false;
                        }
                        var nodeElt = node.FirstChild;
                        if (nodeElt.Attributes != null) _exception = new WlmClientException(nodeElt.Attributes["intlMessage"].Value,
                        nodeElt.Attributes["id"].Value);
                        break;
                }
            }
            return true;
        }

        public bool BuildFromFile(string fileName)
        {
            Task.Delay(10);
            return File.Exists(fileName) && BuildFromString(File.ReadAllText(fileName));
        }
    }
}
