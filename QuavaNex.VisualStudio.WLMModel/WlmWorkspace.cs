using System.Collections.Generic;
using ElveLia;
using QuavaNex.VisualStudio.WLMModel.Properties;

namespace QuavaNex.VisualStudio.WLMModel
{

  public class WlmWorkspace : WlmObject
  {
      public const string Typename = "workspace";
      public const string RespAttr = "owner";
      const string ProjdirAttr = "fullname";
      private string _projectionDirectory = "";

    public string WorkingFolderId { get; set; }
    public string WorkingFolderKey { get; private set; }

    public string ProjectionDirectory
        {
            get
            {
                if (!string.IsNullOrEmpty(_projectionDirectory))
                    return _projectionDirectory;
                string val = GetAttributeValue(ProjdirAttr);
                if (!string.IsNullOrEmpty(val))
                {
                    _projectionDirectory = val;
                    return val;
                }
                return "";
            }
            set
            {
                SetAttribute(ProjdirAttr, value);
                _projectionDirectory = value;
            }
        }

        public WlmWorkspace(string name) : base(name, Typename) { }

        public WlmWorkspace(WlmObject obj) : base(obj)
        {
            Type = Typename;
        }

        public override string IconName
        {
            get
            {
                return Typename;
            }
        }

    public override List<Command> Commands
        {
            get
            {
                List<Command> res = new List<Command>();
                if (!Equals(WsManager.Instance.CurrentWorkspace))
                    res.Add(new Command(Command.OPENRELWS_CMD,WLMModel_Resources.Open));
                if (Log.Debug>0)
                    res.Add(new Command(Command.GETWF_CMD,WLMModel_Resources.Show_working_folders));
                return res;
            }
        }

        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(Name) ? Id : Name;
        }
    }
}
