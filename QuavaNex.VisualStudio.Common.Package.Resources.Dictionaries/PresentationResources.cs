using System.Drawing;

namespace QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries
{
    /// <summary>
    /// Texts and images of the source-control commands of the workspace tools.
    /// </summary>
    public static class PresentationResources
    {
        private static Image _emptyImage;

        public static string ListSCMType { get { return "List the types of the source control"; } }

        public static string DeclareANewElement { get { return "Declare a new element"; } }

        public static string MoveElement { get { return "Move an element"; } }

        public static string ForgetLocalChanges { get { return "Forget the local changes"; } }

        public static string SetPrivateAcquisition { get { return "Set a private acquisition"; } }

        public static string RemoveElement { get { return "Remove an element"; } }

        public static string RemovePrivateAcquisition { get { return "Remove a private acquisition"; } }

        public static string RemoveFromSCM { get { return "Remove from source control"; } }

        public static string DeclareInSCM { get { return "Declare in source control"; } }

        public static string DoYouReallyWantToRemoveSource { get { return "Do you really want to remove the selected sources?"; } }

        public static string DeleteCode { get { return "Delete code"; } }

        /// <summary>
        /// The blank image of the menu items.
        /// </summary>
        public static Image I_PLMEmpty
        {
            get { return _emptyImage ?? (_emptyImage = new Bitmap(16, 16)); }
        }

        // The ALM helper pane and the workspace operations.
        public static string CheckWorkspace { get { return "Check the workspace"; } }

        public static string CheckedWorkspace { get { return "Checked workspace"; } }

        public static string UndeclaredElements { get { return "Undeclared elements"; } }

        public static string FileWitableForThePlatformAndNotForSCM { get { return "Files writable but not checked out"; } }

        public static string OtherErrors { get { return "Other errors"; } }

        public static string SimulateASynchronization { get { return "Simulate a synchronization"; } }

        public static string NothingToPromote { get { return "Nothing to promote"; } }

        public static string CheckingIn { get { return "Checking in..."; } }

        public static string FileCheckedIn { get { return "Files checked in"; } }

        public static string PromotingWorkspace { get { return "Promoting the workspace..."; } }

        public static string WorkspacePromoted { get { return "Workspace promoted"; } }

        public static string SynchronizeWorkspace { get { return "Synchronize the workspace"; } }

        // Blank placeholders of the pane's images.
        public static Image WSCheck { get { return I_PLMEmpty; } }

        public static Image Synchro { get { return I_PLMEmpty; } }

        public static Image PromoteHS { get { return I_PLMEmpty; } }
    }
}
