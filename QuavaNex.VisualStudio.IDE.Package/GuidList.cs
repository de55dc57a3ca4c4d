/*
 * Holds the package and command-set GUIDs both as const strings, which attributes can use, and as
 * Guid values parsed once for runtime use.
 */
using System;

namespace QuavaNex.VisualStudio.IDE.Package
{
    // Helper class that holds all GUIDs used
    public static class GuidList
    {
        internal const string GuidIDEPkgString = "196048a9-04f3-42ca-9c0b-a931c7d7e7d4";
        internal const string GuidIDECmdSetString = "ba9305a6-8515-450e-b3bf-5da6076a91ef";

        /// <summary>
        /// Parsed during type initialization, so a malformed string would fail there, before any
        /// property is read.
        /// </summary>
        private static readonly Guid guidIDEPkg = new Guid(GuidIDEPkgString);
        private static readonly Guid guidIDECmdSet = new Guid(GuidIDECmdSetString);

        public static Guid GuidIDEPkg {
            get {
                return guidIDEPkg;
            }
        }

        public static Guid GuidIDECmdSet {
            get {
                return guidIDECmdSet;
            }
        }
    };
}
