namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmFiles : WlmObject {
        public const string Typename = "files";

        public WlmFiles(WlmObject obj)
            : base(obj)
        {
        }

        public override string IconName {
            get {
                return Typename;
            }
        }

        public override string Title {
            get { return "Files"; }
        }
    }
}
