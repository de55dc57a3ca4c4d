using System.IO;
using System.Linq;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// The variables the user adds to the environment of the workspaces, kept as "NAME=value"
    /// lines in EnvVarList.txt of the per-user settings folder.
    /// </summary>
    public static class EnvVarDlg
    {
        /// <summary>
        /// The user's variables as an environment listing, each line ended; "" when there are none.
        /// </summary>
        public static string CompleteVarList()
        {
            var file = CatToolServices.UserSettingsPath("EnvVarList.txt");
            if (!File.Exists(file))
                return "";
            return string.Concat(File.ReadAllLines(file).Where(line => line.Contains("=")).Select(line => line + "\n"));
        }
    }
}
