namespace BrimeVik
{
    /// <summary>
    /// Command ids must match the ids declared in the .vsct command table.
    /// </summary>
    static class PkgCmdIdList
    {
        /// <summary>
        /// Paired with GuidList.GuidIDECmdSet to form the CommandID of the explorer menu item.
        /// </summary>
        public const uint CmdidSolveTorDevExplorer = 0x100;
    };
}
