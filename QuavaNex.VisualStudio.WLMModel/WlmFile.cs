namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmFile : WlmObject
    {
        public const string Typename = "file";
        private const string FiledescrAttr = "file_description";

        public WlmFile(WlmObject obj)
            : base(obj)
        {
        }

        public override string IconName
        {
            get
            {
                return Typename;
            }
        }

        public override string Title
        {
            get { return GetAttributeValue(FiledescrAttr); }
        }
    }
}
