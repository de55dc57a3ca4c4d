/*
 * Lists the package's command, menu and group IDs as unsigned constants, in blocks: commands from
 * 0x100, menus from 0x200, groups from 0x300, and a range from 0x1020 for further menus and
 * groups.
 */
namespace QuavaNex.VisualStudio.WLMProvider
{
    /// <summary>
    /// Package command, menu and group IDs
    /// </summary>
    internal static class PkgCmdIdList
    {
        /// <summary>
        /// These two share their values with icmdAddToSourceControl and icmdCheckout further down.
        /// </summary>
        public const uint cmdidALMConnect = 0x100;
        public const uint cmdidALMHelper = 0x101;
        public const uint MyMenuGroup = 0x1020;

        /// <summary>
        /// 0x201 matches imnuToolWindowToolBarMenu in CommandId.
        /// </summary>
        public const uint imnuFileSourceControlMenu = 0x200;
        public const uint imnuToolWindowToolbarMenu = 0x201;

        /// <summary>
        /// Four consecutive values, 0x2 through 0x5.
        /// </summary>
        public const uint IDMX_RTF = 0x2;
        public const uint IDMX_RTF2 = 0x3;
        public const uint IDMX_RTF3 = 0x4;
        public const uint IDMX_RTF4 = 0x5;

        public const uint igrpFileSourceControl = 0x300;
        public const uint igrpSourceControlCommands = 0x301;
        public const uint igrpViewToolWindowGroup = 0x302;
        public const uint igrpToolWindowToolbarGroup = 0x303;
        public const uint igrpALMNowhere = 0x304;
        public const uint igrpCompareSCCommands = 0x305;
        public const uint igrpWorkspaceCommands = 0x306;

        /// <summary>
        /// Menus and groups alternate here, each group one above its menu: 0x1022 then 0x1023, and
        /// so on up to 0x1027.
        /// </summary>
        public const uint IDMX_MENUVIEW = 0x1022;
        public const uint DS3ViewGroup = 0x1023;
        public const uint IDMX_MENUBUILDWS = 0x1024;
        public const uint DS3WSBuildGroup = 0x1025;
        public const uint IDMX_MENUBUILDMD = 0x1026;
        public const uint DS3MdBuildGroup = 0x1027;

        public const uint icmdAddToSourceControl = 0x100;
        public const uint icmdCheckout = 0x101;
        public const uint icmdCheckin = 0x102;
        public const uint icmdViewToolWindow = 0x103;
        public const uint icmdToolWindowToolbarCommand = 0x104;
        public const uint icmdUnCheckout = 0x105;
        public const uint icmdPriv = 0x106;
        public const uint icmdRmv = 0x107;
        public const uint icmdALMWND = 0x110;
        /// <summary>
        /// From here on, the values 0x111, 0x117 and 0x118 belong to other names in CommandId, such
        /// as icmdShowCommitToolWindow.
        /// </summary>
        public const uint icmdForget = 0x111;
        public const uint icmdCompareWith = 0x112;
        public const uint icmdForceCheckout = 0x113;
        public const uint icmdSynchronize = 0x114;
        public const uint icmdPromote = 0x115;
        public const uint icmdMove = 0x116;
        public const uint icmdALMCompareWith = 0x117;
        public const uint icmdALMHistory = 0x118;
    }
}
