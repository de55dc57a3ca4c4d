using System.Collections.Generic;
using System.Security;
using QuavaNex.VisualStudio.WLMModel.Properties;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmGenericDocument : WlmObject
    {
        private const string IsversionobjectAttr = "isVersionObject";
        public const string LockedAttr = "locked";
        public const string VersionpolicyValue = "Version";
        private string _mFilePath;
        private WlmObject _mRelObject;

        protected WlmGenericDocument(WlmObject obj) : base(obj)
        {
        }

        protected WlmGenericDocument(string name, string type) : base(name, type)
        {
        }


        public override bool Locked
        {
            get { return ("FALSE" != GetAttributeValue(LockedAttr)); }
        }

        public string FilePath
        {
            get { return _mFilePath; }
            set { _mFilePath = value; }
        }

        public override string Title
        {
            get { return GetAttributeValue(TitleAttr); }
            set { SetAttribute(TitleAttr, value); }
        }

        public override List<Command> Commands
        {
            get
            {
                var cmds = new List<Command>();
                if ("True" == GetAttributeValue(IsversionobjectAttr))
                {
                    cmds.Add(new Command(Command.DOWNLOADDOC_CMD, WLMModel_Resources.Open_this_document));
                    if (1 != Fathers.Count ||
                            1 != Fathers[0].Fathers.Count ||
                            !(Fathers[0].Fathers[0] is WlmIncident))
                    {
                        cmds.Add(new Command(Command.UPLOADDOC_CMD, WLMModel_Resources.Upload_a_new_version_of_the_document));
                        cmds.Add(("FALSE" == GetAttributeValue(LockedAttr)) ?
                                 new Command(Command.DOCLOCK_CMD, WLMModel_Resources.Lock_this_document) :
                                 new Command(Command.DOCUNLOCK_CMD, WLMModel_Resources.Unlock_this_document));
                    }
                }
                return cmds;
            }
        }

        public override string CreationUrl
        {
            get { return "/enovia/rest/documents"; }
        }

        public WlmObject RelObject
        {
            protected get { return _mRelObject; }
            set { _mRelObject = value; }
        }

        public override string TypeTag
        {
            get { return "document"; }
        }

        public override string Tooltip
        {
            get { return base.Tooltip + WLMModel_Resources.rnrnUse_drag_and_drop_to_copy_this_document_to_a_Windows_Folderrnyou_can_also_update_the_document_by_dropping_a_new_version_on_it; }
        }
    }

    public class WlmDesignDocument : WlmGenericDocument
    {
        public const string Typename = "SOLVETORFun_DesignDocument";
        public const string DocpolicyValue = "SOLVETORFun_DesignDocumentPolicy";

        public WlmDesignDocument(string name) : base(name, Typename)
        {
        }

        public WlmDesignDocument(WlmObject obj) : base(obj)
        {
        }

        public override string IconName
        {
            get { return Typename; }
        }

        public override string CreationXML
        {
            get
            {
                var xml = "<documents><document type=\"SOLVETORFun_DesignDocument\" title=\"" + SecurityElement.Escape(Title) + "\" description=\"" +
                        SecurityElement.Escape(Description) + "\" policy=\"" + Policy + "\">";
                if (DocpolicyValue.Equals(Policy))
                {
                    if (RelObject != null)
                    {
                        xml += "<referenced type=\"" + RelObject.Type + "\" revision=\"0\" name=\"" + RelObject.Name +
                                "\" id=\"" + RelObject.Id + "\" />";
                    }
                }
                xml += "</document></documents>";
                return xml;
            }
        }
    }

    
    
    public class WlmDocument : WlmGenericDocument
    {
        public const string Typename = "Document";
        public const string DocpolicyValue = "Document";

        public WlmDocument(string name) : base(name, Typename)
        {
        }

        public WlmDocument(WlmObject obj) : base(obj)
        {
        }

        public override string IconName
        {
            get { return Typename; }
        }

        public override string CreationXML
        {
            get
            {
                var xml = "<documents><document type=\"Document\" title=\"" + SecurityElement.Escape(Title) + "\" description=\"" +
                        SecurityElement.Escape(Description) + "\" policy=\"" + Policy + "\">";
                if (DocpolicyValue.Equals(Policy))
                {
                    if (RelObject != null)
                    {
                        xml += "<referenced type=\"" + RelObject.Type + "\" revision=\"0\" name=\"" + RelObject.Name +
                                "\" id=\"" + RelObject.Id + "\" />";
                    }
                }
                xml += "</document></documents>";
                return xml;
            }
        }
    }
}
