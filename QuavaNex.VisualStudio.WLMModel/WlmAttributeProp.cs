using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using QuavaNex.VisualStudio.WLMModel.Properties;
using System.Linq;
using QuavaNex.VisualStudio.Rfl.Infrastructure;
using System.Xml;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmAttributeProp
    {
        private static WlmAttributeProp _instance;
        private static readonly object _padlock = new object();
        private readonly Hashtable _hiddenAttr = new Hashtable();
        private readonly Hashtable _displayName = new Hashtable();
        private readonly Hashtable _editableAttr = new Hashtable();
        private readonly Hashtable _asSubNodeAttr = new Hashtable();
        private readonly Hashtable _attrTypes = new Hashtable();

        private WlmAttributeProp()
        {
            HideAttr("id");
            HideAttr("uri");
        }

        public static WlmAttributeProp Instance
        {
            get
            {
                lock (_padlock)
                {
                    if (_instance == null)
                    {
                        _instance = new WlmAttributeProp();
                        string filename = Utility.InstallationPath + @"Resources\AttributeDescr.xml";
                        if (!File.Exists(filename))
                        {
                            MessageBox.Show(Resource.AttributeDescr_xml_file_cannot_be_found);
                            return _instance;
                        }
                        var doc = new XmlDocument { XmlResolver = null };
                        var xml = File.ReadAllText(filename);
                        doc.LoadXml(xml);
                        if (2 == doc.ChildNodes.Count)
                        {
                            var docNode = doc.ChildNodes[1];
                            foreach (XmlNode node in docNode.ChildNodes)
                            {
                                var type = node.Name;
                                foreach (XmlNode attr in node.ChildNodes)
                                {
                                    if (null == attr || null == attr.Attributes)
                                        continue;
                                    var nameAttr = attr.Attributes["name"];
                                    var hidden = attr.Attributes["hidden"];
                                    var editable = attr.Attributes["editable"];
                                    var displayName = attr.Attributes["displayName"];
                                    var asSubNodeAttr = attr.Attributes["asSubNode"];
                                    var typeAttr = attr.Attributes["type"];
                                    if ((null != hidden) && ("y".Equals(hidden.Value)))
                                        _instance.HideAttr(nameAttr.Value, type);
                                    if ((null != editable) && ("y".Equals(editable.Value)))
                                        _instance.SetAsEditable(nameAttr.Value, type);
                                    if ((null != asSubNodeAttr) && ("y".Equals(asSubNodeAttr.Value)))
                                        _instance.SetAsSubNode(nameAttr.Value, type);
                                    if ((null != displayName) && (!string.IsNullOrEmpty(displayName.Value)))
                                        _instance.SetDisplayName(nameAttr.Value, type, displayName.Value);
                                    if ((null != typeAttr) && (!string.IsNullOrEmpty(typeAttr.Value)))
                                        _instance.SetAttributeType(nameAttr.Value, type, typeAttr.Value);
                                }
                            }
                        }
                    }
                    return _instance;
                }
            }
        }

        private void HideAttr(string attrName, string type = null)
        {
            _hiddenAttr[getKey(attrName, type)] = 1;
        }

        private void SetAsEditable(string attrName, string type)
        {
            _editableAttr[getKey(attrName, type)] = 1;
        }

        private void SetAttributeType(string attrName, string objectType, string attrType)
        {
            AttributeType type;
            switch (attrType.ToLower())
            {
                case "float":
                    type = AttributeType.Float;
                    break;
                case "int":
                    type = AttributeType.Int;
                    break;
                case "date":
                    type = AttributeType.Date;
                    break;
                default:
                    type = AttributeType.String;
                    break;
            }
            _instance._attrTypes[_instance.getKey(attrName, objectType)] = type;
        }

        private void SetAsSubNode(string attrName, string type)
        {
            _asSubNodeAttr[getKey(attrName, type)] = 1;
        }

        private void SetDisplayName(string attrName, string type, string displayName)
        {
            _displayName[getKey(attrName, type)] = displayName;
        }

        public bool IsHidden(string attrName, string type)
        {
            if (Log.Debug > 0) return false;
            return (_hiddenAttr.ContainsKey(getKey(attrName, type)) || _hiddenAttr.ContainsKey(attrName)) ||
                   attrName.EndsWith("Id");
        }

        public bool IsEditable(string attrName, string type)
        {
            return _editableAttr.ContainsKey(getKey(attrName, type));
        }

        public AttributeType GetAttributeType(string attrName, string type)
        {
            var key = getKey(attrName, type);
            if (!_attrTypes.ContainsKey(key)) return AttributeType.String;
            return (AttributeType)_attrTypes[key];
        }

        /**
         * Returns the name to be displayed for an attribute, or null if there's no specific name
         */
        public string GetDisplayName(string attrName, string type)
        {
            string key = getKey(attrName, type);
            if (_displayName.Contains(key))
                return (string)_displayName[key];
            return null;
        }
                
        public bool IsSubNode(string attrName, string type)
        {
            return _asSubNodeAttr.ContainsKey(getKey(attrName, type));
        }

        private string getKey(string attrName, string type)
        {
            return attrName + (string.IsNullOrEmpty(type)? "": "|" + type);
        }
    }
}
