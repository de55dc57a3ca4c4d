/*
 * Holds a workspace name and its task ids; the list starts empty and can be filled but not
 * replaced from outside.
 */
using System.Collections.Generic;

namespace ElveLia
{
    public class WsInfo
    {
        public WsInfo()
        {
            TaskIdList = new List<string>();
        }

        public string WsName { get; set; }

        public List<string> TaskIdList { get; private set; }
    }
}
