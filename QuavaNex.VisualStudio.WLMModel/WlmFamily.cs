/*
 * Re-types an already loaded WlmObject as an incident family. The base copy constructor shares the
 * source's attribute table and child lists, so both flags read that object's live attributes. Each
 * flag compares the display value exactly, so a missing attribute or a different case gives false.
 */
using System;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmFamily : WlmObject
    {
        public const string Typename = "DSXECR_ECR";
        private const string Displaytypename = "Incident Family";
        private const string SymptomAttr = "dsdcOpenerSymptom";
        private const string RegressionAttr = "regression";

        #region Constructors

        public WlmFamily(WlmObject obj) : base(obj)
        {
        }

        #endregion Constructors

        #region Properties

        public bool IsRegression
        {
            get 
            {
                return ("true".Equals(GetAttributeValue(RegressionAttr)));
            }
        }

        public bool IsCd
        {
            get
            {
                return ("coredDump".Equals(GetAttributeValue(SymptomAttr)));
            }
        }

        protected override string DisplayType
        {
            get
            {
                return Displaytypename;
            }
        }
        #endregion Properties


    }
}
