namespace QuavaNex.VisualStudio.WLMModel
{

  public class WlmProject : WlmObject
  {
    public const string Typename = "SOLVETORPrg_Project";

    public WlmProject(WlmObject obj) : base(obj) { }


    public override string IconName
        {
            get { return Typename; }
        }
  }
}
