namespace QuavaNex.VisualStudio.WLMModel
{

  public class WlmProgram:WlmObject
  {
    public const string Typename = "SOLVETORPrg_Program";

    public WlmProgram(WlmObject obj) : base(obj) {}


      public override string IconName {
          get {
              return Typename;
          }
      }

      public override string Title
    {
        get { return Name + " " + Description; }
    }

  }
}
