/*
 * Gathers the package's command, bitmap, icon, menu and group IDs as int constants; each command
 * name also found in PkgCmdIdList, such as icmdCheckout at 0x101, has the same value there as a
 * uint.
 */
namespace QuavaNex.VisualStudio.WLMProvider
{
    /// <summary>
    /// Command IDs
    /// </summary>
    public static class CommandId
    {
        public const int iBmpToolBarMenusImages = 0x1f4;
        public const int icmdAddToSourceControl = 0x100;
        public const int icmdCheckout = 0x101;
        public const int icmdViewToolWindow = 0x103;
        public const int icmdToolWindowToolBarCommand = 0x104;
        public const int icmdUnCheckout = 0x105;
        public const int icmdRmv = 0x107;
        public const int icmdALMWND = 0x110;
        public const int icmdShowCommitToolWindow = 0x111;
        public const int icmdSynchronize = 0x114;
        public const int icmdPromote = 0x115;
        public const int icmdMove = 0x116;
        public const int icmdDebugCache = 0x117;
        public const int icmdWFManager = 0x118;

        public const int iconALMProviderToolWindow = 0;

        public const int iiconProductIcon = 0x190;
        public const int imnuToolWindowToolBarMenu = 0x201;
        /// <summary>
        /// These group values differ from the same-named groups in PkgCmdIdList, which use 0x301,
        /// 0x306 and 0x305.
        /// </summary>
        public const int igrpSourceControlCommands = 0x202;
        public const int igrpWorkspaceCommands = 0x203;
        public const int igrpCompareSCCommands = 0x204;
    }
}
