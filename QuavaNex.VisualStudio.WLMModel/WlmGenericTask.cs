/*
 * Base for WLM tasks. It names the task states, links a workspace by adding it as a child and
 * finds it again through WsManager, moves the state through the current attribute, and adds the
 * workspace name to the tooltip.
 */
using System.Collections.Generic;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmGenericTask : WlmObject
    {
        public const string StatusCreated = "Created";
        public const string StatusInWork = "In Work";
        public const string StatusDone = "Done";
        public const string StatusAssigned = "Assigned";

        public const string CompletionAttr = "percentComplete";
        public const string EstimatedDurationAttr = "taskEstimatedDuration";
        public const string ActualDurationAttr = "taskActualDuration";

        protected WlmGenericTask(string name, string type) : base(name, type)
        {
        }

        protected WlmGenericTask(WlmObject obj) : base(obj)
        {
        }

        private void RemoveWorkspaceAssociation()
        {
            var ws = Workspace;
            if ( ws != null)
                Children.Remove(ws);
        }

        public void FreeAssociatedIntents()
        {
        }

        public WlmWorkspace Workspace
        {
            get { return WsManager.Instance.GetScmRelatedWorkspace(this); }
            // Setting adds the workspace to Children, while reading asks WsManager, so what is
            // read back depends on WsManager finding that child.
            set { Children.Add(value); }            
        }

        /// <summary>
        /// Only a Created task becomes Assigned, whereas InWork below accepts any other state, Done
        /// included.
        /// </summary>
        public virtual void PromoteToAssignedState()
        {
             if(StatusCreated.Equals(State))
                  ModifyAttribute("current", StatusAssigned);
        }

        public virtual void PromoteToInWorkState()
        {
            if(!StatusInWork.Equals(State))
                ModifyAttribute("current", StatusInWork);
        }

        public override string Tooltip
        {
            get
            {
                var result = base.Tooltip;
                if (Workspace != null)
                    result += "\r\n"+"\r\n" + "Associated Workspace :"+" " + Workspace.Name;
                return result;
            }
        }
    }
}
