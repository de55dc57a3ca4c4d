using System;

namespace QuavaNex.VisualStudio.Wlm.Business.Model.Validation
{
    /// <summary>
    /// A validation of a workspace on the server, by its id, with its start and its run.
    /// </summary>
    public class WlmValidation
    {
        public WlmValidation(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public DateTime StartTime { get; set; }

        public WlmValidationGraph Graph { get; set; }
    }
}
