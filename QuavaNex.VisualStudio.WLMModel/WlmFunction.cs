using System;
using System.Collections.Generic;
using QuavaNex.VisualStudio.WLMModel.Properties;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmFunction : WlmObject
    {
        public const string Typename = "SOLVETORFun_Function";
        const string StatusReleased = "Released";

        public override string TypeTag
        {
            get { return "function"; }
        }

        public WlmFunction(WlmObject obj) : base(obj)
        {
        }

        public override string IconName
        {
            get { return Typename; }
        }

        public override List<Command> Commands
        {
            get
            {
                var cmds = new List<Command>();
                return cmds;
            }
        }

        public override string Tooltip
        {
            get
            {
                return base.Tooltip +
                       (StatusReleased.Equals(State) ? "" : "\r\n\r\nDrag and drop files here to create new documents (PES, DES, ...) on this function");
            }
        }
    }
}
