using System;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Finds the workspaces of the source-code-management layer by name, through the function
    /// that the explorer of work items registers.
    /// </summary>
    public class WsIdManager
    {
        private static readonly WsIdManager TheInstance = new WsIdManager();

        public static WsIdManager Instance
        {
            get { return TheInstance; }
        }

        /// <summary>
        /// Gives the workspace of a name, or null.
        /// </summary>
        public Func<string, WsInfo> GetWsInfo { get; set; }

        public string GetId(string workspaceName)
        {
            var wsInfo = GetWsInfo == null ? null : GetWsInfo(workspaceName);
            return wsInfo == null ? null : wsInfo.Id;
        }
    }
}
