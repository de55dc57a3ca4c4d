using System;
using System.IO;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// The build engine of the workspaces.
    /// </summary>
    public static class MkmkEngine
    {
        /// <summary>
        /// Puts the programs the current workspace builds (its bin folder) first on the PATH of the
        /// tools, on top of the workspace environment.
        /// </summary>
        public static void ComputeRuntimeEnv()
        {
            var bin = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, "bin");
            if (Directory.Exists(bin))
                Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }
    }
}
