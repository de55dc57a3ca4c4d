/*
 * Drives the object browser form through its controls, found by name, on a fresh folder of
 * dictionary files for each test. Workspace serves as both the service and the workspace
 * interface, so the browser gets the folder, the internal flag and the index from one object. Open
 * shows the form and waits until the progress text leaves Loading, so entries are in place before
 * any assertion. Double-clicks are simulated by calling the controls' protected handlers through
 * reflection, and ModalWatcher answers the config dialog with a chosen result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;
using QuavaNex.VisualStudio.IDE.Business.Shell.Services;
using QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The object browser (IDE.Package) on a folder of dictionary files: an external dictionary, an
    /// internal one, one that fails to load, and an index of the internal features to show.
    /// </summary>
    public class ObjectBrowserTests
    {
        /// <summary>
        /// One object implements both interfaces: CurrentWorkspace returns itself, and NewWorkspace
        /// sets its properties.
        /// </summary>
        private sealed class Workspace : IWorkspaceService, IWorkspace
        {
            public string Path { get; set; }
            public bool IsInternal { get; set; }
            public string Index { get; set; }
            public IWorkspace CurrentWorkspace { get { return this; } }
            /// <summary>
            /// The *dico pattern matches .dico and .idico alike, so the browser is always given all
            /// three files and decides itself which to use.
            /// </summary>
            public IEnumerable<FileInfo> EnumerateDictionaries() { return new DirectoryInfo(Path).GetFiles("*dico"); }
            /// <summary>
            /// A null Index means no index file, the case in which an external workspace asks for
            /// one through its config panel.
            /// </summary>
            public FileInfo GetIndex() { return Index == null ? null : new FileInfo(Index); }
        }

        private static Workspace NewWorkspace(bool isInternal, bool withIndex = true)
        {
            var folder = TestEnvironment.NewFolder("browser");
            // Each line holds feature, interface, library and framework; the empty line in
            // ext.dico yields no entry, since only FeatA and FeatB appear.
            File.WriteAllText(Path.Combine(folder, "ext.dico"), "FeatA IfaceA LibA FwA\n\nFeatB IfaceB LibB FwB\n");
            File.WriteAllText(Path.Combine(folder, "int.idico"), "PubFeat IPub LibP FwP\nHidFeat IHid LibH FwP\n");
            // A line of three names is not a valid entry, so this file is never counted among the
            // loaded dictionaries.
            File.WriteAllText(Path.Combine(folder, "bad.dico"), "OnlyThree Names Here\n");
            // The index names only PubFeat, so an external workspace shows PubFeat and not
            // HidFeat.
            File.WriteAllText(Path.Combine(folder, "index.txt"), "PubFeat\n");
            return new Workspace { Path = folder, IsInternal = isInternal, Index = withIndex ? Path.Combine(folder, "index.txt") : null };
        }

        /// <summary>
        /// Shows the browser and waits until its first load has ended.
        /// </summary>
        private static ObjectBrowser Open(Workspace workspace)
        {
            // A Windows Forms context is installed on the test thread before the browser is built,
            // for browser code that uses the current context.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var browser = new ObjectBrowser(workspace);
            browser.Show();
            WaitForLoad(browser);
            // Mono maps the grid's columns only when the item type of its source is known as it
            // binds: bind again, now that the source holds entries.
            var grid = Grid(browser);
            var source = grid.DataSource;
            // Setting null first forces a real rebind, since assigning the same source again would
            // be ignored.
            grid.DataSource = null;
            grid.DataSource = source;
            return browser;
        }

        private static void WaitForLoad(ObjectBrowser browser)
        {
            // Loading is the progress text while a load runs; the wait ends when it changes to
            // Ready or No data to load, or at the 10000 limit.
            TestEnvironment.Pump(() => Status(browser, "uxProgressText") != "Loading", 10000);
        }

        private static T Get<T>(object root, string name) where T : Control
        {
            // Searches the whole control tree and requires exactly one match, so a renamed or
            // duplicated control makes Single throw.
            return (T)((Control)root).Controls.Find(name, true).Single();
        }

        private static string Status(ObjectBrowser browser, string label)
        {
            return Get<StatusStrip>(browser, "uxStatusBar").Items[label].Text;
        }

        private static DataGridView Grid(ObjectBrowser browser)
        {
            // The grid sits inside the grid view, not directly on the form.
            return Get<DataGridView>(browser.GridView, "uxDataGrid");
        }

        private static string[] Features(ObjectBrowser browser)
        {
            // The first cell holds the feature name, and the names are sorted so assertions do not
            // depend on load order.
            return Grid(browser).Rows.Cast<DataGridViewRow>().Select(x => (string)x.Cells[0].Value).OrderBy(x => x).ToArray();
        }

        private static void Raise(Control control, string method, EventArgs args)
        {
            // Invokes a protected On... handler by reflection, raising the event with the given
            // arguments as a real mouse action would.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        private static void SearchFor(ObjectBrowser browser, string text, SearchMode mode)
        {
            Get<TextBox>(browser, "uxSearchText").Text = text;
            Get<ComboBox>(browser, "uxSearchMode").SelectedItem = mode;
            // Text and mode are set first, and the click then searches with both.
            Get<Button>(browser, "uxSearch").PerformClick();
        }

        [Fact]
        public void AnExternalWorkspaceSeesItsExternalDictionariesAndTheIndexedInternalFeatures()
        {
            using (var browser = Open(NewWorkspace(false)))
            {
                Assert.Equal("Ready", Status(browser, "uxProgressText"));
                // The action bar and the display area share the form's width.
                Assert.Equal(browser.ClientSize.Width, Get<Control>(browser, "uxActionsArea").Width);
                Assert.Equal(browser.ClientSize.Width, Get<Panel>(browser, "uxDisplayArea").Width);
                Assert.Equal(new[] { "FeatA", "FeatB", "PubFeat" }, Features(browser));
                // The two counted dictionaries are ext.dico and int.idico, without bad.dico; the
                // three entries are FeatA, FeatB and the indexed PubFeat.
                Assert.Equal("Dictionaries: 2", Status(browser, "uxDictionaryCountLabel"));
                Assert.Equal("Entries: 3", Status(browser, "uxEntryCountLabel"));
                Assert.True(Get<Button>(browser, "uxShowConfig").Visible);
            }
        }

        [Fact]
        public void AnInternalWorkspaceSeesItsInternalDictionariesWholeAndChoosesNoIndex()
        {
            using (var browser = Open(NewWorkspace(true, withIndex: false)))
            {
                // An internal workspace shows all four features of both valid files, ignores the
                // missing index and hides the config button.
                Assert.Equal(new[] { "FeatA", "FeatB", "HidFeat", "PubFeat" }, Features(browser));
                Assert.False(Get<Button>(browser, "uxShowConfig").Visible);
            }
        }

        [Fact]
        public void SearchByTextAndModeThenResetShowsAllAgain()
        {
            using (var browser = Open(NewWorkspace(true)))
            {
                // Matching ignores case: iface finds IfaceA and IfaceB, looking in the interface
                // column only.
                SearchFor(browser, "iface", SearchMode.Interface);
                Assert.Equal(new[] { "FeatA", "FeatB" }, Features(browser));

                // All mode looks in every column, so fwp finds both entries of framework FwP.
                SearchFor(browser, "fwp", SearchMode.All);
                Assert.Equal(new[] { "HidFeat", "PubFeat" }, Features(browser));

                // Feature mode looks only at feature names, so a library name finds nothing.
                SearchFor(browser, "LibA", SearchMode.Feature);
                Assert.Empty(Features(browser));

                // Reset clears the text and shows all four entries again.
                Get<Button>(browser, "uxResetSearch").PerformClick();
                Assert.Equal(4, Features(browser).Length);
                Assert.Equal("", Get<TextBox>(browser, "uxSearchText").Text);
            }
        }

        [Fact]
        public void SwitchingViewsKeepsTheSearchAndADoubleClickSearchesTheCellOrNode()
        {
            using (var browser = Open(NewWorkspace(true)))
            {
                SearchFor(browser, "FwP", SearchMode.Framework);
                // The tree keeps the Framework search: only FwP remains, with its two libraries as
                // children.
                Get<RadioButton>(browser, "uxSwitchToTreeViewView").PerformClick();
                Assert.Same(browser.TreeView, browser.View);
                var tree = Get<TreeView>(browser.TreeView, "uxTreeView");
                var framework = tree.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("FwP", framework.Text);
                Assert.Equal(new[] { "LibH", "LibP" }, framework.Nodes.Cast<TreeNode>().Select(x => x.Text).OrderBy(x => x));

                var library = framework.Nodes.Cast<TreeNode>().Single(x => x.Text == "LibP");
                // A double-click on a library node searches that library by Library mode and fills
                // the text box.
                Raise(tree, "OnNodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(library, MouseButtons.Left, 2, 0, 0));
                Assert.Equal(new SearchInfo("LibP", SearchMode.Library), browser.CurrentSearch);
                Assert.Equal("LibP", Get<TextBox>(browser, "uxSearchText").Text);

                Get<RadioButton>(browser, "uxSwitchToDataGridView").PerformClick();
                Assert.Same(browser.GridView, browser.View);
                // Back in the grid, the library search leaves PubFeat alone.
                Assert.Equal(new[] { "PubFeat" }, Features(browser));

                var grid = Grid(browser);
                // Cell 1 is the interface column, so a double-click there searches IPub by
                // Interface and also sets the mode box.
                grid.CurrentCell = grid.Rows[0].Cells[1];
                Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(1, 0));
                Assert.Equal(new SearchInfo("IPub", SearchMode.Interface), browser.CurrentSearch);
                Assert.Equal(SearchMode.Interface, Get<ComboBox>(browser, "uxSearchMode").SelectedItem);
            }
        }

        [Fact]
        public void WithoutAnIndexTheConfigPanelAsksForOneAndTheChosenIndexIsLoaded()
        {
            var workspace = NewWorkspace(false, withIndex: false);
            // Without an index the config panel opens; cancelling it loads only the external
            // dictionary, so the count is 1.
            using (var watcher = new ModalWatcher(form => DialogResult.Cancel))
            using (var browser = Open(workspace))
            {
                Assert.IsType<ObjectBrowserConfigPanel>(watcher.Forms.Single());
                Assert.Equal(new[] { "FeatA", "FeatB" }, Features(browser));
                Assert.Equal("Dictionaries: 1", Status(browser, "uxDictionaryCountLabel"));
            }

            var index = Path.Combine(workspace.Path, "index.txt");
            // This time the panel is given the index path and accepted, so the index loads and
            // PubFeat appears.
            Func<Form, DialogResult> choose = form => { ((ObjectBrowserConfigPanel)form).IndexFileName = index; return DialogResult.OK; };
            using (new ModalWatcher(choose))
            using (var browser = Open(workspace))
            {
                Assert.Equal(index, browser.DataInfo.IndexFile.FullName);
                Assert.Equal(new[] { "FeatA", "FeatB", "PubFeat" }, Features(browser));

                // Rewriting the index and choosing it again through the config button starts a new
                // load, hence the wait; HidFeat then replaces PubFeat.
                File.WriteAllText(index, "HidFeat\n");
                using (new ModalWatcher(choose))
                    Get<Button>(browser, "uxShowConfig").PerformClick();
                WaitForLoad(browser);
                Assert.Equal(new[] { "FeatA", "FeatB", "HidFeat" }, Features(browser));
            }
        }

        [Fact]
        public void AReloadThatFindsNoDictionaryEmptiesTheLibraryAndStopsTheTimer()
        {
            var workspace = NewWorkspace(false);
            using (var browser = Open(workspace))
            {
                // Every dictionary file is removed before the reload, so it finds nothing.
                foreach (var file in Directory.GetFiles(workspace.Path, "*dico"))
                    File.Delete(file);
                Get<Button>(browser, "uxReload").PerformClick();

                Assert.Equal("No data to load", Status(browser, "uxProgressText"));
                Assert.Empty(Features(browser));
                Assert.Equal("Dictionaries: 0", Status(browser, "uxDictionaryCountLabel"));
                // RefreshTimer is non-public and read by reflection; a reload that finds no
                // dictionary leaves it disabled.
                var timer = (System.Windows.Forms.Timer)typeof(ObjectBrowser).GetProperty("RefreshTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(browser);
                Assert.False(timer.Enabled);
            }
        }
    }
}
