/*
 * Holds the process-wide list of view definitions, each a filter made of task states, incident
 * states, a GAS value and an actor, along with the view currently chosen. The list is seeded on
 * first access with the built-in Current Items and Closed Items views. Current stays null until
 * code sets it, and wlm_ls_task reads Current.TaskStates and Current.GAS to build its task query,
 * so a view must be chosen before tasks are listed.
 */
using System.Collections.Generic;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class ViewDefinitionManager
    {
        private static readonly object Padlock = new object();

        //Singleton instance
        private static ViewDefinitionManager _instance;
        public static ViewDefinitionManager Instance
        {
            get
            {
                // Every read takes the lock, so two threads reaching the first access together
                // still create and seed only one instance.
                lock (Padlock)
                {
                    if (null == _instance)
                    {
                        _instance = new ViewDefinitionManager();
                        // Seeding happens inside the lock and before the instance is returned, so
                        // no caller gets the instance before both built-in views are in its list.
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
        public ViewDefinition Current
        {
            get => _current;
            set => _current = value;
        }

        /// <summary>
        /// Each read builds a new object, so the instance stored in the list at seeding is never
        /// the same reference as a later Default.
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
                viewDefinition.TaskStates.Add(WlmGenericTask.StatusCreated);
                viewDefinition.TaskStates.Add(WlmGenericTask.StatusAssigned);
                viewDefinition.TaskStates.Add(WlmGenericTask.StatusInWork);

                viewDefinition.IrStates.Add(WlmIncident.StatusOpened);
                viewDefinition.IrStates.Add(WlmIncident.StatusTechnicalAnalysis);
                viewDefinition.IrStates.Add(WlmIncident.StatusUnderCorrection);
                viewDefinition.IrStates.Add(WlmIncident.StatusFinalValidation);
                viewDefinition.IrStates.Add(WlmIncident.StatusInDptIntegration);
                viewDefinition.IrStates.Add(WlmIncident.StatusNeedClarification);
                viewDefinition.GAS = ViewDefinition.GasIn;
                viewDefinition.Actor = ViewDefinition.ActorOwner;
                return viewDefinition;
            }
        }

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
                viewDefinition.TaskStates.Add(WlmGenericTask.StatusDone);
                viewDefinition.IrStates.Add(WlmIncident.StatusClosed);
                // Final validation is also among Current Items' incident states, so the two
                // built-in views overlap on that state.
                viewDefinition.IrStates.Add(WlmIncident.StatusFinalValidation);
                viewDefinition.IrStates.Add(WlmIncident.StatusInBsfIntegration);
                viewDefinition.GAS = ViewDefinition.GasIn;
                viewDefinition.Actor = ViewDefinition.ActorCorrector;
                return viewDefinition;
            }
        }
    }
}
