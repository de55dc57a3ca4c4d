using System.Collections.Generic;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMModel
{
    /// <summary>
    /// Holds the saved view filters and the one currently selected; the task list query reads its
    /// states, GAS filter and owner from Current.
    /// </summary>
    public class ViewDefinitionManager
    {
        private static readonly object Padlock = new object();

        //Singleton instance
        private static ViewDefinitionManager _instance;
        public static ViewDefinitionManager Instance
        {
            get
            {
                // The lock makes creation and the seeding of the two built-in views happen once,
                // even if several threads ask at the same time.
                lock (Padlock)
                {
                    if (null == _instance)
                    {
                        _instance = new ViewDefinitionManager();
                        // Default is a getter that builds a new object on each read, so this list
                        // entry is a separate instance from any later Default read.
                        _instance.ViewDefinitionList.Add(Default);
                        _instance.ViewDefinitionList.Add(ClosedItems);
                    }
                    return _instance;
                }
            }
        }

        private readonly List<ViewDefinition> _definitionList = new List<ViewDefinition>();
        public List<ViewDefinition> ViewDefinitionList {
            get
            {
                return _definitionList;
            }
        }

        private ViewDefinition _current;
        /// <summary>
        /// Can be null until something assigns it; the task list query reads Current without a null
        /// check.
        /// </summary>
        public ViewDefinition Current
        {
            get => _current;
            set => _current = value;
        }

        /// <summary>
        /// Built fresh on every access, so callers may modify the result without touching the copy
        /// stored in the list.
        /// </summary>
        public static ViewDefinition Default
        {
            get
            {
                var viewDefinition = new ViewDefinition
                {
                    Name = "Current Items",
                    SearchForTasks = true,
                    SearchForWi = true
                };
                viewDefinition.TaskStates.Add("Created");
                viewDefinition.TaskStates.Add("Assigned");
                viewDefinition.TaskStates.Add("In Work");

                viewDefinition.IrStates.Add("Opened");
                viewDefinition.IrStates.Add("Technical Analysis");
                viewDefinition.IrStates.Add("Under Correction");
                viewDefinition.IrStates.Add("Final Validation");
                viewDefinition.IrStates.Add("In Departmental Integration");
                viewDefinition.IrStates.Add("Need Clarification");
                viewDefinition.GAS = "IN";
                viewDefinition.Actor = "Owner";
                return viewDefinition;
            }
        }

        /// <summary>
        /// Private, so the only reachable copy of this view is the one added to the list at
        /// creation.
        /// </summary>
        private static ViewDefinition ClosedItems
        {
            get
            {
                var viewDefinition = new ViewDefinition
                {
                    Name = "Closed Items",
                    SearchForTasks = true,
                    SearchForWi = true
                };
                viewDefinition.TaskStates.Add("Done");
                viewDefinition.IrStates.Add("Closed");
                viewDefinition.IrStates.Add("Final Validation");
                viewDefinition.IrStates.Add("In BSF Integration");
                viewDefinition.GAS = "IN";
                viewDefinition.Actor = "Corrector";
                return viewDefinition;
            }
        }
    }
}
