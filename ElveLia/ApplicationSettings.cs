/*
 * Exposes the program's settings as static properties over one UserSettings object, which is
 * loaded from its file on first access and shared by every property after that. Each setter
 * persists its change at once; UseWLM does so only when the value actually changes, and then also
 * raises a refresh-view event. The compare tool and its options are read from the user settings
 * file in standalone sessions and from the package's own settings otherwise, as chosen by
 * SessionInfo.StandAlone. When no compare tool is stored, DiffTool falls back to a registry search
 * for an installed compare program.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATSCMBase;
using Microsoft.Win32;

namespace ElveLia
{
    public static class ApplicationSettings
    {
        private static  UserSettings _userSettings;
        private static UserSettings USettings
        {
            get
            {
                // The null-coalescing assignment loads the file only once, so every later read and
                // every setter works on the same object, and Save writes all changes made so far.
                return _userSettings ??
                       (_userSettings = UserSettings.GetFromFile());
            }
        }

        /// <summary>
        /// There is no setter, so the value is either the one in the settings file or the default
        /// set by UserSettings.
        /// </summary>
        public static int Timeout
        {
            get { return USettings.Timeout; }
        }

        public static String ServerName
        {
            get
            {
                return USettings.ServerName;
            }
            set
            {
                USettings.ServerName = value;
                Save();
            }
        }

        public static bool UseWLM
        {
            get
            {
                return USettings.UseWlm;
            }
            set
            {
                // Comparing first means that assigning the current value neither rewrites the file
                // nor triggers a refresh.
                if (USettings.UseWlm != value)
                {
                    USettings.UseWlm = value;
                    Save();
                    // Raises an after-event that carries the DoRefreshView command, with empty
                    // strings and 0 for the other arguments.
                    CatEventManager.Instance().SendAfterEvent(new CatAfterEventArgs("","", CATCommands.DoRefreshView, 0));
                }
            }
        }

        public static int DebugLevel
        {
            get
            { return USettings.DebugLevel; }
            set
            {
                USettings.DebugLevel = value;
                Save();
            }
        }

        /// <summary>
        /// The compare tool as stored, empty when none is set (the options page shows it).
        /// </summary>
        public static string StoredDiffTool
        {
            // Standalone sessions keep the tool in the user settings file, hosted sessions in
            // the package settings; the DiffTool setter must write to the same store that this reads.
            get { return SessionInfo.StandAlone ? USettings.DiffTool : QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.comparisonTool; }
        }

        public static string DiffTool
        {
            get
            {
                String res = StoredDiffTool;
                // A null or empty stored value triggers the registry search, which may show an
                // error box and return "". The result of the search is not stored, so the search
                // runs again on every read while nothing is set.
                return  !String.IsNullOrEmpty(res) ? res : GetCompareToolPath();
            }
            set
            {
                // This uses the same store selection as StoredDiffTool. The hosted branch saves
                // the package settings directly instead of calling Save.
                if (SessionInfo.StandAlone)
                {
                    USettings.DiffTool = value;
                    Save();
                }
                else
                {
                    QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.comparisonTool = value;
                    QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// Checks three HKLM registry locations in a fixed order and returns the first match: the
        /// MKS Toolkit install folder joined with the vdiff32 path, then the WinMerge Executable
        /// value, then the KDiff3 diffcommand. If none is found, it shows a message box and returns
        /// "".
        /// </summary>
        private static string GetCompareToolPath()
        {
            RegistryKey mksToolkitKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mortice Kern Systems\\Installed Products\\Toolkit for Developers");

            // The null-conditional covers both a missing key and a missing value; the value is
            // then read a second time below.
            if (mksToolkitKey?.GetValue("InstallDir") != null)
            {
                String diffAppFolder = mksToolkitKey.GetValue("InstallDir").ToString();
                mksToolkitKey.Dispose();
                // Path.Combine adds a separator only if InstallDir lacks one, so "C:\Tools" and
                // "C:\Tools\" both give "C:\Tools\mksnt\vdiff32.exe".
                diffAppFolder = System.IO.Path.Combine(diffAppFolder, @"mksnt\vdiff32.exe");

                return diffAppFolder;
            }

            RegistryKey winMergeSubkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Thingamahoochie\\WinMerge");

            if (winMergeSubkey?.GetValue("Executable") != null)
            {
                //WinMerge Registry Key exists get the executable path and return it.
                string winMergeAppPath = winMergeSubkey.GetValue("Executable").ToString();
                winMergeSubkey.Dispose();
                
                return winMergeAppPath;
            }

            RegistryKey diffExtensionKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\KDiff3\diff-ext");
            if (diffExtensionKey?.GetValue("diffcommand") != null)
            {
                String diffAppPath = diffExtensionKey.GetValue("diffcommand").ToString();
                diffExtensionKey.Dispose();
                return diffAppPath;
            }


            MessageBox.Show("Compare tool not found. Please go to Tools/Options/QuavaNex/SolveTorRnD platform to value it.", "Error",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            return "";
        }

        public static string DiffToolOption
        {
            get
            {
                // Unlike DiffTool, this has no registry fallback; the user-settings default is
                // "%MOD% %ORIG%".
                return SessionInfo.StandAlone ? USettings.DiffToolOption : QuavaNex.VisualStudio.CATSCMBase.Properties.Settings.Default.comparisonToolOptions;
            }
        }

        public static string TempFolder
        {
            get
            {
                return USettings.TempFolder;
            }
            set
            {
                USettings.TempFolder = value;
                Save();
            }
        }

        public static List<WsInfo> ListOfWsInfo
        {
            get
            {
                return USettings.ListOfWsInfo;
            }
            set
            {
                USettings.ListOfWsInfo = value;
                Save();
            }
        }

        /// <summary>
        /// Writes the whole cached object, not just the field that changed.
        /// </summary>
        private static void Save()
        {
            USettings.WriteToFile();
        }
    }
}
