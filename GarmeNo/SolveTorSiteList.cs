/*
 * Keeps one lazily loaded, lock-guarded list of sites deserialized from an XML file in the user
 * settings folder. When that file is missing, it is rebuilt from an installed default file,
 * keeping only sites whose profile, set on the SCM controller, makes an SCM command report the
 * same site id, and the kept sites are written back. Profile lookup repeats that rebuild when the
 * list is empty.
 */
using ElveLia;
using QuavaNex.VisualStudio.CATSCMBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace GarmeNo
{
    public class SolveTorSiteList
    {
        [NonSerialized]
        private static readonly object Padlock = new object();

        [NonSerialized]
        private static SolveTorSiteList _instance;

        /// <summary>
        /// XmlSerializer fills this through the getter-only SiteList property by adding to the
        /// returned list.
        /// </summary>
        private readonly List<SolveTorSite> _siteList;

        private SolveTorSiteList()
        {
            _siteList = new List<SolveTorSite>();
        }

        public List<SolveTorSite> SiteList
        {
            get { return _siteList; }
        }

        public static SolveTorSiteList Instance
        {
            get
            {
                lock (Padlock)
                {
                    if (_instance == null)
                    {
                        // ResetSites runs outside the try below, so its exceptions reach the
                        // caller.
                        if (!File.Exists(SiteFileName))
                        {
                            //Copy the non modifiable default site file in uservariable
                            ResetSites();
                        }
                        // A read failure is only logged, leaving _instance null so the fallback
                        // below stores an empty list, which later calls then keep returning.
                        try
                        {
                            _instance = ReadFromFile(SiteFileName);
                        }
                        catch
                        {
                            Log.SilentReport(new Exception("Cannot find site information"));
                        }
                    }
                    return _instance ?? (_instance = new SolveTorSiteList());
                }
            }
        }

        private static string OriginalSiteFileName
        {
            get
            {
                string installPath = Utility.InstallPath;
                string virtualizedInstallpath = installPath + "\\..\\..\\resources\\BrimeVik\\SolveTorSites.xml";
                string siteFileName = installPath + "\\resources\\SolveTorSites.xml";
                // Prefers the resources\BrimeVik copy two folders above the install path, falling
                // back to the resources folder under it.
                return File.Exists(virtualizedInstallpath) ? virtualizedInstallpath : siteFileName;
            }
        }

        private static string SiteFileName
        {
            get
            {
                return CatToolServices.UserSettingsPath("SolveTorSites.xml");
            }
        }

        /// <summary>
        /// Create the file configuration (actually in xml)
        /// </summary>
        private void WriteToFile()
        {
            if (File.Exists(SiteFileName))
                File.Delete(SiteFileName);
            var streamWriter = new StreamWriter(SiteFileName);
            var serializer = new XmlSerializer(typeof (SolveTorSiteList));
            // Serialization errors are logged rather than thrown, and the writer is closed either
            // way.
            try
            {
                serializer.Serialize(streamWriter, this);
            }
            catch (Exception ex)
            {
                Log.SilentReport(ex);
            }
            streamWriter.Close();
        }

        public string GetProfileFromSiteName(string siteId)
        {
            // ResetSites rewrites the user file; its sites are also taken into this instance.
            if (_siteList.Count == 0)
            {
                Log.MessageNReportLog(new Exception("No site in your site list... Restoring your site list"));
                _siteList.AddRange(ResetSites().SiteList);
            }
            // Ordinal, case-sensitive match on Id; returns null when no site matches.
            SolveTorSite result = SiteList.FirstOrDefault(x => x.Id.Equals(siteId));
            return result != null ? result.Profile : null;
        }

        private static SolveTorSiteList ReadFromFile(string fileName)
        {
            using (var textReader = new StreamReader(fileName))
            {
                var deserializer = new XmlSerializer(typeof (SolveTorSiteList));
                return (SolveTorSiteList) deserializer.Deserialize(textReader);
            }
        }

        private static SolveTorSiteList ResetSites()
        {
            SolveTorSiteList siteList = ReadFromFile(OriginalSiteFileName);
            var sitesToRemove = new List<SolveTorSite>();
            foreach (SolveTorSite solvetorSite in siteList.SiteList)
            {
                try
                {
                    // ScmController.Profile is shared state: it is switched to each site's profile
                    // so the command runs under it, and is not restored here.
                    ScmController.Profile = solvetorSite.Profile;
                    string result = ScmController.LaunchScmCommand("adl_ls_site -program -sep \";\"", true);
                    // Splits on the ';' requested through -sep; the first field must equal the
                    // site id, so output "S1;..." keeps a site whose Id is S1. Any exception drops
                    // the site too.
                    string[] resultFields = result.Split(';');
                    if (!solvetorSite.Id.Equals(resultFields[0])) sitesToRemove.Add(solvetorSite);
                }
                catch (Exception)
                {
                    sitesToRemove.Add(solvetorSite);
                }
            }
            // Removal happens after the loop, since a List cannot change while it is being
            // enumerated.
            foreach (SolveTorSite site in sitesToRemove)
            {
                siteList.SiteList.Remove(site);
            }
            siteList.WriteToFile();
            return siteList;
        }
    }
}
