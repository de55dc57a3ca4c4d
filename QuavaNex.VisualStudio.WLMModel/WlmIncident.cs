using QuavaNex.VisualStudio.WLMModel.Properties;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmIncident : WlmObject
    {
        public const string Typename = "incident";
        public const string StatusOpened = "Opened";
        public const string StatusTechnicalAnalysis = "Technical Analysis";
        public const string StatusUnderCorrection = "Under Correction";
        public const string StatusNeedClarification = "Need Clarification";
        public const string StatusClosed = "Closed";
        public const string StatusFinalValidation = "Final Validation";
        public const string StatusInBsfIntegration = "In BSF Integration";
        public const string StatusInDptIntegration = "In Departmental Integration";

        public WlmIncident(WlmObject obj)
            : base(obj)
        {
            Type = Typename;
        }
        public override string TypeTag
        {
            get { return Typename; }
        }

        public override string IconName {
            get { return Typename; }
        }

        public override string CreationUrl
        {
            get
            {
                return "/enovia/rest/irs/" + Id;
            }
        }

        protected override string POST_PREFIX
        {
            get { return "<incidentData id=\"" + Id + "\">"; }
        }
        protected override string POST_SUFFIX
        {
            get { return "</incidentData>"; }
        }
    }
}
