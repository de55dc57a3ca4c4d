using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElveLia;
using QuavaNex.VisualStudio.WLMModel.Properties;

namespace QuavaNex.VisualStudio.WLMModel
{

  #region  Filters
    public enum AttributeType
    {
        Int,
        Float,
        Date,
        String
    }

    #endregion


  #region Model

  public class WlmObjectManager
  {
     public const string EmptyVal = "empty";
     public const string NotApplicableVal = "-";

    private static readonly object Padlock = new object();

    private Hashtable _wlmObjectHt;
    private bool _connected;

    private static WlmObjectManager _instance;

  

    public Hashtable Objects
    {
      get { return _wlmObjectHt; }
    }
 

    /// <summary>
    /// A list of all objects
    /// </summary>
    public ICollection<WlmObject> WlmObjectList
    {
      get
      {
        return _wlmObjectHt.Values.Cast<WlmObject>().ToList();
      }
    }

    public int WlmObjectListCount
    {
      get { return _wlmObjectHt.Count; }
    }

    public static bool Connected
    {
      set { Instance._connected = value; }
    }

    #region Constructor
    
    /// <summary>
    /// A repository for all Wlm Objects
    /// </summary>
    private WlmObjectManager()
    {
      Clear();
    }
    
    #endregion

    #region Type specializations

        /// <summary>
        /// Gets a specialized object from a ws object. That kind of object is needed to call the type specific methods
        /// </summary>
        /// <param name="wlmObject">The object to specialize</param>
        /// <returns></returns>
        public static WlmObject GetSpecializedObject(WlmObject wlmObject)
        {
            if (IsSpecializedObject(wlmObject))
            {
                return wlmObject;
            }

            string type = wlmObject.Type;

            if ("DSXECO_ECO".Equals(type))
            {
                type = wlmObject.Type = WlmIncident.Typename;

            }

            if (WlmWorkspace.Typename.Equals(type) || type == "parent" || type == "DSXWLM_WS_INFO" || type == "extWLMClientWorkspaceType")
            {
                return new WlmWorkspace(wlmObject);
            }
            if (WlmTask.Typename.Equals(type))
            {
                var phdTypeAttribute = (WlmAttribute) wlmObject.AttributeHt["pHDType"];
                if (phdTypeAttribute != null && phdTypeAttribute.Value == "Fix"){
                    return new WlmBug(wlmObject);

                }
                return new WlmTask(wlmObject);
            }
            if (WlmBug.Typename.Equals(type))
            {
                return new WlmBug(wlmObject);
            }
            if (WlmFileChange.Typename.Equals(type))
            {
                return new WlmFileChange(wlmObject);
            }
            if (WlmProject.Typename.Equals(type))
            {
                return new WlmProject(wlmObject);
            }
            if (WlmIncident.Typename.Equals(type) || type == "irs")
            {
                return new WlmIncident(wlmObject);
            }
            if (WlmFile.Typename.Equals(type))
            {
                return new WlmFile(wlmObject);
            }
            if (WlmFiles.Typename.Equals(type))
            {
                return new WlmFiles(wlmObject);
            }
            if (WlmSignoff.Typename.Equals(type))
            {
                return new WlmSignoff(wlmObject);
            }
            if (WlmFunction.Typename.Equals(type))
            {
                return new WlmFunction(wlmObject);
            }
            if (WlmProgram.Typename.Equals(type))
            {
                return new WlmProgram(wlmObject);
            }
            if (WlmSpecificationDocument.Typename.Equals(type))
            {
                return new WlmSpecificationDocument(wlmObject);
            }
            if (WlmDocument.Typename.Equals(type))
            {
                return new WlmDocument(wlmObject);
            }
            if (WlmDesignDocument.Typename.Equals(type))
            {
                return new WlmDesignDocument(wlmObject);
            }
            if (WlmRegular.Typename.Equals(type))
            {
                return new WlmRegular(wlmObject);
            }
            if (WlmRelease.Typename.Equals(type))
            {
                return new WlmRelease(wlmObject);
            }
            if (WlmDelivery.Typename.Equals(type))
            {
                return new WlmDelivery(wlmObject);
            }
            if (WlmSystemObject.Typename.Equals(type))
            {
                return new WlmSystemObject(wlmObject);
            }
            if (WlmFamily.Typename.Equals(type))
            {
                return new WlmFamily(wlmObject);
            }
            if (WlmIntent.Typename.Equals(type))
            {
                return new WlmIntent(wlmObject);
            }
            return wlmObject;
        }

        /// <summary>
        /// Gets a specialized object from a ws object. That kind of object is needed to call the type specific methods
        /// </summary>
        /// <param name="wlmObject">The object to specialize</param>
        /// <param name="type">object Type</param>
        /// <returns></returns>
        public static WlmObject GetSpecializedObject(WlmObject wlmObject, string type)
        {
            wlmObject.Type = type;
            return GetSpecializedObject(wlmObject);
        }

        #endregion

        public bool Contains(string key)
        {
            if (String.IsNullOrEmpty(key))
                return false;
            return _wlmObjectHt.Contains(key);
        }

    public static bool IsSpecializedObject(WlmObject wlmObject)
    {
        string type = wlmObject.GetType().Name;
        return !"WlmObject".Equals(type);

    }

        public void CheckModel()
    {
 
        if (Log.Debug > 2)
        {
            foreach (WlmObject obj in Objects.Values)
            {
                CheckModel(obj, new List<WlmObject>());
            }
        }
    }

    private void CheckModel(WlmObject obj, List<WlmObject> parentList)
    {
        if (parentList.Contains(obj))
            return;
        parentList.Add(obj);

        if (!(Objects.ContainsKey(obj.Key) && Equals(Objects[obj.Key], obj)))
        {
            WlmObject newObj = GetSpecializedObject(obj);
            if (IsSpecializedObject(newObj))
                MessageBox.Show(string.Format(WLMModel_Resources._0_not_in_the_model, obj.Name));
        }
        else
        {
            foreach (WlmObject child in obj.Children)
              CheckModel(child, parentList);
        }
    }


    /// <summary>
    /// Returns the list of all objects of the given type
    /// </summary>
    /// <returns></returns>
    public IEnumerable<WlmObject> GetObjectsByType(string typeName)
    {

      if (typeName == null)
        throw new ArgumentNullException("typeName");

      return Objects.Values.Cast<WlmObject>().Where(item => typeName.Equals(item.Type)).ToList();

    }


    public IEnumerable<WlmObject> GetObjectsByTypes(IEnumerable<string> typeNames)
    {
      if (typeNames == null)
        throw new ArgumentNullException("typeNames");

      List<WlmObject> objs = new List<WlmObject>();
      foreach (string type in typeNames)
      {
        objs.AddRange(GetObjectsByType(type));
      }
      return objs;
    }


    public IEnumerable<T> GetObjects<T>()
    {
      Type type = typeof(T);

      string[] typenames = { };

      if (type == typeof(WlmWorkspace)) typenames = new[] { WlmWorkspace.Typename, "parent", "DSXWLM_WS_INFO", "extWLMClientWorkspaceType" };
      if (type == typeof(WlmTask)) typenames = new[] { WlmTask.Typename };
      if (type == typeof(WlmFileChange)) typenames = new[] { WlmFileChange.Typename };
      if (type == typeof(WlmProject)) typenames = new[] { WlmProject.Typename };
      if (type == typeof(WlmFunction)) typenames = new[] { WlmFunction.Typename };
      if (type == typeof(WlmIncident)) typenames = new[] { WlmIncident.Typename, "irs" };
      if (type == typeof(WlmBug)) typenames = new[] { WlmBug.Typename };
      if (type == typeof(WlmFile)) typenames = new[] { WlmFile.Typename };
      if (type == typeof(WlmFiles)) typenames = new[] { WlmFiles.Typename };
      if (type == typeof(WlmFileChange)) typenames = new[] { WlmFileChange.Typename};
      if (type == typeof(WlmSignoff)) typenames = new[] { WlmSignoff.Typename };
      if (type == typeof(WlmProgram)) typenames = new[] { WlmProgram.Typename };
      if (type == typeof(WlmSpecificationDocument)) typenames = new[] { WlmSpecificationDocument.Typename };
      if (type == typeof(WlmDocument)) typenames = new[] { WlmDocument.Typename };
      if (type == typeof(WlmDesignDocument)) typenames = new[] { WlmDesignDocument.Typename };
      if (type == typeof(WlmRegular)) typenames = new[] { WlmRegular.Typename };
      if (type == typeof(WlmRelease)) typenames = new[] { WlmRelease.Typename };
      if (type == typeof(WlmDelivery)) typenames = new[] { WlmDelivery.Typename };
      if (type == typeof(WlmSystemObject)) typenames = new[] { WlmSystemObject.Typename };
      if (type == typeof(WlmFamily)) typenames = new[] { WlmFamily.Typename };
      if (type == typeof(WlmIntent)) typenames = new[] { WlmIntent.Typename };
      return GetObjectsByTypes(typenames).Cast<T>();

    }

    /// <summary>
    /// Returns the specialized object stored under the given key
    /// </summary>
    /// <returns></returns>
    public WlmObject GetObject(string key)
    {

      if (Contains(key))
      {
        var obj = (WlmObject) _wlmObjectHt[key];
        return GetSpecializedObject(obj);
      }

      return null;
    }

    /// <summary>
    /// Returns the first object with the given type and name
    /// </summary>
    /// <returns></returns>
    public WlmObject GetObject(string type, string name)
    {



        return Objects.Values.Cast<WlmObject>().FirstOrDefault(obj => type == obj.Type && name == obj.Name);
    }

    public void Clear()
    {
      _wlmObjectHt = new Hashtable();
    }

    private void ClearDisplay()
    {
      foreach (WlmObject obj in Objects.Values)
        obj.DisplayChildren = new WlmObjectList();
    }

    /// <summary>
    /// Calculates the right panel values
    /// </summary>
    public void ComputeDisplay()
    {

      Instance.ClearDisplay();

      List<string> objKeyList = new List<string>();
      foreach (string objKey in Objects.Keys)
      {
        WlmObject obj = GetObject(objKey);
        obj.DisplayChildren = new WlmObjectList();
        objKeyList.Add(objKey);
      }

      foreach (string objKey in objKeyList)
      {
        WlmObject obj = GetObject(objKey);
        // Special actions
        if (obj is WlmTask)
        {
                    if ("System".Equals(obj.GetAttributeValue("pHDType")))
                    {
                        continue;
                    }

                    if ("Test".Equals(obj.GetAttributeValue("pHDType")))
                    {
                        continue;
                    }

          if ("Specify".Equals(obj.GetAttributeValue("pHDType")))
          {
                continue;
              }

          WlmProject proj = null;
          WlmFunction fct = null;


          foreach (WlmObject rel in obj.Children)
          {
            if (rel is WlmProject)
              proj = rel as WlmProject;
            if (rel is WlmFunction)
              fct = rel as WlmFunction;
            if (rel is WlmDelivery)
              obj.DisplayChildren.Add(rel);

          }

          if(proj!=null && fct!=null)
          {
            bool found = false;
            foreach (WlmObject rel in proj.DisplayChildren)
            {
              found = found || rel.Key == fct.Key;
            }
            if (!found)
              proj.DisplayChildren.Add(fct);

            found = false;
            foreach (WlmObject rel in fct.DisplayChildren)
            {
              found = found || rel.Key == obj.Key;
            }
            if (!found)
              fct.DisplayChildren.Add(obj);
          }
        }
        else if (obj is WlmBug)
        {
          foreach (WlmObject rel in obj.Children)
          {
            if (rel is WlmWorkspace && Log.Debug>0)
              obj.DisplayChildren.Add(rel);
            if (rel is WlmDelivery)
              obj.DisplayChildren.Add(rel);
          }
        }
        else
        {
          if (obj is WlmFunction)
          {
            continue;
          }

          if (obj is WlmGenericDocument)
          {
                        if (WlmGenericDocument.VersionpolicyValue.Equals(obj.Policy))
                        {
                            continue;
                        }

            foreach (WlmObject docFather in obj.Fathers)
            {
              if (docFather is WlmFamily)
              {
                foreach (WlmObject father in docFather.Fathers)
                {
                  if (father is WlmIncident)
                  {
                    foreach (WlmObject child in father.Children)
                    {
                      if (child is WlmBug)
                      {
                        foreach (WlmObject doc in obj.Children)
                        {
                          if (doc is WlmGenericDocument)
                            child.DisplayChildren.Add(doc);
                        }
                      }
                    }
                  }
                }
              }
              else
              {
                if (docFather is WlmIncident)
                {
                  foreach (WlmObject child in docFather.Children)
                  {
                    if (child is WlmBug)
                    {
                      foreach (WlmObject doc in obj.Children)
                      {
                        if (doc is WlmGenericDocument)
                          child.DisplayChildren.Add(doc);
                      }
                    }
                  }

                }
                else {
                  foreach (WlmObject rel in obj.Children)
                  {
                    if (rel is WlmGenericDocument)
                      docFather.DisplayChildren.Add(rel);
                  }
                }
              }
            }
          }
          else if (obj is WlmIncident)
          {

            WlmBug bug = null;
            WlmRegular reg = null;
            foreach (WlmObject rel in obj.Children)
            {
              if (rel is WlmBug)
                bug = rel as WlmBug;
              else if (rel is WlmRegular)
                reg = rel as WlmRegular;
            }

            if (bug != null && null != reg)
              reg.DisplayChildren.Add(bug);
          } else {
            if (obj is WlmWorkspace)
            {
              continue;
            }
            if (obj is WlmDelivery)
            {
              foreach (WlmObject rel in obj.Children)
              {
                obj.DisplayChildren.Add(rel);
              }
            }
          }
        }
      }
    }

        public WlmObject AddOrUpdateObject(WlmObject wlmObject)
    {
      Debug.Assert(wlmObject.Type != null);
      return AddOrUpdateObject(wlmObject, new WlmObjectList());
    }



    /// <summary>
    /// Add or update a wlmObject and its children  from the WLM dump
    /// </summary>
    /// <param name="wlmObject"></param>
    /// <param name="objList"></param>
    /// <returns></returns>
    private WlmObject AddOrUpdateObject(WlmObject wlmObject, WlmObjectList objList)
    {
      objList.Add(wlmObject);

      if (Contains(wlmObject.Key))
      {
        ((WlmObject) Objects[wlmObject.Key]).Merge(wlmObject, true);

      } else {
        Objects[wlmObject.Key] = GetSpecializedObject(wlmObject);
      }
      Debug.Assert(wlmObject.Key == ((WlmObject) Objects[wlmObject.Key]).Key);

      // update children

      if (wlmObject.Children != null)
      {
        for (int i = 0; i < wlmObject.Children.Count; i++)
        {
          WlmObject child = wlmObject.Children[i];
          // not all children exits in WLM database because only to level option
          if (!objList.ContainsId(child.Id))
            wlmObject.Children[i] = AddOrUpdateObject(child, objList);
          else
            wlmObject.Children[i] = GetObject(child.Id);
        }
      }
      return (WlmObject)Objects[wlmObject.Key];

    }

    /// <summary>
    /// Delete a given object from the list
    /// </summary>
    /// <param name="wlmObject">Object to delete</param>
    public void DeleteObject(WlmObject wlmObject)
    {
      _wlmObjectHt.Remove(wlmObject.Key);
    }

    /// <summary>
    /// return the most specific type possible
    /// </summary>
    /// <param name="attrName"></param>
    /// <returns></returns>
    public AttributeType GetAttributeType(string attrName)
    {
      Boolean isInt = true;
      Boolean isDate = true;
      Boolean isFloat = true;

      bool noValue = true;

      List<WlmObject> objList = (from WlmObject obj in Objects.Values
                                               where (obj is WlmBug || obj is WlmTask)
                           select obj).ToList();


      foreach (WlmObject wlmObj in objList)
      {
        var val = wlmObj.GetAttributeValue(attrName);

        if (string.IsNullOrEmpty(val))
          continue;
        noValue = false;

        int tmpInt;
        float tmpFloat;
        if (isInt) 
          isInt = int.TryParse(val, out tmpInt);
        if (isFloat)  {
          isFloat = float.TryParse(val,  NumberStyles.Any, CultureInfo.InvariantCulture , out tmpFloat);
        }

        if (isDate)
        {
          Regex re = new Regex("20[0-9][0-9]-[0-9][0-9]-[0-9][0-9].*");
          Match m = re.Match(val);
          if (!m.Success)
            isDate = false;
        }
      }

      if (noValue)
        return AttributeType.String;

      if (isInt)
        return AttributeType.Int;

      if (isFloat)
        return AttributeType.Float;

      if (isDate)
        return AttributeType.Date;


      return AttributeType.String;
    }

    /// <summary>
    /// Get list of values with the number of occurence of a given attribute
    /// </summary>
    /// <param name="attr"></param>
    /// <param name="hash"></param>
    /// <param name="count"></param>
    public void GetAttributeValues(string attr, out Hashtable hash, out int count)
    {
      hash = new Hashtable();
      count = 0;

      foreach (WlmObject wlmObject in WlmObjectList.Where(x => x is WlmBug || x is WlmTask))
      {
        count++;

        string attrVal = wlmObject.GetAttributeValue(attr) ?? NotApplicableVal;

        if ("".Equals(attrVal))
          attrVal = EmptyVal;

        int prevCount;
        if (!hash.ContainsKey(attrVal))
          prevCount = 0;
        else
          prevCount = (int) hash[attrVal];

        hash[attrVal] = prevCount + 1;
      }
    }

    public static WlmObjectManager Instance
    {
      get
     {
           lock (Padlock)
           {
               return _instance ?? (_instance = new WlmObjectManager());
           }
       }
    }

        /// <summary>
        /// Create Object in ENOVIA from WLM object
        /// CR 2935
        /// FR
        /// </summary>
        /// <param name="obj">Object to create in Enovia</param>
        /// <param name="createdObjList">List with the creted object in ENOVIA</param>
        public void CreateObjectInEnovia(WlmObject obj, out List<WlmObject> createdObjList)
        {
            createdObjList = new List<WlmObject>();

            var url = obj.CreationUrl;
            var xml = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>";
            xml += obj.CreationXML;

            WlmObject createdObj = null;

            var success = false;

            if (obj is WlmFunction || obj is WlmTask)
                success = WlmCommands.WlmPost_getAttributes(url, xml, out createdObj);
            else if (obj is WlmGenericDocument)
                success = WlmCommands.WlmPost_getChildren(url, xml, out createdObj);

            if (success)
            {
                createdObj = Instance.AddOrUpdateObject(createdObj);

                createdObjList.Add(createdObj);
            }

        }

  }

  #endregion



  }
