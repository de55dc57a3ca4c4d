using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.WLMModel
{


  public class WlmFilterName : IComparable
  {

    private string _internalName;
    public string DisplayName { get; set; }

    private WlmFilterName() { }

    public WlmFilterName(string internalName, string displayName)
    {
      _internalName = internalName;
      DisplayName = displayName;
    }

    public string InternalName
    {
      get { return _internalName; }
      set { _internalName = value; }
    }

    public int CompareTo(object obj)
    {
      WlmFilterName item = (WlmFilterName) obj;
      return String.Compare(DisplayName, item.DisplayName, StringComparison.Ordinal);

    }

    public override int GetHashCode()
    {
      return _internalName != null ? _internalName.GetHashCode() : 0;
    }

    public override bool Equals(object obj)
    {
      var other = obj as WlmFilterName;
      return other != null && _internalName == other._internalName;
    }
  }

  public class WlmSettings 
  {
    [NonSerialized]
    private static readonly object Padlock = new object();

    public List<WlmFilterName> Filters;

    private static WlmSettings _instance;

    public static WlmSettings Instance
    {
        get {
            lock (Padlock)
            {
                return _instance ?? (_instance = GetFromFile());
            }
        }
    }

    private WlmSettings()
    {
      Filters = new List<WlmFilterName>();
    }

    private static string SettingFileName
    {
      get { return CatToolServices.UserSettingsPath("WLM.xml"); }
    }

    private static WlmSettings GetFromFile()
    {
      WlmSettings settings = new WlmSettings();
      StreamReader sr = null;
      if (!File.Exists(SettingFileName))
        return settings;

      try
      {
        sr = new StreamReader(SettingFileName);
        XmlSerializer xs = new XmlSerializer(typeof(WlmSettings));
        settings = (WlmSettings) xs.Deserialize(sr);
        sr.Close();
      }
      catch
      {
        if (sr != null) sr.Close();
      }
      return settings;
    }

    public void WriteToFile()
    {
            var sw = new StreamWriter(SettingFileName);
      try
      {
        XmlSerializer xs = new XmlSerializer(typeof(WlmSettings));
        xs.Serialize(sw, this);
      }
      catch (Exception e)
      {
        ElveLia.Log.SilentReport(e);
      }
      sw.Close();
    }
  }
}
