/*
 * A settings record that XmlSerializer stores as XML in a file under the user settings path.
 * GetFromFile starts from an instance with defaults and replaces it with the file's contents when
 * the file can be read. If the file cannot be read, it is renamed with a ".old" suffix, replacing
 * any earlier one, and the defaults are kept. WriteToFile serializes the current public fields
 * back over the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using QuavaNex.VisualStudio.CATSCMBase;

namespace ElveLia
{
    public class UserSettings
    {
        public string DiffTool;
        public string DiffToolOption;
        public List<WsInfo> ListOfWsInfo;
        public string ServerName;
        public string TempFolder;
        public int Timeout;
        public bool UseWlm;
        public int DebugLevel;
        private UserSettings ()
        {
            SetDefault();
        }

        private static string SettingFileName
        {
            get {  return CatToolServices.UserSettingsPath("SolveTorRnD.xml"); }
        }

        private void SetDefault()
        {
            Timeout = 60000;
            ServerName = "https://scm-server.example";
            TempFolder = "c:\\temp";
            ListOfWsInfo = new List<WsInfo>();
            DiffTool = "";
            DiffToolOption = "%MOD% %ORIG%";
            UseWlm = false;
            DebugLevel = 0;
        }

        public void WriteToFile()
        {
            // Only serialization errors are caught below; if opening the file fails, the exception
            // reaches the caller, such as an ApplicationSettings setter.
            var writer = new StreamWriter(SettingFileName);
            var xmlSerializer = new XmlSerializer(typeof(UserSettings));
            try
            {
                xmlSerializer.Serialize(writer,this);
            }
            catch (Exception)
            {
            }
            writer.Close();
        }

        public static UserSettings GetFromFile()
        {
            var settings = new UserSettings();
            StreamReader reader = null;

            if (File.Exists(SettingFileName))
            {
                try
                {
                    reader = new StreamReader(SettingFileName);
                    var xmlSerializer = new XmlSerializer(typeof(UserSettings));
                    // On success the deserialized object replaces the default instance entirely.
                    settings = (UserSettings)xmlSerializer.Deserialize(reader);
                    reader.Close();
                }
                catch
                {
                    if (reader != null) reader.Close();
                    var oldFileName = SettingFileName + ".old";
                    if (File.Exists(oldFileName))
                        File.Delete(oldFileName);
                    // The unreadable file is moved aside, so the next load starts from defaults
                    // instead of failing on it again.
                    File.Move(SettingFileName, oldFileName);
                    // Deserialization failed before assigning, so this still holds the
                    // constructor's instance; its defaults are reapplied.
                    settings.SetDefault();
                }
                
            }
            else
                settings.SetDefault();
            return settings;
        }
    }
}
