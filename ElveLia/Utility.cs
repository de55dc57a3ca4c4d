/*
 * Shared helpers for the package. They cover message boxes, marshaled onto the control's thread
 * when a control is set; unused file and folder names in the configured temp folder; splitting
 * file names; byte-by-byte file comparison; and saving a downloaded stream. A thread counts as the
 * main thread unless it carries the request thread's name. WriteStreamToFile ties the file helpers
 * together: it writes to a free name, compares the result with any existing file, and asks the
 * user whether to overwrite it or keep both.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ElveLia
{
    public static class Utility
    {
        private delegate void ShowMessageCallback(string msg);

        private delegate DialogResult ShowMessageBoxCallback(string msg, string caption, MessageBoxButtons buttons);

        public static string PackageVersion
        {
            get
            {
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                // Release is Major times 100 plus Minor, so major 3 and minor 2 give 302; a
                // Revision of 15 is shown as drop 1.5.
                int release = version.Major * 100 + version.Minor;
                int vsVersion = version.Build;
                float drop = version.Revision / 10F;
                return "R" + release + " Drop " + drop + " (VS" + vsVersion + ")";
            }
        }

        /// <summary>
        /// When this is null, message boxes have no owner and are shown on the calling thread.
        /// </summary>
        private static Control _control;

        public static void ShowMessageBox(string msg)
        {
            if (_control == null)
                MessageBox.Show(msg);
            else
            {
                // From the request thread, this re-enters itself through Invoke on the control's
                // thread, where IsMainThread is true, so it shows directly there.
                if (IsMainThread) MessageBox.Show(_control, msg);
                else _control.Invoke(new ShowMessageCallback(ShowMessageBox), msg);
            }
        }

        private static DialogResult ShowMessageBox(string msg, string caption, MessageBoxButtons buttons)
        {
            if (_control == null)
                return MessageBox.Show(msg, caption, buttons);
            if (IsMainThread)
                return MessageBox.Show(_control, msg, caption, buttons);
            // Invoke returns object, so the DialogResult is unboxed here.
            return (DialogResult)_control.Invoke(new ShowMessageBoxCallback(ShowMessageBox), msg, caption, buttons);
        }



        private const string RequestThreadName = "Thread4Requests2Server";

        public static bool IsMainThread
        {
            get
            {
                // Every thread not named "Thread4Requests2Server", unnamed ones included, counts
                // as the main thread.
                return !RequestThreadName.Equals(System.Threading.Thread.CurrentThread.Name);
            }
        }

        public static string InstallPath
        {
            get
            {
                string path = Assembly.GetExecutingAssembly().Location;
                // Cuts off the last separator and the file name; InstallationPath below keeps the
                // trailing separator instead.
                return path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));
            }
        }

        public static string GetTempFileName(string filePrefix, string fileExtension)
        {
            string result;
            int i = 0;
            do
            {
                // A prefix containing a colon is taken as a full path and is not placed in the
                // temp folder. The counter starts at 0, so prefix "diff" with ".txt" tries
                // temp\diff0.txt, then diff1.txt, until a name is free; the file itself is not
                // created.
                result = (filePrefix.Contains(":")? "": (ApplicationSettings.TempFolder + "\\")) + filePrefix + i + fileExtension;
                i++;
            } while (File.Exists(result));
            return result;
        }

        public static string GetTempFolderName(string folderPrefix)
        {
            string result;
            int i = 0;
            do
            {
                result = ApplicationSettings.TempFolder + "\\" + folderPrefix + i;
                i++;
            } while (Directory.Exists(result));

            // Unlike GetTempFileName, this creates the folder at once.
            Directory.CreateDirectory(result);
            return result;
        }

        public static string WriteStringToFile(string stringToWrite, string filePrefix, string fileExtension)
        {
            var fileName = GetTempFileName(filePrefix, fileExtension);
            var outStr = File.CreateText(fileName);
            outStr.Write(stringToWrite);
            outStr.Close();
            return fileName;
        }

        private static string GetFileNameWithoutPath(string filePath)
        {
            String path = filePath.Replace("/", "\\");
            // Forward slashes are normalized first; with no separator, LastIndexOf gives -1 and
            // the whole string is kept.
            return path.Substring(path.LastIndexOf("\\", StringComparison.Ordinal) + 1);
        }

        public static string GetFileNameWithoutExtension(string fileName)
        {
            string nameWithoutPath = GetFileNameWithoutPath(fileName);

            if (!nameWithoutPath.Contains("."))
                return nameWithoutPath;
            // Only the last dot ends the name, so "a.b.txt" gives "a.b".
            return nameWithoutPath.Substring(0, nameWithoutPath.LastIndexOf(".", StringComparison.Ordinal));
        }

        public static string GetFileExtension(string fileName)
        {
            fileName = GetFileNameWithoutPath(fileName);
            int point = fileName.LastIndexOf(".", StringComparison.Ordinal);
            // Returns the extension including its dot, or null when the name has no dot.
            return point < 0 ? null : fileName.Substring(point);
        }

        private static bool FileCmp(string fileName1, string fileName2)
        {
            // Identical path strings count as the same file without either file being opened.
            if (fileName1.Equals(fileName2))
                return true;
            var info1 = new FileInfo(fileName1);
            var info2 = new FileInfo(fileName2);
            // A length difference ends the check early; otherwise bytes are read in step until
            // they differ or both streams return -1 at the end.
            if (info1.Length != info2.Length)
                return false;
            var f1 = new FileStream(fileName1, FileMode.Open);
            var f2 = new FileStream(fileName2, FileMode.Open);
            int b1;
            int b2;
            do
            {
                b1 = f1.ReadByte();
                b2 = f2.ReadByte();
            } while ((b1 == b2) && (b1 != -1));
            f1.Close();
            f2.Close();
            return (b1 == b2);
        }

        private static bool FileIsInUse(string fileName)
        {
            try
            {
                // Any failure to open, including a missing file, is reported as in use.
                var stream = new FileStream(fileName, FileMode.Open);
                stream.Close();
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public static string CapitalizeFirstChar(string str)
        {
            // An empty string makes Substring throw.
            return str.Substring(0, 1).ToUpper()+str.Substring(1);
        }

        /// <summary>
        /// Upper-cases an ASCII first letter, inserts a space before a capital that follows a
        /// lower-case letter, and turns underscores into spaces, so "myFile_name" becomes "My File
        /// name".
        /// </summary>
        public static string Beautify(string str)
        {
            var result = "";
            for (var i = 0; i < str.Length; i++)

                if (i == 0)
                {
                    if (str[i] >= 'a' && str[i] <= 'z')
                        result += (char)(str[i] + ('A' - 'a'));
                    else result += str[i];
                }
                else if (str[i] >= 'A' && str[i] <= 'Z' && str[i - 1] >= 'a' && str[i - 1] <= 'z')
                    result += " " + str[i];
                else if ('_'.Equals(str[i]))
                    result += " ";
                else
                    result += str[i];

            return result;
        }

        public static string Wildcard2Regex(string pattern)
        {
            // The pattern is anchored only at the start, so "*.cs" becomes "^.*\.cs", which also
            // matches "a.csx".
            return "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".");
        }


        public static string InstallationPath
        {
            get
            {
                string result = System.Reflection.Assembly.GetExecutingAssembly().Location;
                result = result.Substring(0, result.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                return result;
            }
        }

        public static string GetStack()
        {
            string result = "";
            // Frames 1 through 9 skip GetStack itself; any frame without a method or declaring
            // type makes the whole result null rather than a partial list.
            for (int i = 1; i < 10; i++)
            {
                var method = new System.Diagnostics.StackFrame(i).GetMethod();
                if (null == method || null==method.DeclaringType) 
                    return null;
                string className = method.DeclaringType.Name;
                string methodName = method.Name;
                result = result + className + "::" + methodName + "\r\n";
            }
            return result;
        }

        public static string WriteStreamToFile(Stream stream, string filePath)
        {

            string tmpFileName = filePath;
            string result = filePath;

            bool isAlreadyExisting = false;
            if (File.Exists(filePath))
            {
                isAlreadyExisting = true;
                // A full path with a drive colon keeps the temporary file next to the target, so
                // "C:\dl\a.txt" gives "C:\dl\a.txt0.tmp".
                tmpFileName = GetTempFileName(filePath, ".tmp");
            }

            var filestream = new FileStream(tmpFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            var length = 4096;
            byte[] buffer;
            int bytesRead;

            buffer = new byte[length];

            try
            {
                while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    filestream.Write(buffer, 0, bytesRead);
            }
            finally
            {
                filestream.Close();
                // The caller's stream is closed here as well, whether or not the copy succeeded.
                stream.Close();
            }

            if (isAlreadyExisting)
            {
                var name = GetFileNameWithoutExtension(filePath);
                var ext = GetFileExtension(filePath);
                // The alternative name uses only the name and extension, so it lands in the temp
                // folder with a counter, for example "a0.txt", or "a0" when there is no extension.
                result = GetTempFileName(name, ext);
                string question;
                if (FileIsInUse(filePath))
                {
                    var fileName = filePath + ".tmp.cp";
                    // The file in use is copied, so that the download can be compared with it.
                    File.Copy(filePath, fileName);
                    if (FileCmp(tmpFileName, fileName))
                        question = @"The same version of this file is currently in use. Do you want to download this file as " + result + @"?";
                    else
                        question = @"Another file with the same name " + filePath + @" exists. Do you want to download this file as " + result + @"?";
                    File.Delete(fileName);
                    // Answering No discards the download and returns null; answering Yes keeps the
                    // alternative name.
                    if (MessageBox.Show(question, @"Warning", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        File.Delete(tmpFileName);
                        return null;
                    }

                }
                else
                {
                    // If an unlocked file has identical content, the download simply replaces it
                    // under the same name.
                    if (FileCmp(tmpFileName, filePath))
                        result = filePath;
                    else
                    {
                        question = @"A file named " + filePath + @" already exists. Click Yes to overwrite the file, or No if you want to download the other file as " + result + @".";
                        if (ShowMessageBox(question, @"Warning", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            result = filePath;
                    }
                }
                // Anything already at the chosen name is deleted before the move, including the
                // original file when the user chose to overwrite it.
                if (File.Exists(result))
                    File.Delete(result);
                File.Move(tmpFileName, result);


            }
            return result;

        }
    }
}
