namespace QuavaNex.VisualStudio.WLMModel
{

  public class WlmRegular: WlmObject
  {
        public const string Typename = "SOLVETORRel_Regular";

    public WlmRegular(WlmObject obj) : base(obj) {}


        public override string IconName {
            get {
                return Typename;
            }
        }

        public override string Title
        {
            get { return GetAttributeValue("marketingFullName"); }
        
        }


  }
}
