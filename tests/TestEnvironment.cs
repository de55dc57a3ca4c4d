using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElveLia;
using QuavaNex.VisualStudio.WLMModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// Gives the tests their own per-user settings folder and temp folder, once per run.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "qvs-tests-" + Guid.NewGuid().ToString("N"));

        static TestEnvironment()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            Directory.CreateDirectory(TempFolder);
            ApplicationSettings.TempFolder = TempFolder;
        }

        public static string TempFolder
        {
            get { return Path.Combine(Root, "temp"); }
        }

        /// <summary>
        /// The folder of a stand-in of stubs/, whose tools are put first on PATH once.
        /// </summary>
        public static string Stub(string name)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "stubs", name)))
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            var stub = Path.Combine(folder, "stubs", name);
            var tools = Path.Combine(stub, "tools");
            if (!Environment.GetEnvironmentVariable("PATH").Contains(tools))
                Environment.SetEnvironmentVariable("PATH", tools + ":" + Environment.GetEnvironmentVariable("PATH"));
            return stub;
        }

        /// <summary>
        /// A new empty folder under the run's root.
        /// </summary>
        public static string NewFolder(string name)
        {
            var folder = Path.Combine(Root, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A fresh state of the WLM client's stand-in (stubs/wlm) with jdoe connected; the folder of
        /// DEV.
        /// </summary>
        public static string NewWlmSession()
        {
            Stub("wlm");
            Environment.SetEnvironmentVariable("WLM_STATE", NewFolder("wlm"));
            Assert.True(WlmCommands.WlmConnect("jdoe", "jdoe-pwd", "http://127.0.0.1/wlm").IsSuccess);
            return WlmCommands.WlmDescribeWorkspace("DEV").Workspace.path;
        }

        /// <summary>
        /// Runs the UI's messages until done, or for the time given.
        /// </summary>
        public static bool Pump(Func<bool> done, int milliseconds = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return done();
        }
    }

    /// <summary>
    /// Answers every modal form that the code under test shows on this thread (message boxes and
    /// dialogs), and records the texts of the message boxes.
    /// </summary>
    public sealed class ModalWatcher : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 50 };
        private readonly Func<Form, DialogResult> _answer;

        public ModalWatcher(Func<Form, DialogResult> answer = null)
        {
            _answer = answer ?? (form => DialogResult.OK);
            _timer.Tick += OnTick;
            _timer.Start();
        }

        public List<string> Messages { get; } = new List<string>();

        public List<Form> Forms { get; } = new List<Form>();

        private void OnTick(object sender, EventArgs e)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || Forms.Contains(form))
                    continue;
                Forms.Add(form);
                var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                    Messages.Add((string)text.GetValue(form));
                form.DialogResult = _answer(form);
                form.Close();
            }
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
