using System;
using ElveLia;
using QuavaNex.VisualStudio.WLMModel.Properties;

namespace QuavaNex.VisualStudio.WLMModel
{
    public sealed class WlmDelivery : WlmObject
    {
        public const string Typename = "SOLVETORDel_AdeleInfo";
        private const string TreeidAttr = "treeId";
        private const string SiteidAttr = "siteId";
        private const string TreeNameAttr = "Tree Name";
        private const string WsRevisionAttr = "Workspace Revision";
        private const string WsRevisionNbAttr = "revision";
        private const string LocationAttr = "location";
        public const string ProfileAttr = "Profile";
        private const string MinusPrgLoadedAttr = "MinusProgramLoaded";

        public override string IconName
        {
            get { return Typename; }
        }

        public WlmDelivery(WlmObject obj) : base(obj)
        {
            if (string.IsNullOrEmpty(GetAttributeValue(MinusPrgLoadedAttr)))
            {
                var change = new WlmSystemObject { Id = "ref_" + Id };
                Children.Add(change);
            }                
        }

        private string getModification(string softObjType, string softObjState, bool chDeleted, bool move, bool chDescr, bool chContent, bool chExec)
        {
            string vOp = null;
            if ("FILE_ELEM".Equals(softObjType))
            {
                if (chDeleted && move && chDescr && chContent && chExec && "NOT_DEL".Equals(softObjState)) vOp = "CREATE";
                else if (!chDeleted && !move && !chDescr && chContent && !chExec && "NOT_DEL".Equals(softObjState)) vOp = "CHANGE_CONTENT";
                else if (!chDeleted && move && !chDescr && !chContent && !chExec && "NOT_DEL".Equals(softObjState)) vOp = "MOVE";
                else if (chDeleted && !move && !chDescr && !chContent && !chExec && "DEL".Equals(softObjState)) vOp = "DELETE";
                else if (chDeleted && !move && !chDescr && !chContent && !chExec && "NOT_DEL".Equals(softObjState)) vOp = "RESTORE";
            }
            else
            {
                if (chDeleted && move && chDescr && !chContent && !chExec && "NOT_DEL".Equals(softObjState)) vOp = "CREATE";
                else if (!chDeleted && move && !chDescr && !chContent && !chExec && "NOT_DEL".Equals(softObjState)) vOp = "MOVE";
                else if (chDeleted && !move && !chDescr && !chContent && !chExec && "DEL".Equals(softObjState)) vOp = "DELETE";
                else if (chDeleted && !move && !chDescr && !chContent && !chExec && "NOT_DEL".Equals(softObjState)) vOp = "RESTORE";
            }
            return vOp;
        }

        public override void SearchForChildren()
        {
            char[] endOfLine = { '\n' };
            ElveLia.Log.HistoryLog("command", "minusprogram");
            var mp = WlmConnection.GetRequestContentAsString("/enovia/rest/adeleinfo/" + Id + "/minusprogram");
            if (mp == null)
                throw new Exception("The file changes of delivery " + Id + " cannot be read");
            var details = mp.Split(endOfLine);
            GetDetails(false);
            string myId = GetAttributeValue(TreeidAttr);
            if (string.IsNullOrEmpty(myId))
                throw new Exception("No Tree Id for delivery " + Id);
            string softObjType = null;
            string softObjState = null;
            bool chDeleted = false;
            bool move = false;
            bool chDescr = false;
            bool chContent = false;
            bool chExec = false;
            int noDetail = 1;
            WlmFileChange wlmFileChange = null;
            string descr = null;
            foreach (var line in details)
            {
                char[] separator = { '|' };
                var columns = line.Split(separator);
                if ("WS_CONTEXT".Equals(columns[0]) && myId.Equals(columns[2]))
                {
                    SetAttribute(TreeNameAttr, columns[1]);
                    SetAttribute(WsRevisionAttr, columns[5]);
                }
                else if ("_SOFT_OBJ".Equals(columns[0]))
                {
                    var softId = columns[1];
                    softObjState = columns[2];
                    softObjType = columns[4];
                    var ctId = Id + "." + noDetail++;
                    var detailId = columns[3];
                    var obj = new WlmObject { Type = WlmFileChange.Typename };
                    wlmFileChange = new WlmFileChange(obj);
                    chDeleted = false;
                    move = false;
                    chDescr = false;
                    chContent = false;
                    chExec = false;
                    wlmFileChange.SoftId = detailId;
                    wlmFileChange.Id = ctId;
                    wlmFileChange.Title = softId;
                    wlmFileChange.ModificationType = "";
                    wlmFileChange.AllPropertiesLoaded = true;
                    descr = null;
                    Children.Add(WlmObjectManager.Instance.AddOrUpdateObject(obj));
                }
                else if ("__SO_CHG_GRP_CR".Equals(columns[0]))
                {
                    descr = columns[2];
                    chDeleted |= "CH_DELETED".Equals(descr);
                    move |= "MOVE".Equals(descr);
                    chDescr |= "CH_DESCR".Equals(descr);
                    chContent |= "CH_CONTENT".Equals(descr);
                    chExec |= "CH_EXEC".Equals(descr);
                }
                else if ("___SO_CHG".Equals(columns[0]))
                {
                    if ("unknown".Equals(columns[1]))
                    {
                        chDeleted ^= "CH_DELETED".Equals(descr);
                        move ^= "MOVE".Equals(descr);
                        chDescr ^= "CH_DESCR".Equals(descr);
                        chContent ^= "CH_CONTENT".Equals(descr);
                        chExec ^= "CH_EXEC".Equals(descr);
                    }
                    else if ("CH_CONTENT".Equals(descr))
                        wlmFileChange.ContentModificationId = columns[1];
                    if (null != wlmFileChange)
                        wlmFileChange.ModificationType = getModification(softObjType, softObjState, chDeleted,
                                                                         move, chDescr, chContent, chExec);
                }
            }
        }

        public string Tree
        {
            get
            {
                var fields = Title.Split('.');
                return fields[2];
            }
        }

        public string SiteId
        {
            get { return GetAttributeValue(SiteidAttr); }
        }

        public string CreationWs
        {
            get
            {
                var fields = Title.Split('.');
                return fields[1];
            }
        }

        public string Workspace
        {
            get
            {
                var fields = GetAttributeValue(LocationAttr).Split('.');
                return fields[1];
            }
        }

        public string Profile
        {
            get { return GetAttributeValue(ProfileAttr); }
        }

        public string CreationDate
        {
            get { return GetAttributeValue(OriginatedAttr); }
        }

        public string WorkspaceRevision
        {
            get
            {
                var fields = Title.Split('.');
                return fields[1] + "." + fields[2] + "." + fields[3];
            }
        }

        public override System.Collections.Generic.List<Command> Commands
        {
            get
            {
                var cmds = base.Commands;
                if (IsNewDelivery)
                    cmds.Add(new Command(Command.CHECKDELIVAVAILABILITY_CMD, "Check if the delivery is available in another workspace"));
                return cmds;
            }
        }

        public bool IsNewDelivery
        {
            get { return !("-1".Equals(GetAttributeValue(WsRevisionNbAttr))); }
        }

        public override string Tooltip
        {
            get
            {
                var value = GetAttributeValue(OriginatedAttr);
                return Description +
                        (value == null ? "" : "Promotion date : " + value.Replace('T', ' '));
            }
        }

        public override string Title
        {
            get
            {
                GetDetails(false);
                return base.Title;
            }
        }
    }
}
