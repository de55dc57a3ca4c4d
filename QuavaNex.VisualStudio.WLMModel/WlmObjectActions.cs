using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class ActionParam
    {
        public ActionParam(string name, string type, string doc, List<string> options)
        {
            Name = name;
            Type = type;
            Doc = doc;
            Options = options;
        }

        public List<string> Options { get; private set; }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public string Doc { get; private set; }
    }

    public class WlmAction
    {
        public string Url { get; set; }

        public string Name { get; set; }

        public List<ActionParam> ParamList
        {
            get { return _paramList; }
        }
        private readonly List<ActionParam> _paramList = new List<ActionParam>();
    }

    public class CommandUrl
    {
        private readonly string _name;
        private readonly string _url;

        public CommandUrl(string name, string url)
        {
            _name = ElveLia.Utility.Beautify(name);
            _url = url;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Url
        {
            get { return _url; }
        }
    }

    public static class WlmObjectActions
    {
        private static readonly Hashtable OptionHash = new Hashtable();

        public static WlmAction GetAction(string url)
        {
            var action = new WlmAction { Url = url };
            string options = null;
            string transformedUrl = null;
            var match = new System.Text.RegularExpressions.Regex("(.*)/[0-9.]+.[0-9.]+.[0-9.]+.[0-9.]+/(.*)").Match(url);
            if (match.Success)
            {
                transformedUrl = match.Groups[1].Value + "/ID/" + match.Groups[2].Value;
                if (OptionHash.ContainsKey(transformedUrl))
                    options = (string)OptionHash[transformedUrl];
            }

            if (null == options)
            {
                options = WlmConnection.GetOptions(url);
                if (null != transformedUrl)
                    OptionHash[transformedUrl] = options;
            }
            var xdoc = new XmlDocument { XmlResolver = null };
            xdoc.LoadXml(options);
            var methodNodes = xdoc.GetElementsByTagName("method");
            var methodNode = methodNodes[0];
            foreach (XmlNode child in methodNode.ChildNodes)
            {
                if ("doc".Equals(child.Name))
                    action.Name = child.InnerText;
                else if ("request".Equals(child.Name))
                {
                    foreach (XmlNode paramNode in child.ChildNodes)
                    {
                        if ("param".Equals(paramNode.Name) && (null != paramNode.Attributes))
                        {
                            var type = paramNode.Attributes["type"].Value;
                            var name = paramNode.Attributes["name"].Value;
                            var doc = "";
                            var paramOptions = new List<string>();
                            foreach (XmlNode childNode in paramNode.ChildNodes)
                            {
                                if ("doc".Equals(childNode.Name))
                                    doc = childNode.InnerText;
                                if ("option".Equals(childNode.Name))
                                    if (childNode.Attributes != null && null != childNode.Attributes["value"])
                                        paramOptions.Add(childNode.Attributes["value"].Value);
                            }
                            action.ParamList.Add(new ActionParam(name, type, doc, paramOptions));
                        }
                    }
                }
            }
            return action;
        }
    }
}
