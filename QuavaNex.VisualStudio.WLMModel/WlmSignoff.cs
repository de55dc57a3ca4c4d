using System;

namespace QuavaNex.VisualStudio.WLMModel
{

    /// <summary>
  /// A sign-off object
  /// </summary>
    public class WlmSignoff : WlmObject
  {
    public const string Typename = "SOLVETORCom_SignOff";
    private const string StatusDone = "Done";

    public WlmSignoff(WlmObject obj) : base(obj) { }


      public override string IconName
        {
            get
            {
                if (!StatusDone.Equals(State))
                    return Typename;
                return "SOLVETORCom_SignOff_green";
            }
        }

      public override string Title
        {
            get { return Description; }
        }

    }
}
