/*
 * Models a bug task whose meaning comes mostly from its linked incident. That incident is the
 * first WlmIncident among its children, refetched from the object manager when possible, and it
 * leads to the incident's family and release. From these and its own attributes the bug builds the
 * workspace-association menu, a display title, an icon and a sort key, and a tooltip. Promoting it
 * to Assigned first posts to the incident's StartTechnicalAnalysis link and refreshes the bug
 * before the ordinary state change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmBug : WlmGenericTask
    {
        public const string Typename = "DSXWI_Bug";
        public const string TargetCorrDateAttr = "targetDate";
        private const string HmaflagAttr = "hmaflag";

        public WlmBug(WlmObject obj) : base(obj)
        {
        }

        /// <summary>
        /// When not Done: without a workspace it offers association, plus association to the
        /// current workspace when one is open; with one it offers to open it when it isn't the
        /// current one, and to remove it. When Done: only removal, and only when a workspace is
        /// set. The entries are grouped under one parent command, and the list is empty when there
        /// are none.
        /// </summary>
        public override List<Command> Commands
        {
            get
            {
                var commands = new List<Command>();
                var wsAssociations = new List<Command>();

                if (!StatusDone.Equals(State))
                {
                    if (null == Workspace)
                    {
                        wsAssociations.Add(new Command(Command.ASSOCWS_CMD, "Associate to Workspace"));
                        if (null != WsManager.Instance.CurrentWorkspace)
                            wsAssociations.Add(new Command(Command.ASSOCCURRWS_CMD, "Associate to current Workspace"));
                    }
                    else
                    {
                        if (!Workspace.Equals(WsManager.Instance.CurrentWorkspace))
                            wsAssociations.Add(new Command(Command.OPENRELWS_CMD, "Open related Workspace [" + Workspace.Name + "]"));
                        wsAssociations.Add(new Command(Command.RMWSASSOC_CMD, "Remove association with Workspace [" + Workspace.Name + "]"));
                    }                    
                }
                else if(null != Workspace)
                    wsAssociations.Add(new Command(Command.RMWSASSOC_CMD, "Remove association to Workspace [" + Workspace.Name + "]"));
                if (wsAssociations.Count > 0)
                    commands.Add(new Command("Workspace association", wsAssociations));
                return commands;
            }
        }
        
        public WlmIncident RelatedIr
        {
            get
            {
                foreach (var obj in Children)
                    if ((obj as WlmIncident) != null) {
                        // Prefers the object manager's copy of the incident by Id. If the manager
                        // holds no object, the child itself is used; if it holds one that isn't an
                        // incident, the result is null.
                        var result = WlmObjectManager.Instance.GetObject(obj.Id);
                        return result != null ? result as WlmIncident : obj as WlmIncident;
                    }
                return null;
            }
        }

        public WlmFamily RelatedFamily
        {
            get
            {
                WlmIncident ir = RelatedIr;
                return (ir != null) ? ir.Children.OfType<WlmFamily>().Select(obj => obj).ElementAtOrDefault(0) : null;
            }
        }

        private string RiTitle => GetAttributeValue("incident_title");

        private string RiDescription => GetAttributeValue("incident_description");

        public override string CreationUrl
        {
            get { return "/enovia/rest/tasks/"; }
        }

        public override string Title
        {
            get {
                // A null part adds nothing: incident title "Crash", Name "B12" and no description
                // give "Crash B12".
                return RiTitle + ((Name == null) ? "" : " " + Name) + 
                    ((RiDescription == null) ? "" : " " + RiDescription);
            }
        }

        public override string TypeTag
        {
            get { return "task"; }
        }

        public override void PromoteToAssignedState()
        {
            if (null == RelatedIr)
            {
                base.PromoteToAssignedState();
                return;
            }
            // The links come from the incident's UrlList, and only the first one ending in
            // StartTechnicalAnalysis is posted to, with an empty body. The bug is then refreshed
            // before the base promotion, which changes state only from Created.
            foreach (var entry in RelatedIr.UrlList)
            {
                var url = entry.Url;
                if (url.EndsWith("StartTechnicalAnalysis"))
                {
                    WlmObject UpdatedObject;
                    //send post to that url to start ir
                    WlmCommands.WlmPost_getAttributes(url, "", out UpdatedObject);
                    Update();
                    break;
                }
            }
            base.PromoteToAssignedState();
        }

        public string ScmLevel
        {
            get
            {
                var ir = RelatedIr;
                if (null == ir)
                    return null;
                // Returns the name of the first release found, going through the incident's
                // WlmRegular children in order and skipping those with no release.
                foreach (WlmObject obj in ir.Children)
                    if ((obj as WlmRegular) != null) {
                        foreach (WlmRelease wlmRelease in obj.Children.OfType<WlmRelease>())
                            return wlmRelease.Name;
                    }
                return null;
            }
        }

        private string RiState => GetAttributeValue("incident_state");

        private void GetCategory(out string iconName, out string prio)
        {
            prio = "Z";
            iconName = null;          
            var hmaflag = GetAttributeValue(HmaflagAttr);
            if (null != hmaflag)
                hmaflag = hmaflag.ToLower();

            var ownerFamily = RelatedFamily;

            // Checks run in a fixed order and the first match wins: mandatory 1, critsit 2, must
            // fix 3, regression family 4, CD family 5. The hma and show stopper flags set only an
            // icon and keep prio Z.
            if ("mandatory".Equals(hmaflag))
            {
                iconName = "picto_mand_tv";
                prio = "1";
            }
            else if ("critsit".Equals(hmaflag))
            {
                iconName = "picto_crit_tv";
                prio = "2";
            }
            else if ("must fix".Equals(hmaflag))
            {
                iconName = "picto_must_tv";
                prio = "3";
            }
            else if (ownerFamily != null && ownerFamily.IsRegression)
            {
                iconName = "picto_reg_tv";
                prio = "4";
            }
            else if (ownerFamily != null && ownerFamily.IsCd)
            {
                iconName = "picto_cd";
                prio = "5";
            }
            else if ("hma".Equals(hmaflag))
                iconName = "picto_hma_tv";
            else if ("show stopper".Equals(hmaflag))
                iconName = "picto_shwst_tv";
            if (null == iconName)
            {
                // With no category icon, an open bug gets the type icon; a Done bug is yellow when
                // the incident_state attribute says DPT integration, and green otherwise.
                if (!StatusDone.Equals(State))
                    iconName = Typename;
                else if (WlmIncident.StatusInDptIntegration.Equals(RiState))
                    iconName = "DSXWI_Bug_yellow";
                else
                    iconName = "DSXWI_Bug_green";
            }
        }

        public override string IconName
        {
            get
            {
                GetCategory(out var iconName, out _);
                return iconName;
            }
        }

        public override string Prio
        {
            get
            {
                GetCategory(out _, out var prio);
                // Sort key: a mandatory bug named B7 gives "11B7" and an unflagged one "1ZB7",
                // which sorts after every digit-led category.
                return "1" + prio + Name;
            }
        }

        /// <summary>
        /// Replaces rather than extends the inherited tooltip, so the associated-workspace line
        /// that WlmGenericTask adds is not shown. The IR State line appears only when there is a
        /// related incident.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                var ir = RelatedIr;
                var irState = (ir != null) ? "IR State : " + ir.State + "\r\n" : "";
                return Description + "\r\nState : " + State + "\r\n" + irState + "Owner : " +Owner;
            }

        }
    }
}
