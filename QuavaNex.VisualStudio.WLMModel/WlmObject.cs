/*
 * Holds a server object's state as WlmAttribute entries in a hashtable keyed by attribute name;
 * Name, Id, Type and the other properties read and write through it. GetDetails fills the table
 * from the object's "uri" attribute. ModifyAttribute posts an XML fragment built from POST_PREFIX
 * and POST_SUFFIX to CreationUrl and then reloads. MergePropertiesBetweenDifferentTypes copies
 * another object's attributes in, tagged with that origin object. Later edits to such an attribute
 * are sent to its origin, and Update refreshes them. Equality and hashing go by Key, which is Id
 * or else Name. Subclasses change behaviour through the virtual members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmObject
    {
        private const string NameAttr = "name";
        private const string TypeAttr = "type";
        private const string IdAttr = "id";
        public const string UriAttr = "uri";
        public const string DescrAttr = "description";
        private const string OwnerAttr = "owner";
        protected const string StateAttr = "state";
        private const string PolicyAttr = "policy";
        protected const string TitleAttr = "title";
        protected const string OriginatedAttr = "originated";
        private List<CommandUrl> _urlList = new List<CommandUrl>();
        private WlmObjectList _children = new WlmObjectList();

        private bool _allPropertiesLoaded;
        private WlmObjectList _displayChildren = new WlmObjectList();
        /// <summary>
        /// Readonly, yet the copy constructor points a new wrapper at another object's table, so
        /// several wrappers can share one table and see each other's changes.
        /// </summary>
        private readonly Hashtable _attributeHt = new Hashtable();

        #region Constructors


        public WlmObject()
        {
            if (Log.Debug > 0)
                SetAttribute("Stack", Utility.GetStack());
        }

        protected WlmObject(string name, string type)
        {
            Name = name;
            Type = type;
            if (Log.Debug > 0)
                SetAttribute("Stack", Utility.GetStack());
        }

        /// <summary>
        /// Shares references rather than copying: attributes, URLs and both child lists are the
        /// same objects as in the source. _allPropertiesLoaded is not copied and starts false, so
        /// the first GetDetails on the wrapper loads again.
        /// </summary>
        protected WlmObject(WlmObject obj)
        {
            UrlList = obj.UrlList;
            _attributeHt = obj._attributeHt;
            _children = obj._children;
            _displayChildren = obj._displayChildren;
            if(Log.Debug > 0)
                SetAttribute("Stack",Utility.GetStack());
        }

        #endregion Constructors

        #region Properties

        protected string Owner
        {
            get { return GetAttributeValue(OwnerAttr); } 
        }

        /// <summary>
        /// Opens the body that ModifyAttribute posts. It ends with "&gt;" so that ModifyAttribute
        /// can cut that character off and add an inline attribute.
        /// </summary>
        protected virtual string POST_PREFIX
        {
            get { return "<" + TypeTag + "s><" + TypeTag + " id=\"" + Id + "\" >"; }
        }

        protected virtual string POST_SUFFIX
        {
            get { return "</" + TypeTag + "></" + TypeTag + "s>"; }
        }

        protected virtual string DisplayType
        {
            get { return Type; }
        }

        /// <summary>
        /// PrioCompare sorts by this ordinally; for a base object it is "ZZ" plus the name, so
        /// "ZZAlpha" comes before "ZZBeta".
        /// </summary>
        public virtual string Prio
        {
            get { return "ZZ" + Name; }
        }


        public bool AllPropertiesLoaded
        {
            get { return _allPropertiesLoaded; }
            set { _allPropertiesLoaded = value; }
        }

        public string Name
        {
            get { return GetAttributeValue(NameAttr); }
            private set { SetAttribute(NameAttr, value); }
        }

        public string Description
        {
            get { return GetAttributeValue(DescrAttr); }
            set { SetAttribute(DescrAttr, value); }
        }


        /// <summary>
        /// Identity used by Equals, GetHashCode and Merge: the Id when non-empty, otherwise the
        /// Name.
        /// </summary>
        public string Key
        {
            get
            {
                if (!string.IsNullOrEmpty(Id)) return Id;
                return Name;
            }
        }

        /// <summary>
        /// Reads the raw Value straight from the table instead of using GetAttributeValue.
        /// GetAttribute itself reads Type, so going through it would recurse without end.
        /// </summary>
        public string Type
        {
            get
            {
                var attr = (WlmAttribute)_attributeHt[TypeAttr];
                return attr == null ? null : attr.Value;
            }
            set { SetAttribute(TypeAttr, value); }
        }

        public string Policy
        {
            get { return GetAttributeValue(PolicyAttr); }
            set { SetAttribute(PolicyAttr, value); }
        }

        public string State
        {
            get { return GetAttributeValue(StateAttr); }
        }

        public List<CommandUrl> UrlList
        {
            get { return _urlList; }
            private set { _urlList = value; }
        }

        /// <summary>
        /// Computed on every read by scanning all objects in WlmObjectManager for ones whose
        /// Children contain this object, so the cost grows with the size of that list.
        /// </summary>
        public List<WlmObject> Fathers
        {
            get
            {
                return
                    WlmObjectManager.Instance.WlmObjectList.Cast<WlmObject>().Where(
                        obj => obj.Children.Contains(this)).ToList();
            }
        }

        public WlmObjectList Children
        {
            get{ return _children;}
            set { _children = value; }
        }

        public virtual WlmObjectList DisplayChildren
        {
            get { return _displayChildren; }
            set { _displayChildren = value; }
        }


        public Hashtable AttributeHt
        {
            get { return _attributeHt; }
        }

        public virtual bool Locked
        {
            get { return false; }
        }

        public string Id
        {
            get { return GetAttributeValue(IdAttr); }
            set { SetAttribute(IdAttr,value); }
        }

        public virtual string Title
        {
            get { return GetAttributeValue(TitleAttr); }
            set { SetAttribute(TitleAttr,value); }
        }

        /// <summary>
        /// Null description, state or owner values are concatenated as empty text.
        /// </summary>
        public virtual string Tooltip
        {
            get { return Description + "\r\nState : " + State + "\r\nOwner : " + Owner; }
        }

        public virtual string TypeTag
        {
            get { return null; }
        }


        /// <summary>
        /// With a TypeTag of "task" this gives "/enovia/rest/tasks"; ModifyAttribute posts here.
        /// </summary>
        public virtual string CreationUrl
        {
            get { return "/enovia/rest/" + TypeTag + "s"; }
        }

        public virtual string CreationXML
        {
            get { return null; }
        }

        public virtual string IconName
        {
            get { return "WLMObject"; }
        }

        #endregion Properties

        #region Methods
        
        /// <summary>
        /// Returns a new empty list on each read; subclasses supply their commands.
        /// </summary>
        public virtual List<Command> Commands
        {
            get { return new List<Command>();}
        }


        /// <summary>
        /// Usable as a Comparison&lt;WlmObject&gt;; the comparison is case sensitive, and a null
        /// argument throws when its Prio is read.
        /// </summary>
        public static int PrioCompare(WlmObject obj1, WlmObject obj2)
        {
            return string.CompareOrdinal(obj1.Prio, obj2.Prio);
        }

        /// <summary>
        /// Skipped when both objects share one table, as wrappers made by the copy constructor do.
        /// Without overwrite only keys missing here are added. Entries are copied by reference, so
        /// both tables then hold the same WlmAttribute objects.
        /// </summary>
        private void MergeProperties(WlmObject obj, bool overwrite)
        {
            if (obj.AttributeHt != AttributeHt)
            {
                foreach (string key in obj.AttributeHt.Keys)
                {
                    if (overwrite || !AttributeHt.ContainsKey(key))
                        AttributeHt[key] = obj.AttributeHt[key];
                }
            }
        }

        /// <summary>
        /// Refreshes the stored attribute on every lookup. Hidden, Editable and Type come from
        /// WlmAttributeProp, keyed by the origin object's type and the original name for a borrowed
        /// attribute, or by this object's type and the attribute's own name otherwise. Hidden is
        /// only ever turned on here, never off. WlmAttributeProp can hide an attribute only while
        /// Log.Debug is 0.
        /// </summary>
        public WlmAttribute GetAttribute(string attrName)
        {
            if (attrName == null) return null;
            if (!_attributeHt.ContainsKey(attrName)) return null;
            var attr = (WlmAttribute) _attributeHt[attrName];

            string type = (attr.OriginObject==null) ? Type : attr.OriginObject.Type;
            string name = (attr.OriginObject == null) ? attr.Name : attr.OriginName;

            attr.Hidden = attr.Hidden || (WlmAttributeProp.Instance.IsHidden(name, type) && Log.Debug == 0);
            attr.Editable = WlmAttributeProp.Instance.IsEditable(name, type);
            attr.Type = WlmAttributeProp.Instance.GetAttributeType(name, type);            
            return attr;
        }

        /// <summary>
        /// Returns DisplayValue, not the raw Value, and null when the attribute is absent.
        /// </summary>
        public string GetAttributeValue(string attrName)
        {
            var attr = GetAttribute(attrName);
            if (null == attr) return null;
            return attr.DisplayValue;
        }

        /// <summary>
        /// Replaces the whole entry, so any origin object, options or international value on the
        /// previous attribute are lost.
        /// </summary>
        public void SetAttribute(string attrName, string attrValue)
        {
            _attributeHt[attrName] = new WlmAttribute(attrName, attrValue);
        }

        /// <summary>
        /// Editable is set from whether options were given, but GetAttribute overwrites it from
        /// WlmAttributeProp on the next lookup.
        /// </summary>
        public void SetAttribute(string attrName, string displayName, string attrValue, string intlValue, List<WlmAttribute> options)
        {
            var attr = new WlmAttribute(attrName, displayName, attrValue, intlValue, options)
                           {Editable = (options != null) && (options.Count > 0)};
            _attributeHt[attrName] = attr;
        }

        /// <summary>
        /// Returns 0 when the value is already equal, without posting. It returns -1 when the
        /// reloaded value is unchanged after a post. For a borrowed attribute it passes on the
        /// origin object's non-zero result; in every other case it returns 0.
        /// </summary>
        public int ModifyAttribute(string attrName, string attrNewValue)
        {
            string attrValue = GetAttributeValue(attrName);
            if ((attrValue != null) && (attrValue.Equals(attrNewValue)))
                return 0;
            var attr = GetAttribute(attrName);
            // Borrowed from an object with a different Id: the change is applied to that origin
            // under its original name. This object is then reloaded, which drops its borrowed
            // attributes. The merge step brings the origin's attributes back.
            if ((attr != null) && (attr.OriginObject != null) && (!string.Equals(Id, attr.OriginObject.Id)))
            {
                int ret = attr.OriginObject.ModifyAttribute(attr.OriginName, attrNewValue);
                if (ret != 0) return ret;
                Update();
                MergePropertiesBetweenDifferentTypes(attr.OriginObject);
            }
            else
            {
                // build the xml sent to the server
                string texttopost = POST_PREFIX;
                // Attributes with options or an international value, and "current", are sent as an
                // element with a value attribute. For example, "state" set to "Done" becomes
                // <state value="Done"/> between the prefix and the suffix.
                if ((attr != null && attr.Options!= null && attr.Options.Count >= 0) ||
                    ((attr != null)) && (attr.IntlValue!=null) ||
                    "current".Equals(attrName))
                {
                    texttopost = texttopost + "<" + attrName + " value=\"" + SecurityElement.Escape(attrNewValue) + "\"/>";
                }
                else if (!WlmAttributeProp.Instance.IsSubNode(attrName, Type))
                {
                    // Attributes that are not sub-nodes go into the opening tag: <tasks><task id="42" >
                    // becomes <tasks><task id="42"  attr="v">.
                    texttopost = POST_PREFIX.Substring(0, POST_PREFIX.LastIndexOf(">", StringComparison.Ordinal));
                    texttopost = texttopost + " " + attrName + "=\"" + SecurityElement.Escape(attrNewValue) + "\">";
                }
                else
                {
                    // SecurityElement.Escape turns XML special characters into entities, so "a<b"
                    // is posted as "a&lt;b".
                    texttopost = texttopost + "<" + attrName + ">" + SecurityElement.Escape(attrNewValue) + "</" + attrName + ">";
                }

                texttopost = texttopost + POST_SUFFIX;

                // Errors from the post or the reload are swallowed; the result is judged only by
                // comparing the reloaded value below.
                try
                {
                    WlmObject wlmObject;
                    WlmCommands.WlmPost_getAttributes(CreationUrl,texttopost, out wlmObject);
                    Update();
                }
                catch (Exception)
                {
                }
                string strnew = GetAttributeValue(attrName);
                // Both null, or equal to the old value, means the server did not take the change.
                if (((strnew == null) && (attrValue == null)) || ((attrValue != null) && (attrValue.Equals(strnew))))
                    return -1;
                return 0;
            }

            return 0;
        }

        public void AddUrl(string name, string url)
        {
            _urlList.Add(new CommandUrl(name, url));
        }

        /// <summary>
        /// Without force, an object that is already loaded is left as is. With force, the URL list
        /// is emptied before reloading. Objects with no "uri" attribute return early and stay
        /// marked as not loaded.
        /// </summary>
        public void GetDetails(bool force=false)
        {
            if (AllPropertiesLoaded && !force) return;
            if (force) UrlList.Clear();
            string uri = GetAttributeValue(UriAttr);
            if (string.IsNullOrEmpty(uri) ) return;
            WlmClientOutput clientOutput;
            WlmCommands.generic_cmd_getAttributes(uri, this, out clientOutput);
            AllPropertiesLoaded = true;
        }

        /// <summary>
        /// Removes every borrowed attribute first, then force-reloads each origin object once and
        /// merges its attributes back. The hashtable is used only as a set, so an origin with many
        /// attributes is loaded once. This object reloads last.
        /// </summary>
        public void Update()
        {
            var origins = new Hashtable();
            var toRemove = new List<string>();
            foreach (WlmAttribute attr in AttributeHt.Values)
                if (null != attr.OriginObject)
                {
                    origins[attr.OriginObject] = "1";
                    toRemove.Add(attr.Name);
                }
            foreach (string key in toRemove)
                AttributeHt.Remove(key);
            foreach (WlmObject obj in origins.Keys)
            {
                {
                    obj.GetDetails(true);
                    MergePropertiesBetweenDifferentTypes(obj);
                }
            }
            GetDetails(true);
        }

        /// <summary>
        /// Objects with different keys throw. Otherwise attributes are merged, and children of the
        /// other object whose Key is not already present are appended to each list. A list shared
        /// by both objects is skipped.
        /// </summary>
        public void Merge(WlmObject obj, bool overwrite)
        {
            if (Key.Equals(obj.Key))
            {
                MergeProperties(obj, overwrite);

                if (obj.Children != Children)
                {
                    var childKeys = new Hashtable();
                    foreach (WlmObject child in Children)
                        childKeys[child.Key] = "1";
                    foreach (WlmObject child in obj.Children)
                        if (!childKeys.Contains(child.Key))
                            Children.Add(child);
                }

                if (obj.DisplayChildren != DisplayChildren)
                {
                    var childKeys = new Hashtable();
                    foreach (WlmObject child in DisplayChildren)
                        childKeys[child.Key] = "1";
                    foreach (WlmObject child in obj.DisplayChildren)
                        if (!childKeys.Contains(child.Key))
                            DisplayChildren.Add(child);
                }
            }
            else
                throw (new Exception("Merge between incompatible objects"));
        }

        /// <summary>
        /// Objects of the same type merge directly, keeping existing values. Otherwise both are
        /// loaded and each of obj's attributes is tagged with obj, its original key and a category
        /// taken from obj's display type. A key that clashes with one of this object's own
        /// attributes is stored under "&lt;DisplayType&gt;_&lt;key&gt;". For a family and "state"
        /// that is "Incident Family_state". A clash with an earlier borrowed attribute simply
        /// replaces it. The attribute objects themselves are obj's, changed in place.
        /// </summary>
        public void MergePropertiesBetweenDifferentTypes(WlmObject obj)
        {
            if (obj.Type == Type)
                MergeProperties(obj, false);
            else
            {
                GetDetails();
                obj.GetDetails();
                foreach (string key in obj.AttributeHt.Keys)
                {
                    var attr = (WlmAttribute) obj.AttributeHt[key];
                    attr.OriginObject = obj;
                    attr.OriginName = key;
                    attr.Category = Utility.CapitalizeFirstChar(obj.DisplayType) + " properties";
                    if (!AttributeHt.ContainsKey(key) ||
                        (null != ((WlmAttribute) AttributeHt[key]).OriginObject))
                        AttributeHt[key] = attr;
                    else
                    {
                        string newname = obj.DisplayType + "_" + key; 
                        attr.Category = Utility.CapitalizeFirstChar(obj.DisplayType) + " properties";
                        attr.Name = newname;
                        AttributeHt[newname] = attr;
                    }
                }
            }
        }


        public virtual void SearchForChildren()
        {
        }

        /// <summary>
        /// Two objects are equal when their keys match, or when both have no key.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;
            if (obj is WlmObject)
            {
                var o = obj as WlmObject;
                if ((Key != null) && (o.Key != null))
                    return Key.Equals(o.Key);
                return (Key == null) && (o.Key == null);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        /// <summary>
        /// Title and Id, e.g. "Crash[42]"; if building that string throws, the base type name is
        /// returned.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return Title + "[" + Id + "]";
            }
            catch (Exception)
            {
                return base.ToString();
            }
        }

        #endregion Methods
    }
}
