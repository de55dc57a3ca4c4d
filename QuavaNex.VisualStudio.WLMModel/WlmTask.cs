using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using QuavaNex.VisualStudio.WLMModel.Properties;

namespace QuavaNex.VisualStudio.WLMModel
{


  /// <summary>
  ///  tasks are used to list the implied components for each function
  /// </summary>
  public class WlmTask : WlmGenericTask
  {
    public const string Typename = "SOLVETORPrg_Task";
    const string PhdTypeAttr = "pHDType";
    const string PriorityAttr = "priority";

    public override string TypeTag
    {
      get { return "task"; }
    }


   public WlmTask(string name):base(name, Typename) {}


   public WlmTask(WlmObject obj):base(obj) { }


   public override List<Command> Commands
   {
     get
     {
       List<Command> commands = base.Commands;
       if (StatusDone != State)
       {
         string type = GetAttributeValue(PhdTypeAttr);
         if (type !=null && type.Contains("Implementation"))
         {
           List<Command> wsLinks = new List<Command>();

           if (null == Workspace)
           {
             wsLinks.Add(new Command(Command.ASSOCWS_CMD,WLMModel_Resources.Associate_to_Workspace));
             if (null!=WsManager.Instance.CurrentWorkspace)
              wsLinks.Add(new Command(Command.ASSOCCURRWS_CMD, WLMModel_Resources.Associate_to_current_Workspace));
           }else 
           {
             //if its not already the current
             if (!Workspace.Equals(WsManager.Instance.CurrentWorkspace))
             {
               wsLinks.Add(new Command(Command.OPENRELWS_CMD, string.Format(WLMModel_Resources.Open_associated_Workspace_, Workspace.Name)));
             }
             if (Workspace != null)
               wsLinks.Add(new Command(Command.RMWSASSOC_CMD, string.Format(WLMModel_Resources.Remove_association_with_Workspace_, Workspace.Name)));
           }
           if (wsLinks.Count != 0)
             commands.Add(new Command(WLMModel_Resources.Workspace_association, wsLinks));
         }
       }
       if (UrlList.Count != 0)
       {
         List<Command> nativeCmds = new List<Command>();
         foreach (CommandUrl cmd in UrlList)
           nativeCmds.Add(new Command(Command.DSXNATIVE_CMD, cmd.Name, cmd.Url));
         commands.Add(new Command(WLMModel_Resources.Native_commands, nativeCmds));
       }

       return commands;
     }
   }

    private WlmFunction RelatedFunction{ get { return Children.OfType<WlmFunction>().Select(obj => obj).ElementAtOrDefault(0); } }

    public override string Title
    {
      get
      {
          return Name + " " + GetAttributeValue(TitleAttr) + (RelatedFunction == null ? "" : " - " + RelatedFunction.Title); 
      }
    }

    #region Createtion API

    /// <summary>
    /// Tasks payload for manual creation of tasks
    /// </summary>
    public override string CreationXML
    {
      get
      {
        string xml = "<tasks>";

        string task = "";
        task += "<task description=\"" + SecurityElement.Escape(Description) + "\" policy=\"" + Policy + "\"/>";
        xml += task;
        xml += "</tasks>";
        return xml;
      }
    }

    #endregion

    public override string IconName
        {
            get
            {
                if (!StatusDone.Equals(State))
                    return Typename;
                return "SOLVETORPrg_Task_green";
            }
        }

    public override string Prio
        {
            get
            {
                String val = GetAttributeValue(PriorityAttr);
                if (String.IsNullOrEmpty(val))
                    val = "9";
                return "2" + val + Name;
            }
        }
  }
}
