/*
 * Settings for a view: search flags, a name, GAS and Actor strings, and two state lists. The lists
 * are created once and exposed by reference only, so callers fill them in place.
 */
using System.Collections.Generic;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class ViewDefinition
    {
        public const string GasIn = "IN";

        public bool SearchForWi { get; set; }

        public bool SearchForTasks { get; set; }

        public string Name { get; set; }

        public List<string> TaskStates { get { return _taskStates; } }

        public List<string> IrStates { get { return _irStates; } }

        public string GAS { get; set; }

        public const string ActorCorrector = "Corrector";
        public const string ActorOwner = "Owner";
        /// <summary>
        /// Callers can set Actor but cannot read it; only this class can.
        /// </summary>
        public string Actor { private get; set; }

        private readonly List<string> _taskStates = new List<string>();
        private readonly List<string> _irStates = new List<string>();
    }
}
