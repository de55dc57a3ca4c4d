/*
 * Holds the provider's fixed identifiers as string constants and exposes each one as a Guid
 * through a static read-only property. The internal strings can be used where C# requires a
 * compile-time constant, such as attribute arguments. The properties return Guid values parsed
 * once, when the class is initialized.
 */
using System;

namespace QuavaNex.VisualStudio.WLMProvider
{
    public static class GuidList
    {
        //guid list
        readonly static Guid guidWlmProviderCmdSet = new Guid(GuidList.GuidWlmProviderCmdSetString);
        readonly static Guid guidWlmProviderPkg = new Guid(GuidList.GuidWlmProviderPkgString);
        readonly static Guid guidAlmProvider = new Guid(GuidList.GuidAlmProviderString);
        readonly static Guid guidAlmProviderService = new Guid(GuidList.GuidAlmProviderServiceString);
        readonly static Guid guidToolWindowPersistance = new Guid(GuidList.GuidToolWindowPersistanceString);
        internal const string GuidWlmProviderPkgString = "4ee92b23-975d-4711-9528-054ce8711384";
        internal const string GuidWlmProviderCmdSetString = "90013272-a64f-4551-917a-9781f1e5df28";
        internal const string GuidAlmProviderString = "e5805ffc-a0ba-4d45-a1da-a9ede34f04a5";
        internal const string GuidAlmProviderServiceString = "f1ca7dd1-eeb5-4c52-9edf-70e0e2cf22ce";
        internal const string GuidToolWindowPersistanceString = "01a8b8c6-e450-481d-981f-4f3145347290";
        
        public static Guid GuidWlmProviderCmdSet
        {
            get
            {
                return guidWlmProviderCmdSet;
            }
        }

        public static Guid GuidWlmProviderPkg
        {
            get
            {
                return guidWlmProviderPkg;
            }
        }

        public static Guid GuidAlmProvider
        {
            get
            {
                return guidAlmProvider;
            }
        }

        public static Guid GuidAlmProviderService
        {
            get
            {
                return guidAlmProviderService;
            }
        }

        public static Guid GuidToolWindowPersistance
        {
            get
            {
                return guidToolWindowPersistance;
            }
        }
    };
}
