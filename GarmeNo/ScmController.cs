/*
 * Builds SCM command lines, runs them and parses their text output to answer questions about
 * workspaces, promotions and file changes. A command runs one of two ways: through the host's DOS
 * command service, or inside a temporary batch that first loads the environment captured for the
 * current profile. The static Profile value is shared by every method. It selects the environment
 * batch cached in ProfileHash and prefixes every key in CmdCache, so changing it redirects both
 * later commands and later cache lookups. Higher-level methods chain several commands and pass ids
 * and results through temporary files, which they delete once the commands succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.WLMModel;
using ElveLia;

namespace GarmeNo
{
  public class ScmController
  {
    #region SCM command launching section

    /// <summary>
    /// Thrown by GetFilesAtPromotionTime when a change that is not a deletion has an empty content
    /// modification id, so callers can match on this exact message.
    /// </summary>
    public const string NocontentmodifExc = "No Content Modification Id for the software object change.";

    /// <summary>
    /// GetFilesAtPromotionTime reassigns this while trying other sites, so after such a call every
    /// later command and cache key uses the new profile.
    /// </summary>
    private static string profile;
    
    public static string Profile
    {
      get { return profile; }
      
      set { profile = value; }
    }
    
    public static string CurrentWorkspaceName
    {
      get
      {
        // Returns null rather than a name when the host has no workspace path, and IsWsMultiLevel
        // then throws for the empty-name case.
        if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath))
          return null;
        return CatToolServices.Instance.WorkspaceName;
      }
    }

    /// <summary>
    /// LaunchCommand appends every command it runs here, failed ones included; nothing in this
    /// class ever removes entries.
    /// </summary>
    private static readonly List<Cmd> CmdList = new List<Cmd>();

    /// <summary>
    /// Maps a profile name to the path of its generated environment batch, so the profile tool runs
    /// only once per profile.
    /// </summary>
    private static readonly Hashtable ProfileHash = new Hashtable();

    /// <summary>
    /// Maps a project name to a List&lt;string&gt; of levels; IsWsCompliantWithLevel looks it up
    /// for multilevel workspaces.
    /// </summary>
    private static readonly Hashtable SoftLevels = new Hashtable();

    /// <summary>
    /// Keys start with the profile, e.g. "P1;adl_ds_ws W -tree T -program". Entries never expire,
    /// so a cached answer is reused even after the SCM state changes.
    /// </summary>
    private static readonly Hashtable CmdCache = new Hashtable();

    private static String ProfileBatch
    {
      get
      {
        // Otherwise it writes a one-line batch that runs the init script and then tck_profile1
        // with an output file, and waits for it to finish. Each line of that output becomes an
        // "@set" line in a new env batch, and the path of that batch is returned.
        if (ScmController.Profile != null && ScmController.ProfileHash.Contains(ScmController.Profile))
        {
          // The profile has a corresponding batch in the Hashtable
          return (String)ProfileHash[ScmController.Profile];
        }
        else
        {
          // The profile does not have a corresponding batch => create it

          // Creating the profile batch
          String profileBatchFile = Utility.GetTempFileName("Profile", ".bat");
          // The profile tool receives this path as its last argument and writes its environment
          // into it.
          String profileBatchOutputFile = Utility.GetTempFileName("env", ".txt");
          // Standalone sessions use a fixed share path; otherwise the host supplies the init
          // script location.
          String tckInitPath = SessionInfo.StandAlone
            ? @"\\toolserver.example\RnD\tools\tck_init.bat"
            : CatToolServices.GetTckInitPath();
          String profileCmdValue =
            $"{tckInitPath} && tck_profile1 {ScmController.Profile} {profileBatchOutputFile}";

          StreamWriter writer = File.CreateText(profileBatchFile);
          writer.WriteLine(profileCmdValue);
          Log.HistoryLog("cmd", profileCmdValue);
          writer.Close();
          ProcessStartInfo startInfo = new ProcessStartInfo(profileBatchFile) {CreateNoWindow = true, UseShellExecute = true};
          
          Process p = Process.Start(startInfo);
          // The wait is required: the output file has to be complete before it is read below.
          p?.WaitForExit();
          File.Delete(profileBatchFile);

          // Creating a batch (from the above 'env.txt' file) to set all environment variables
          String tempFileName = Utility.GetTempFileName("env", ".bat");
          if (tempFileName == null)
          {
            throw new ArgumentNullException();
          }

          // When the profile tool wrote no output file, no env batch is written and nothing is
          // cached, so the next access runs the profile tool again.
          if (File.Exists(profileBatchOutputFile))
          {
            StreamReader vals = new StreamReader(profileBatchOutputFile);
            StreamWriter output = File.CreateText(tempFileName);
            String line;
            while ((line = vals.ReadLine()) != null)
            {
              // Prefixing each captured line with @set turns the environment dump into commands
              // that recreate it silently when the batch runs.
              output.WriteLine("@set " + line);
            }
            output.Close();
            vals.Close();
            File.Delete(profileBatchOutputFile);
          }

          // Only a batch that exists is cached, and a null Profile is never used as a key.
          if (ScmController.Profile != null && File.Exists(tempFileName))
          {
            // Store the newly created batch in the hashmap related to the profile
            ProfileHash[ScmController.Profile] = tempFileName;
          }

          return tempFileName;
        }
      }
    }

    ///<summary> <para>returns true if the workbench is opened</para> </summary>
    private static bool IsWsOpened
    {
      get
      {
        // An empty ADL_USER_PATH in the host environment is read as no workbench being open.
        var adlUserPath = CatToolServices.Instance.GetEnvValue("ADL_USER_PATH");
        return !"".Equals(adlUserPath);
      }
    }

    ///<summary> <para>returns true if the profile maps the current workspace profile</para> </summary>
    private static bool IsCurrentProfileOk
    {
      get
      {
        var tckName = CatToolServices.Instance.GetEnvValue("TCK_NAME");
        // Commands can run directly in the host environment only when TCK_NAME equals Profile and
        // Profile is not empty.
        return tckName.Equals(Profile) && !"".Equals(Profile);
      }
    }

    private static string ADL_USER_PATH
    {
      get
      {
        // Without an open workbench the value is read from a profile batch, e.g. the first output
        // line "ADL_USER_PATH=C:\ws" splits into two parts and "C:\ws" is returned. A value
        // containing '=' or an unset variable gives another part count and throws. Passing
        // admin=false keeps LaunchCommand from reading this property again.
        if (IsWsOpened)
          return CatToolServices.Instance.GetEnvValue("ADL_USER_PATH");
        var cmdOut = LaunchCommand("set ADL_USER_PATH", false);
        var val = cmdOut.Split('\r', '\n')[0].Split('=');
        if (val.Length != 2)
        {
          throw new Exception("Cannot get ADL_USER_PATH environment variable");
        }

        return val[1];
      }
    }

    #endregion

    #region ws and bsl analysis

    /// <summary><para/></summary>
    /// <param name="ws"><para/><return><para/></return></param>
    private static bool IsWsMultiLevel(string ws)
    {
      // The workspace is listed as XML into a temp file, and the raw text is searched for the
      // MULTILEVEL attribute instead of being parsed. The call goes straight to the host service
      // whether or not the profile matches.
      string adlLsWsOut = Utility.GetTempFileName("adl_ls_ws_to", ".txt");
      string wsName = "".Equals(ws) ? CurrentWorkspaceName : ws;
      if (string.IsNullOrEmpty(wsName)) throw new Exception("Ooops... No Current workspace...");
      var cmd = "adl_ls_ws -to " + wsName + " -xml -out " + adlLsWsOut;
      LaunchCatScmCommand(cmd, false);
      string adlLsWsOutput = File.ReadAllText(adlLsWsOut);
      File.Delete(adlLsWsOut);
      return adlLsWsOutput.Contains("ChgReqWsTyp=\"MULTILEVEL\"");
    }

    /// <summary><para/></summary>
    /// <param name="ws"><para/><param name="tree"><para/><param name="level"><para/><param name="msg"><para/><return><para/></return></param></param></param></param></param>
    private static bool IsWsCompliantWithLevel(string ws, string tree,
      string level,
      ref string msg)
    {
      // Takes fixed space-separated columns from one row of adl_ds_ws output: baseline level at 13
      // and soft levels at 21 for the short form, or 18 and 24 with a tree. It returns whether
      // level is among the soft levels and sets msg only on failure.
      string adlDsWsCmd;
      int lineIndex = 0;
      int bslLevelIndex;
      int softLevelIndex;
      if (tree == null)
      {
        adlDsWsCmd = "adl_ds_ws " + ws + " -short -program";
        bslLevelIndex = 13;
        softLevelIndex = 21;
      }
      else
      {
        adlDsWsCmd = "adl_ds_ws " + ws + " -tree " + tree + " -program";
        bslLevelIndex = 18;
        softLevelIndex = 24;
      }

      // An empty ws means the current workspace, whose output is never cached; named workspaces
      // reuse cached output.
      var output = "".Equals(ws) ? LaunchCatScmCommand(adlDsWsCmd, false) : LaunchCachedScmCommand(adlDsWsCmd);

      string[] lines = output.Split(new [] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
      if (tree != null)
      {
        // When a tree is specified there can be extra information
        for (int iLine = 0; iLine < lines.Length; iLine++)
        {
          // If no row starts with "_WS", lineIndex stays 0 and the first row is used.
          if (lines[iLine].StartsWith("_WS"))
          {
            lineIndex = iLine;
            break;
          }
        }
      }

      var wsinfo = lines[lineIndex].Split(' ');
      string bslLevelinfo = wsinfo[bslLevelIndex];
      string[] levelSeparators = {@"\_"};
      var softLevelInfo = wsinfo[softLevelIndex];
      // Levels are separated by a backslash followed by an underscore, e.g. "PRJ\_L1\_L2" gives
      // PRJ, L1, L2. Empty pieces are dropped.
      List<string> softLevels = new List<string>(softLevelInfo.Split(levelSeparators, 1024, StringSplitOptions.RemoveEmptyEntries));
      // For multilevel workspaces the allowed levels come from SoftLevels, keyed by the first
      // entry as the project, and not from the row itself.
      if (IsWsMultiLevel(ws))
      {
        var softLevelsForTheProject = new List<string>();
        var projectOfWs = softLevels[0];
        if (SoftLevels.ContainsKey(projectOfWs))
          softLevelsForTheProject = (List<string>) SoftLevels[projectOfWs];
        else
        {
          System.Windows.Forms.MessageBox.Show("unimplemented feature in new SolveTorDev integration");
        }

        if (!softLevelsForTheProject.Contains(level))
        {
          var aggregatedLevels = softLevelsForTheProject.Aggregate("", (current, lev) => current + (lev + " "));

          msg = "This multilevel WS (" + projectOfWs + ") is compliant with the following levels : " +
            aggregatedLevels + "but not with the selected work item level (" + level + ")";
        }
        return softLevelsForTheProject.Contains(level);
      }
      // Check whether the workspace is compliant with the selected level
      if ("UNDETERMINED".Equals(bslLevelinfo) || "\\0".Equals(softLevelInfo))
      {
        return true;
      }
      if (!softLevels.Contains(level))
      {
        // A lone UNDETERMINED entry also accepts any level, without setting msg.
        if ((softLevels.Count == 1) && ("UNDETERMINED".Equals(softLevels[0])))
          return true;
        var aggregatedLevels = softLevels.Aggregate("", (current, lev) => current + (lev + " "));
        msg = "The levels of this WS ( " + aggregatedLevels +
          ") are not compliant with selected work item level (" + level + ")";
      }
      return softLevels.Contains(level);
    }

    #endregion

    #region LaunchCommand section

    /// <summary><para/></summary>
    /// <param name="cmd"><para/><param name="admin"><para/><return><para/></return></param></param>
    public static string LaunchCommand(string cmd, bool admin)
    {
      // Tempfile
      String tempFileName = Utility.GetTempFileName("cmd", ".bat");

      // The batch line is "@echo off && <env batch> && [<ADL_USER_PATH>\admin\]<cmd>". With admin,
      // the tool is called from the admin folder, e.g. "C:\ws\admin\adl_ls_so_chg_f_cont ...". The
      // batch runs hidden, and stdout is returned.
      StreamWriter batchWriter = File.CreateText(tempFileName);

      String scmCommand = "@echo off && " + ProfileBatch + " && ";
      if (admin) scmCommand = scmCommand + ADL_USER_PATH + @"\admin\";
      scmCommand += cmd;

      batchWriter.Write(scmCommand);
      batchWriter.Close();

      ProcessStartInfo processStartInfo = new ProcessStartInfo(tempFileName)
      {
        UseShellExecute = false,
        CreateNoWindow = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true
      };

      Process p = Process.Start(processStartInfo);
      var stdout = new StringBuilder();
      var stderr = new StringBuilder();
      if (p != null)
      {
        // Stderr is drained asynchronously while stdout is read to the end, so a full pipe on
        // either stream cannot block the child process.
        var stderrTask = p.StandardError.ReadToEndAsync();
        stdout.Append(p.StandardOutput.ReadToEnd());
        stderr.Append(stderrTask.Result);

        p.WaitForExit();

        Cmd newCmd = new Cmd(scmCommand, "", stdout.ToString(), stderr.ToString(), p.ExitCode);

        Log.HistoryLog("cmd", cmd);
        Log.HistoryLog("stdout", stdout.ToString());
        Log.HistoryLog("stderr", stderr.ToString());
        Log.HistoryLog("rc", p.ExitCode.ToString(CultureInfo.InvariantCulture));

        // The command is recorded and its batch deleted before the exit code is checked, so a
        // failed command still appears in CmdList and in the history log.
        ScmController.CmdList.Add(newCmd);

        File.Delete(tempFileName);

        // The exception carries the profile, the command and both streams.
        if (p.ExitCode != 0)
          throw new Exception("Profile : " + ScmController.Profile + "\r\nCommand : " + cmd + "\r\n" + stdout + "\r\n" + stderr);
      }

      return stdout.ToString();
    }

    /// <summary><para/></summary>
    /// <param name="cmd"><para/><param name="admin"><para/><return><para/></return></param></param>
    internal static string LaunchScmCommand(string cmd, bool admin = false)
    {
      // The host service is used only when its environment already matches Profile; otherwise the
      // command runs in a profile batch.
      return IsCurrentProfileOk
        ? LaunchCatScmCommand(cmd, admin)
        : LaunchCommand(cmd, admin);
    }

    /// <summary><para/></summary>
    /// <param name="cmd"><para/><param name="admin"><para/><return><para/></return></param></param>
    private static string LaunchCatScmCommand(string cmd, bool admin)
    {
      // CATIA command launching
      var scmCmd = new CatDosCommand("SCM", cmd, "");
      // Unlike LaunchCommand, admin mode here sets the working directory instead of prefixing the
      // tool path.
      if (admin) scmCmd.WorkingPath = ADL_USER_PATH + @"\admin";
      int result = CatToolServices.Instance.ExecuteDosCommand(scmCmd);
      if (result != 0)
      {
        // Only the first word of cmd, the tool name, appears in the message, e.g. "adl_ds_ws
        // didn't work as expected", followed by both traces.
        String[] tempCmd = cmd.Split(' ');
        throw new Exception(tempCmd[0] + " didn't work as expected\r\n" + scmCmd.Trace + "\r\n" + scmCmd.Errtrace);
      }

      return scmCmd.Trace.ToString();
    }

    /// <summary><para/></summary>
    /// <param name="cmd"><para/><return><para/></return></param>
    private static string LaunchCachedScmCommand(string cmd)
    {
      // If the command throws, nothing is cached, so the next call runs it again.
      var key = (Profile + ";" + cmd);
      string cachedOut;
      if (CmdCache.ContainsKey(key)) cachedOut = (string)CmdCache[key];
      else
      {
        cachedOut = LaunchScmCommand(cmd);
        CmdCache[key] = cachedOut;
      }

      return cachedOut;
    }

    /// <summary><para/></summary>
    /// <param name="cmd"><para/></param>
    private static void LaunchAdminScmCommand(string cmd)
    {
      LaunchScmCommand(cmd, true);
    }

    #endregion

    #region SCM command launching section

    /// <summary><para/></summary>
    /// <param name="fileChgId"><para/>
    ///             <return>
    ///             <para/>
    ///             </return>
    ///         </param>
    /// <param name="tree"><para/></param>
    private static string GetContentIdFromChgId(string fileChgId, string tree)
    {
      // Writing the id in a temporary file
      string tempFileId = Utility.WriteStringToFile(fileChgId, "chgId", ".txt");

      // tempFileOut will be filled with the adl_ls_so_chg_f_cont command execution
      string tempFileOut = Utility.GetTempFileName("out", ".txt");

      // The tool reads the change id from a file and writes the content id to another file; it
      // runs from the admin folder.
      LaunchAdminScmCommand("adl_ls_so_chg_f_cont -so_chg_file " + tempFileId + " -out " + tempFileOut +
        " -tree " + tree);

      if (!File.Exists(tempFileOut))
        throw new Exception("adl_ls_so_chg_f didn't work as expected");

      // Reading from the temporary file
      string contentId = File.ReadAllText(tempFileOut).Replace("\r", "").Replace("\n", "");

      // Deleting the temporary files
      File.Delete(tempFileId);
      File.Delete(tempFileOut);

      return contentId;
    }

    /// <summary><para/></summary>
    /// <param name="contentId"><para/><param name="projFileName"><para/></param></param>
    private static void GetFileContent(string contentId, string projFileName)
    {
      // Writes the content identified by contentId into projFileName.
      LaunchScmCommand("adl_get_file_content " + contentId + " -file " + projFileName);
    }

    /// <summary><para/></summary>
    /// <param name="softId"><para/><param name="fatherWsRevision"><para/><param name="destFilePath"><para/></param></param></param>
    public static void Project(string softId, string fatherWsRevision, string destFilePath)
    {
      // Writes the soft object as it was at fatherWsRevision into destFilePath.
      LaunchScmCommand("adl_project soid:" + softId + " -ws_rev " + fatherWsRevision + " -file " + destFilePath);
    }

    /// <summary><para/></summary>
    /// <param name="delivery"><para/></param>
    private static string GetFatherWsRevisionBeforeDelivery(WlmDelivery delivery)
    {
      var tree = delivery.Tree;
      // The loop stops at the first row whose first column equals the delivery's WorkspaceRevision
      // and that has exactly six columns. The status in column 4 sets the revision: WAITING gives
      // "last", and COLLECTED gives the number after the last dot of column 6 minus one.
      string adlLsPromoCmd = "adl_ls_promo " + delivery.CreationWs + " -tree " + delivery.Tree + " -program";
      string adlLsPromoOutput = LaunchScmCommand(adlLsPromoCmd);
      string[] allLines = adlLsPromoOutput.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
      string[] lineContent = null;
      var fatherWsRevisionFound = false;
      for (int i = 0; (i < allLines.Length) && !fatherWsRevisionFound; i++)
      {
        lineContent = allLines[i].Split(' ');

        if (lineContent[0].Equals(delivery.WorkspaceRevision) && (lineContent.Length == 6))
          fatherWsRevisionFound = true;
      }
      // After the loop, lineContent holds the matched row only when the flag is set; otherwise it
      // holds the last row scanned.
      if ((!fatherWsRevisionFound) || (lineContent == null))
        throw new Exception("pb with the father WS revisions...");
      string fatherWsRevision;
      if ("WAITING".Equals(lineContent[3]))
        fatherWsRevision = "last";
      else if ("COLLECTED".Equals(lineContent[3]))
      {
        var lastElement = lineContent[5];
        lastElement = lastElement.Substring(lastElement.LastIndexOf(".", StringComparison.Ordinal) + 1);
        // e.g. "WSF.T1.42" yields 41. A non-numeric suffix makes int.Parse throw FormatException.
        var lastInt = int.Parse(lastElement) -1;
        fatherWsRevision = lastInt.ToString(CultureInfo.InvariantCulture);
      }
      else throw new Exception("unknown WS status...");

      // Without a delivery tree, the tree is the second dot-separated part of column 6, e.g. "T1"
      // in "WSF.T1.42".
      if (tree == null)
      {
        var oldWsRevision = lineContent[5];
        var splitOldWsRevision = oldWsRevision.Split('.');
        tree = splitOldWsRevision[1];
      }
      // The result is "<column 3>.<tree>.<revision>", e.g. "WSF.T1.41" or "WSF.T1.last".
      fatherWsRevision = lineContent[2] + "." + tree + "." + fatherWsRevision;
      return fatherWsRevision;
    }

    /// <summary><para/></summary>
    /// <param name="fileChange"><para/></param>
    /// <param name="delivery"><para/></param>
    /// <param name="promotedFile"><para/></param>
    /// <param name="fatherOriginalVersion"><para/></param>
    public static void GetFilesAtPromotionTime(WlmFileChange fileChange, WlmDelivery delivery, string promotedFile, string fatherOriginalVersion)
    {
      // Writes the promoted version of the file into promotedFile and the version before the
      // delivery into fatherOriginalVersion. A deletion or a creation gets placeholder text on the
      // side that has no real content.
      var modificationType = fileChange.ModificationType;
      var contentModificationId = fileChange.ContentModificationId;
      string deliveryTree = delivery.Tree;
      var deliveryWs = delivery.CreationWs;
      var deliveryCreationDate = delivery.CreationDate;
      var softId = fileChange.SoftId;

      Log.HistoryLog("ModificationType", modificationType);
      Log.HistoryLog("ContentModificationId", contentModificationId);
      Log.HistoryLog("DeliveryTree", deliveryTree);
      Log.HistoryLog("DeliveryWorkspace", deliveryWs);
      Log.HistoryLog("DeliveryCreationDate", deliveryCreationDate);
      Log.HistoryLog("SoftId", softId);

      // Get the software object version from adl_get_file_content
      
      if ("DELETE".Equals(modificationType))
      {
        var deletedStreamWriter = File.CreateText(promotedFile);
        deletedStreamWriter.Write("Deleted file");
        deletedStreamWriter.Close();
      }
      else { // Not Delete
        if ("".Equals(contentModificationId))
        {
            throw new Exception(NocontentmodifExc);
        }

        string contentId;
        try
        {
          contentId = GetContentIdFromChgId(contentModificationId, deliveryTree);
          Log.HistoryLog("ContentId", contentId);
        }
        catch (Exception e)
        {
          // file might be baselined, try with father WS revision before the delivery
          if (e.Message.Contains("ADLCMD - 0311"))
          {
            var fatherWsRevision = GetFatherWsRevisionBeforeDelivery(delivery);
            var fatherWsrevSplit = fatherWsRevision.Split('.');
            deliveryTree = fatherWsrevSplit[1];
            Log.HistoryLog("OriginalDeliveryTree", deliveryTree);
            contentId = GetContentIdFromChgId(contentModificationId, deliveryTree);
          }
          else throw;
        }
        GetFileContent(contentId, promotedFile);
      } // Not Delete
      
      if ("CREATE".Equals(modificationType))
      {
        var createdSteamWriter = File.CreateText(fatherOriginalVersion);
        createdSteamWriter.Write("Non existing file");
        createdSteamWriter.Close();
      }
      else // Not Create
      {
        // Each site profile is tried at most once. The current profile is removed, and after a
        // failure the first remaining one becomes Profile. Once the list is empty, the last
        // exception is rethrown.
        List<SolveTorSite> siteList = SolveTorSiteList.Instance.SiteList;
        var profilesList = (from solvetorSite in siteList select solvetorSite.Profile).ToList();
        string fatherWsRevision = null;
        bool bFound = false;
        while (!bFound)
        {
          // Get the previous version of the project with adl_project
          try
          {
            profilesList.Remove(ScmController.Profile);
            fatherWsRevision = GetFatherWsRevisionBeforeDelivery(delivery);
            bFound = true;
          }
          catch (Exception)
          {
            if (profilesList.Count != 0)
            {
              // The switched Profile is not restored, so the adl_project call below and all later
              // calls run under it.
              ScmController.Profile = profilesList[0];
              Log.HistoryLog("Testing_new_profile_for_multisite_operations", ScmController.Profile);
            }
            else
              throw;
          }
        }
        ScmController.Project(softId, fatherWsRevision, fatherOriginalVersion);
      }
    }

    /// <summary><para/></summary>
    /// <param name="ws"><para/><param name="tree"><para/><return><para/></return></param></param>
    private static string GetFatherWsName(string ws, string tree)
    {
      if (ws == null)
        throw new ArgumentNullException(nameof(ws));
      string adlDsWsCmd = "adl_ds_ws " + ws + " -tree " + tree + " -program";
      // The father name is column 9 of the "_WS" row. The last such row wins, and having no such
      // row throws.
      var output = LaunchCachedScmCommand(adlDsWsCmd);
      string[] lines = output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
      string fatherWsName = null;
      foreach (var line in lines)
      {
        var splitLine = line.Split(' ');
        if ("_WS".Equals(splitLine[0]))
          fatherWsName = splitLine[8];
      }
      if (fatherWsName == null)
        throw new Exception("no father WS was found!");
      return fatherWsName;
    }

    /// <summary><para/></summary>
    /// <param name="wsName"><para/><param name="tree"><para/><return><para/></return></param></param>
    public static bool IsWsaBsf(string wsName, string tree)
    {
      string adlDsWsCmd = "adl_ds_ws " + wsName + " -tree " + tree + " -program";
      // The result is true when column 19 of the first "_WS" row is "CERTIF".
      // IsWsCompliantWithLevel reads the baseline level from that same column in tree mode.
      string adlDsWsResult = LaunchCachedScmCommand(adlDsWsCmd);
      string[] lines = adlDsWsResult.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
      int lineIndex = -1;
      for (int i = 0; i < lines.Length; i++)
      {
        if (lines[i].StartsWith("_WS"))
        {
          lineIndex = i;
          break;
        }
      }

      if (lineIndex == -1)
        throw new Exception("Cannot retrieve expected information in adl_ds_ws output");

      var split = lines[lineIndex].Split(' ');
      return "CERTIF".Equals(split[18]);
    }

    /// <summary><para/></summary>
    /// <param name="fileName"><para/></param>
    private static void CorrectXmlEncoding(string fileName)
    {
      string xmlOut = File.ReadAllText(fileName);
      // The file is rewritten in place with these two accented letters replaced by plain ones
      // before XmlDocument.Load reads it.
      string correctedOutput = xmlOut.Replace("é", "e").Replace("û", "u");
      StreamWriter correctedFile = File.CreateText(fileName);
      correctedFile.Write(correctedOutput);
      correctedFile.Close();
    }

    /// <summary><para/></summary>
    /// <param name="wsName"><para/><param name="tree"><para/><return><para/></return></param></param>
    private static IEnumerable<string> GetChildrenWs(string wsName, string tree)
    {
      var childrenList = new List<string>();

      string tmpAdlLsWsOut = Utility.GetTempFileName("adl_ls_ws_from", ".txt");

      LaunchScmCommand("adl_ls_ws -from " + wsName + " -tree " + tree + " -out " + tmpAdlLsWsOut + " -xml");

      // Before parsing the XML file, correct the encoding if needed
      CorrectXmlEncoding(tmpAdlLsWsOut);

      XmlDocument wsDescriptionXml = new XmlDocument();
      wsDescriptionXml.Load(tmpAdlLsWsOut);
      File.Delete(tmpAdlLsWsOut);

      // Child names are the CaseName attributes of the children of the first child of the first
      // Tree element. Nodes without attributes, such as text, are skipped.
      XmlNodeList elementsByTagName = wsDescriptionXml.GetElementsByTagName("Tree");

      XmlNode rootNode = elementsByTagName[0].ChildNodes[0];

      foreach (XmlNode innerNode in rootNode.ChildNodes)
      {
        if (innerNode == null || null == innerNode.Attributes) continue;
        childrenList.Add(innerNode.Attributes["CaseName"].Value);
      }
      return childrenList;
    }

    /// <summary><para/></summary>
    /// <param name="ws"><para/><param name="level"><para/><param name="tree"><para/><return><para/></return></param></param></param>
    public static string GetWsTo(string ws, string level, string tree)
    {
      // Memoizes GetWsToInternal per profile, level, tree and workspace. Hashtable accepts a null
      // value and ContainsKey still finds it, so a null answer is cached as well.
      var key = (ScmController.Profile + ";GetWSTo;" + level + ";" + tree + ";" + ws);
      string mappedWs;
      if (CmdCache.ContainsKey(key)) mappedWs = (string)CmdCache[key];
      else
      {
        mappedWs = GetWsToInternal(ws, level, tree);
        CmdCache[key] = mappedWs;
      }

      return mappedWs;
    }

    /// <summary><para/></summary>
    /// <param name="WS"><para/><param name="level"><para/><param name="tree"><para/><return><para/></return></param></param></param>
    private static string GetWsToInternal(string WS, string level, string tree)
    {
      if (WS == null)
        throw new ArgumentNullException(nameof(WS));
      // Searches in order: the father when nothing is promoted, the single promotion target, the
      // distinct promotion targets, then the children. Every candidate except the single target
      // must also pass IsWsaBsf. If none fits, the father is returned, or null for a main
      // integration workspace.
      string adlLsPromoCmd = "adl_ls_promo " + WS + " -tree " + tree + " -program";
      string adlLsPromoOutput = LaunchScmCommand(adlLsPromoCmd);
      string[] allLines = adlLsPromoOutput.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
      string msg = null;
      var isMainIntegrationWs = false;
      Log.HistoryLog("GetWSTo", "Step 1");

      if (allLines.Length == 0)
      {
        // Get the father workspace
        string fatherWsName = GetFatherWsName(WS, tree);
        if (IsWsCompliantWithLevel(fatherWsName, tree, level, ref msg) && IsWsaBsf(fatherWsName, tree))
          return fatherWsName;

        string adlDsWsCmd = "adl_ds_ws " + fatherWsName + " -tree " + tree + " -program";
        string adlDsWsResult = LaunchCachedScmCommand(adlDsWsCmd);
        string[] lines = adlDsWsResult.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string ligne in lines)
        {
          var splitLine = ligne.Split(' ');

          if ("_WS".Equals(splitLine[0]))
          {
            // A father with no parent name or id in columns 9 and 10 marks the main integration
            // workspace. That flag is set only when there are no promotion rows.
            isMainIntegrationWs = "<NO_PARENT_NAME>".Equals(splitLine[8]) && "<NO_PARENT_ID>".Equals(splitLine[9]);
            break;
          }
        }
      }
      Log.HistoryLog("GetWSTo", "Step 2a");
      if (allLines.Length == 1)
      {
        var splitLine = allLines[0].Split(' ');
        var ws = splitLine[2];
        // With exactly one promotion target, level compliance alone is enough.
        if (IsWsCompliantWithLevel(ws, tree, level, ref msg)) return ws;
      }
      Log.HistoryLog("GetWSTo", "Step 2b");
      Hashtable allServiceWsNameTable = new Hashtable();

      foreach (var ligne in allLines)
      {
        var splitLine = ligne.Split(' ');
        var ws = splitLine[2];
        // The Hashtable removes duplicate target names from column 3.
        if (!allServiceWsNameTable.ContainsKey(ws)) allServiceWsNameTable.Add(ws, "");
      }

      ArrayList allServiceWsNameList = new ArrayList(allServiceWsNameTable.Keys);
      // Sort uses the default culture-sensitive comparer and Reverse makes the order descending,
      // e.g. WS_A, WS_C, WS_B is tried as WS_C, WS_B, WS_A.
      allServiceWsNameList.Sort();
      allServiceWsNameList.Reverse();

      foreach (string ws in allServiceWsNameList)
      {
        if (IsWsCompliantWithLevel(ws, tree, level, ref msg) && IsWsaBsf(ws, tree))
          return ws;
      }
      Log.HistoryLog("GetWSTo", "Step 3");
      // Ws not found, try with Ws children
      var childrenWs = GetChildrenWs(WS, tree);

      foreach (string wsChild in childrenWs)
      {
        if (IsWsCompliantWithLevel(wsChild, tree, level, ref msg) && IsWsaBsf(wsChild, tree))
          return wsChild;
      }
      Log.HistoryLog("GetWSTo", "Step 4");
      if (isMainIntegrationWs)
        return null;
      else
        return GetFatherWsName(WS, tree); // By default use the father workspace

    }

    /// <summary><para/></summary>
    /// <param name="refChgId"><para/><param name="cmpChgId"><para/><param name="tree"><para/><return><para/></return></param></param></param>
    public static bool IsChangeIncluded(string refChgId, string cmpChgId, string tree)
    {
      // tempFileOut will be filled with the adl_ls_so_chg_anc_to_last command execution
      string tempFileOut = Utility.GetTempFileName("adl_ls_so_chg_anc_to_last_", ".txt");

      // Writing the ids in temp files
      string tempFileRefId = Utility.WriteStringToFile(refChgId, "refChgId_", ".txt");
      string tempFileCmpId = Utility.WriteStringToFile(cmpChgId, "cmpChgId_", ".txt");

      // Both ids are passed through files and the command runs from the admin folder. An output of
      // at most 8 bytes, including an empty file, counts as included.
      LaunchAdminScmCommand("adl_ls_so_chg_anc_to_last -last " + tempFileRefId + " -ref " + tempFileCmpId +
        " -tree " + tree + " -out " + tempFileOut);

      // If the tool produced no output file, reading Length throws FileNotFoundException, and the
      // temp files stay in place.
      FileInfo fileInfo = new FileInfo(tempFileOut);
      // File size is > 8 if chang id is not ancestor and the change is not included
      bool isIncluded = fileInfo.Length <= 8;

      // Deleting the temporary files
      File.Delete(tempFileRefId);
      File.Delete(tempFileCmpId);
      File.Delete(tempFileOut);

      return isIncluded;
    }

    /// <summary><para/></summary>
    /// <param name="wsName"><para/><return><para/></return></param>
    public static bool IsWsNameValid(string wsName)
    {
      try
      {
        // Any failure, including ones unrelated to the name, makes the name count as invalid.
        LaunchScmCommand("adl_ds_ws " + wsName);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    #endregion

    #region SCM information retrieval

    /// <summary><para/></summary>
    /// <param name="softId"><para/><param name="ws"><para/><param name="tree"><para/><return><para/></return></param></param></param>
    public static string GetChgIdFromSoftId(string softId, string ws, string tree)
    {
      // Returns column 2 of the first ___SO_CHG row; for the sample shown below that is
      // "ADD___RECURSIVE_DICTIONARY_1_1_29".
      return GetInfoFrom_ds_chg(softId, "___SO_CHG", 1, ws, tree);
    }

    /// <summary>
    /// Sample : 
    /// ___SO_CHG ADD___RECURSIVE_DICTIONARY_1_1_29 TASK___win2_007_CCT_2.29.1_001 MFK_V0 _V0_2_29___win2_007 ADD ADLCMD - 0105 14:31:45 DMU___win2_007_CCT_2.29 2.28
    /// </summary>
    /// <param name="softId"><para/></param>
    /// <param name="lineHeader"><para/></param>
    /// <param name="indexInLine"><para/><param name="ws"><para/><param name="tree"><para/><return><para/></return></param></param></param>
    private static string GetInfoFrom_ds_chg(string softId, string lineHeader, int indexInLine, string ws, string tree)
    {
      // The revision is "<ws>.<tree>.last", e.g. "-ws_rev W.T.last".
      string cmd = "adl_ds_chg soid:" + softId + " -ws_rev " + ws + "." + tree + ".last -program -chg content";
      string wsChange;
      try
      {
        wsChange = LaunchScmCommand(cmd);
      }
      catch (Exception)
      {
        // Any command failure becomes SolveTorNonExistingScmFileException, and the original
        // message is dropped.
        throw new SolveTorNonExistingScmFileException("File is not in the workspace " + ws);
      }

      string[] allLines = wsChange.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
      string retrievedInfo = null;

      foreach (var currentLine in allLines)
      {
        var splitLine = currentLine.Split(' ');

        if (!splitLine[0].Equals(lineHeader))
          continue;
        
        // Only the first row with the header is used; later matching rows are ignored.
        retrievedInfo = splitLine[indexInLine];
        break;
      }

      if (retrievedInfo == null)
        throw new Exception("No change Id for the file !");

      return retrievedInfo;
    }

    #endregion
  }
}
