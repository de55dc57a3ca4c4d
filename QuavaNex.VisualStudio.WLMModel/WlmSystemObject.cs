namespace QuavaNex.VisualStudio.WLMModel
{

    /// <summary>
    /// A system object
    /// </summary>
    public class WlmSystemObject : WlmObject
    {
        public const string Typename = "System";

        public WlmSystemObject(WlmObject obj) : base(obj) { }


        public WlmSystemObject() : base("", Typename) { }

        public override string IconName
        {
            get { return Typename; }
        }


        public override string Tooltip
        {
            get { return ""; }
        }


    }
}
