/*
 * Runs the end-user SCM commands on WLM file changes and deliveries: two diff views and an
 * inclusion check against a named workspace. Each public method first resolves the delivery, then
 * walks the candidate profiles from GetProfileList in order. For each attempt it sets the shared
 * static ScmController.Profile, and the first profile whose SCM calls all complete stops the loop.
 * Each failed profile is logged silently and its message kept. If no profile succeeds, the last
 * kept message is thrown inside a try and shown through Log.MessageNReportLog. The diff commands
 * write two temp files and hand them to the configured external tool through DiffTool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaNex.VisualStudio.WLMModel;
using ElveLia;

namespace GarmeNo
{
    public static class ScmEndUserCommands
    {
        /// <summary>
        /// Builds the ordered list of profiles to try. The delivery's own Profile comes first when
        /// it is not null. If the site name maps to no profile, every site's profile is appended,
        /// which can repeat the first entry. Otherwise the site profile is added unless it equals
        /// the delivery's. Examples: Profile "A" with site "A" gives [A]; Profile null with site
        /// "B" gives [B].
        /// </summary>
        private static IEnumerable<string> GetProfileList(WlmDelivery delivery)
        {
            List<string> result = new List<string>();
            string profile = delivery.Profile;
            string siteProfile = SolveTorSiteList.Instance.GetProfileFromSiteName(delivery.SiteId);
            Log.HistoryLog("SiteId",delivery.SiteId);
            if (null!=profile)
            {
                result.Add(profile);
                Log.HistoryLog("msg", "Already Resolved Profile");

            }
            if (null == siteProfile)
            {
                string siteList = "";
                foreach (SolveTorSite site in SolveTorSiteList.Instance.SiteList)
                {
                    result.Add(site.Profile);
                    siteList += site.Profile;
                }

                Log.HistoryLog("msg", "Unknown Profile... testing..." + siteList);

            }
            else
                if (!siteProfile.Equals(profile))
            {
                result.Add(siteProfile);
                Log.HistoryLog("msg", "Known Profile : " + siteProfile);

            }
            return result;
        }

        /// <summary>
        /// Loads the details of every father and of the file change, then returns the first father
        /// as a WlmDelivery. The result is null when that father is another type, and the code
        /// expects Fathers to have at least one entry.
        /// </summary>
        private static WlmDelivery GetDelivery(WlmFileChange wlmFileChange)
        {
            foreach (WlmObject father in wlmFileChange.Fathers)
                father.GetDetails(false);
            wlmFileChange.GetDetails(false);
            return wlmFileChange.Fathers[0] as WlmDelivery;
        }

        /// <summary>
        /// Writes the file's promoted and original content into two temp files, then opens them in
        /// the diff tool with the original on the left.
        /// </summary>
        public static void ViewOriginalPromotion(WlmFileChange wlmFileChange)
        {

            bool resultOk = false;

            if (null == wlmFileChange)
                throw new Exception("Object is not a valid file change");

            WlmDelivery delivery = GetDelivery(wlmFileChange);
            string originalFilePath = wlmFileChange.Title;
            Log.HistoryLog("originFilePath", originalFilePath);
            Log.HistoryLog("fileChangeId", wlmFileChange.Id);
            Log.HistoryLog("deliveryId", delivery.Id);

            string fileName = Utility.GetFileNameWithoutExtension(originalFilePath);
            string fileExtension = Utility.GetFileExtension(originalFilePath);

            // The prefixes come from the title's file name. For a title ending in Main.cs they are
            // "Main_promoted_" and "Main_original_", with the extension passed separately.
            string ltempPromotedFile = Utility.GetTempFileName(fileName + "_promoted_", fileExtension);
            string ltempOriginalFile = Utility.GetTempFileName(fileName + "_original_", fileExtension);

            IEnumerable<string> profileList = GetProfileList(delivery);
            string lErrorMessage = "";

            foreach (string profile in profileList)
            {
                try
                {
                    Log.HistoryLog("UsingProfile", profile);
                    // This is static shared state. After the loop it keeps the last profile tried,
                    // not necessarily a successful one.
                    ScmController.Profile = profile;

                    ScmController.GetFilesAtPromotionTime(wlmFileChange, delivery, ltempPromotedFile, ltempOriginalFile);
                    resultOk = true;
                    break;
                }
                catch (Exception x)
                {
                    // This particular message ends the whole command once it is reported. No
                    // further profiles are tried and no diff is opened.
                    if (ScmController.NocontentmodifExc.Equals(x.Message))
                    {
                        Log.MessageNReportLog(x);
                        return;
                    }

                    Log.HistoryLog("error", "Profile" + profile + " failed...");
                    Log.SilentReport(x);
                    lErrorMessage = x.Message;
                }
            }



            try
            {
                // Throwing here sends both "every profile failed" and a failing DiffTool to the
                // same report. With an empty profile list, the reported message is the empty
                // string.
                if (!resultOk) throw new Exception(lErrorMessage);
                DiffTool(ltempOriginalFile, ltempPromotedFile);
            }
            catch (Exception x)
            {
                Log.MessageNReportLog(x);

            }
        }

        /// <summary>
        /// Diffs the latest file revision in the delivery's workspace against the latest revision
        /// in the workspace it promotes to. Revision names take the form workspace.tree.last, so
        /// workspace "WS1" on tree "T" gives "WS1.T.last".
        /// </summary>
        public static void ViewCurrentDifferences(WlmFileChange wlmFileChange)
        {
            bool resultOk = false;

            WlmDelivery delivery = GetDelivery(wlmFileChange);
            string softId = wlmFileChange.SoftId;
            string lTree = delivery.Tree; // Gets the project Tree, Branch or Level
            string lWs = delivery.Workspace;
            string lLastSourceWS = lWs + "." + lTree + ".last";
            string originalFilePath = wlmFileChange.Title;
            Log.HistoryLog("originFilePath", originalFilePath);
            Log.HistoryLog("deliveryWorkspace", lWs);
            Log.HistoryLog("fileChangeId", wlmFileChange.Id);
            Log.HistoryLog("deliveryId", delivery.Id);
            Log.HistoryLog("deliveryTree", lTree);
            string fileName = Utility.GetFileNameWithoutExtension(originalFilePath);
            string fileExtension = Utility.GetFileExtension(originalFilePath);
            string ltempLastFile = Utility.GetTempFileName(fileName + "_" + lLastSourceWS + "_", fileExtension);
            string ltempLastParentFile = null;
            IEnumerable<string> profileList = GetProfileList(delivery);
            // The command needs the bug's ScmLevel to find the parent workspace. If the delivery's
            // first father is not a WlmBug, it ends here with no message.
            WlmBug wlmBug = delivery.Fathers[0] as WlmBug;
            if (null == wlmBug) return; // Is not the first father
            wlmBug.GetDetails(false);
            string lErrorMessage = "";


            foreach (string profile in profileList)
            {
                try
                {
                    Log.HistoryLog("UsingProfile", profile);
                    ScmController.Profile = profile;

                    // A delivery already in a BSF workspace has no parent to compare against. The
                    // user is told this, and the command stops without trying other profiles.
                    if (ScmController.IsWsaBsf(lWs, lTree))
                    {
                        Log.HistoryLog("msg", "The delivery is already in the BSF workspace");
                        Utility.ShowMessageBox("The delivery is already in the BSF workspace " + lWs);
                        return;
                    }
                    // A null parent counts as this profile's failure. The throw is caught below,
                    // so the next profile is tried.
                    string deliveryWSParent = ScmController.GetWsTo(lWs, wlmBug.ScmLevel, lTree);
                    if (null == deliveryWSParent)
                        throw new Exception("Cannot determine the WS where " + lWs + " promotes");

                    Log.HistoryLog("DeliveryWSParent", deliveryWSParent);

                    string lDeliveryWSParentLast = deliveryWSParent + "." + lTree + ".last";
                    Log.HistoryLog("DeliveryWSParentRevision", lDeliveryWSParentLast);
                    // This is set only inside the loop and stays null if every profile fails. In
                    // that case the resultOk check throws before DiffTool ever receives it.
                    ltempLastParentFile = Utility.GetTempFileName(fileName + "_" + lDeliveryWSParentLast + "_", fileExtension);

                    // Both revisions are written for the same softId, each into the temp file
                    // named after its revision.
                    ScmController.Project(softId, lLastSourceWS, ltempLastFile);
                    ScmController.Project(softId, lDeliveryWSParentLast, ltempLastParentFile);
                    resultOk = true;
                    break;
                }
                catch (Exception x)
                {
                    Log.HistoryLog("error", "Profile " + profile + " failed...");
                    Log.SilentReport(x);
                    lErrorMessage = x.Message;
                }
            }
            try {
                if (!resultOk) throw new Exception(lErrorMessage);
                // The parent workspace's revision is the original side and the delivery's own
                // revision is the modified side.
                DiffTool(ltempLastParentFile, ltempLastFile);
            }
            catch (Exception x)
            {
                
                Log.MessageNReportLog(x);

            }
        }

        /// <summary>
        /// When the configured option contains both %ORIG% and %MOD%, the paths are substituted in
        /// unquoted. For example, "-l %ORIG% -r %MOD%" becomes "-l a.txt -r b.txt". Otherwise the
        /// option is discarded and the arguments become the two quoted paths. The tool is started
        /// and not waited on.
        /// </summary>
        private static void DiffTool(string originalFile, string modifiedFile)
        {
            string arguments = ApplicationSettings.DiffToolOption;
            if (arguments.Contains("%ORIG%") && arguments.Contains("%MOD%"))
            {
                arguments = arguments.Replace("%ORIG%", originalFile).Replace("%MOD%", modifiedFile);
            }
            else
            {
                arguments = "\"" + originalFile + "\" \"" + modifiedFile + "\"";
            }
            System.Diagnostics.Process.Start(ApplicationSettings.DiffTool, arguments);
        }

        /// <summary>
        /// Handles two object kinds: a delivery, where all of its file changes are checked, or a
        /// single file change. For any other object, resultOk stays false and an empty error
        /// message is reported.
        /// </summary>
        public static void CheckIfAvailable(WlmObject wlmObject, String wsName)
        {
            bool resultOk = false;
            string lastError = "";

            if (wlmObject is WlmDelivery)
            {
                WlmDelivery delivery = wlmObject as WlmDelivery;
                Log.HistoryLog("DeliveryId", delivery.Id);
                Log.HistoryLog("WSName", wsName);

                string tree = delivery.Tree;
                // Children not fetched yet stand as a placeholder, as in the explorer's tree.
                if (delivery.Children.OfType<WlmSystemObject>().Any())
                {
                    // After the search, any remaining placeholders are removed so they are not
                    // kept among the delivery's children.
                    delivery.SearchForChildren();
                    delivery.Children.RemoveAll(child => child is WlmSystemObject);
                }
                IEnumerable<string> profileList = GetProfileList(delivery);
                // This is declared outside the loops so the missing-file message names the file
                // being checked when the exception arose.
                string fileTitle = "";

                foreach (string profile in profileList)
                {
                    ScmController.Profile = profile;
                    Log.HistoryLog("UsingProfile", profile);
                    try
                    {
                        // An invalid name fails only this profile, so the next profile checks the
                        // same name again.
                        if (!ScmController.IsWsNameValid(wsName))
                            throw new Exception(wsName + " is a not a valid workspace name");

                        foreach (WlmObject child in wlmObject.Children)
                        {
                            WlmFileChange fileChange = child as WlmFileChange;
                            if (null == fileChange) continue;
                            fileTitle = fileChange.Title;
                            SolveTorInfo.StatusBar = "Checking that " + fileTitle + " change is included in " + wsName + "...";
                            string cmId = fileChange.ContentModificationId;
                            string softId = fileChange.SoftId;

                            // A file counts as included when its content-modification id is
                            // included in the change id found for its softId in the workspace. The
                            // first file that is missing aborts this profile, and the next profile
                            // rechecks every file.
                            string chgId = ScmController.GetChgIdFromSoftId(softId, wsName, tree);
                            bool isIncluded = ScmController.IsChangeIncluded(cmId, chgId, tree);

                            if (!isIncluded)
                                throw new Exception(fileTitle + " file changes are not included in " + wsName);
                        }
                        SolveTorInfo.StatusBar = "";
                        Utility.ShowMessageBox("All changes are included in the " + wsName + " workspace");
                        resultOk = true;
                        // The working profile is stored on the delivery only after all its file
                        // changes passed.
                        delivery.SetAttribute("Profile", profile);
                        break;
                    }
                    catch (SolveTorNonExistingScmFileException)
                    {
                        lastError = "The SCM workspace " + wsName + " does not contain the file " + fileTitle;
                    }
                    catch (Exception x)
                    {
                        Log.HistoryLog("error", "Profile " + profile + " failed...");
                        Log.SilentReport(x);
                        lastError = x.Message;
                    }
                    // Reached only after a failure; success clears the status before it breaks out
                    // of the loop.
                    SolveTorInfo.StatusBar = "";
                }
            }
            else if (wlmObject is WlmFileChange)
            {
                // For a single file change, "included" and "not included" are both successful
                // outcomes that end the loop. Only an exception moves on to the next profile.
                WlmFileChange fileChange = wlmObject as WlmFileChange;
                Log.HistoryLog("msg", "Checking if file change " + fileChange.Id + " is available in " + wsName);

                WlmDelivery delivery = GetDelivery(fileChange);
                Log.HistoryLog("DeliveryId", delivery.Id);

                string cmId = fileChange.ContentModificationId;
                string softId = fileChange.SoftId;
                string tree = delivery.Tree;

                IEnumerable<string> profileList = GetProfileList(delivery);

                foreach (string profile in profileList)
                {
                    try
                    {
                        ScmController.Profile = profile;
                        Log.HistoryLog("UsingProfile", profile);

                        string chgId = ScmController.GetChgIdFromSoftId(softId, wsName, tree);
                        bool isIncluded = ScmController.IsChangeIncluded(cmId, chgId, tree);

                        if (isIncluded) System.Windows.Forms.MessageBox.Show("Change is included in " + wsName);
                        else Utility.ShowMessageBox("Change is not included in " + wsName);

                        resultOk = true;
                        break;
                    }
                    catch (Exception x)
                    {
                        Log.HistoryLog("error", "Profile " + profile + " failed...");
                        Log.SilentReport(x);
                        lastError = x.Message;
                    }
                }
            }

            try
            {
                // The same reporting pattern as the diff commands: the last profile's error
                // message is shown only when no attempt completed.
                if (!resultOk) throw new Exception(lastError);
            }
            catch (Exception x)
            {
                Log.MessageNReportLog(x);
                
            }
        }
    }
}
