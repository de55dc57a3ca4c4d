using System.Collections.Generic;
using QuavaNex.VisualStudio.WLMModel.Properties;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmFileChange : WlmObject
    {
        private const string Changed = "CHANGE_CONTENT";
        private const string ContentModIdAttr = "ContentModId";
        private const string Created = "CREATE";
        private const string Deleted = "DELETE";
        private const string ModifTypeAttr = "Modification type";
        private const string Moved = "MOVE";
        private const string SoftIdAttr = "SoftId";

        public const string Typename = "Software object change";
            
        public string ModificationType
        {
            get { return GetAttributeValue(ModifTypeAttr); }
            set { SetAttribute(ModifTypeAttr, value); }
        }
        public string ContentModificationId
        {
            get { return GetAttributeValue(ContentModIdAttr); }
            set { SetAttribute(ContentModIdAttr, value); }
        }
        public string SoftId
        {
            get { return GetAttributeValue(SoftIdAttr); }
            set { SetAttribute(SoftIdAttr, value); }
        }

        public override string Tooltip
        {
            get
            {
                if (null != ModificationType)
                {
                    if (ModificationType.Equals(Created)) return "Software object was created";
                    else if (ModificationType.Equals(Moved)) return "Software object was moved";
                    else if (ModificationType.Equals(Changed)) return "Software object content was changed";
                    else if (ModificationType.Equals(Deleted)) return "Software object was deleted";
                }
                return Name;
            }
        }

        public override string IconName
        {
            get
            {
                if (null != ModificationType)
                {
                    if (ModificationType.Equals(Created)) return "SOCCreated";
                    else if (ModificationType.Equals(Moved)) return "SOCMoved";
                    else if (ModificationType.Equals(Changed)) return "SOCModified";
                    else if (ModificationType.Equals(Deleted)) return "SOCDeleted";
                }
                return Typename;
            }
        }

        public WlmFileChange(WlmObject obj) : base(obj)
        {
        }

        public override List<Command> Commands
        {
            get
            {
                var cmds = base.Commands;
                if (Changed.Equals(ModificationType))
                {
                    var wcmds = new List<Command> { new Command(Command.VIEWPROMOTION_CMD, "View the original promotion") };
                    var del = Fathers[0] as WlmDelivery;
                    if ((del != null) && (del.IsNewDelivery))
                    {
                        wcmds.Add(new Command(Command.VIEWCURRENTDIFF_CMD, "View the current difference in the " + del.Workspace + " workspace"));
                        wcmds.Add(new Command(Command.CHECKDELIVAVAILABILITY_CMD, "Check if the modification is available in another workspace"));
                    }
                    if (0 != wcmds.Count)
                        cmds.Add(new Command("Change Tracking", wcmds));
                }
                return cmds;
            }
        }
    }
}
