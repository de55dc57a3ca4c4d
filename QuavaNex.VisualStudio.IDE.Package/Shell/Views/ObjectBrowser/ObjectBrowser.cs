/*
 * Loads dictionary documents from the current workspace in the background and shows them in one of
 * two interchangeable views, a grid or a tree, with a search box that filters whichever view is
 * active. OnShown sets an empty search, selects the grid view and calls Reload. Reload refreshes
 * the file list and index from the workspace service, loads the files on the thread pool through
 * LoadDictionariesAsync, then returns to the UI thread to replace the library contents and
 * redisplay. In an external workspace, internal dictionaries are cut down to the entries named in
 * an index file, and ShowConfig lets the user choose that file and reload. The search shown in the
 * text box and the one held by the views stay in step through CurrentSearch and the views'
 * Searched event.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;
using QuavaNex.VisualStudio.IDE.Business.Shell.Services;
using QuavaNex.VisualStudio.IDE.Business.Shell.Documents;
using QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser.DisplayViews;
using System.Collections.Generic;
using QuavaNex.VisualStudio.Common.Foundation;
using System.Threading.Tasks;
using System.Drawing;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser
{
    public class ObjectBrowser : Form
    {                                                                                                                                              
        /// <summary>
        /// Supplies the current workspace (its Path and IsInternal flag), the dictionary file list
        /// and the default index file; the constructor rejects null.
        /// </summary>
        private readonly IWorkspaceService _workspaceService;

        /// <summary>
        /// Holds the dictionary file list and the index file. LoadDataInfo rewrites it on each
        /// Reload, and LoadDictionariesAsync reads it from a pool thread, where it may also set
        /// IndexFile to null.
        /// </summary>
        private readonly ObjectBrowserConfig      _dataInfo;
        /// <summary>
        /// Null until OnShown runs; Search and ResetSearch call Equals on it without a null check.
        /// </summary>
        private          SearchInfo               _currentSearch;
        private readonly DictionaryLibrary        _dictionaryLibrary;
        /// <summary>
        /// The view now placed in uxDisplayArea, always either _gridView or _treeView once OnShown
        /// has run; null before that.
        /// </summary>
        private IObjectBrowserDisplayView        _view;
        private readonly IObjectBrowserDisplayView _gridView;
        private readonly IObjectBrowserDisplayView _treeView;
        private readonly ObjectBrowserConfigPanel _configDialog;
        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread; it runs only from the start of
        /// Reload until the empty case or one of the continuations stops it.
        /// </summary>
        private readonly Timer                   _refreshTimer;

        #region Properties

        protected IWorkspaceService WorkspaceService
        {
            get { return _workspaceService; }
        }

        public ObjectBrowserConfig DataInfo
        {
            get { return _dataInfo; }
        }

        public SearchInfo CurrentSearch
        {
            get { return _currentSearch; }

            set
            {
                // UI fields are written only when the reference changes, so assigning the same
                // object twice does not reset the text box. Views raise Searched and come back
                // through here, keeping the text box in step with the view.
                if (_currentSearch != value)
                {
                    _currentSearch = value;

                    // Update UI
                    if (_currentSearch != null)
                    {
                        uxSearchText.Text       = _currentSearch.Text;
                        uxSearchMode.SelectedItem = _currentSearch.Mode;
                    }
                    else
                    {
                        uxSearchText.Text       = null;
                        uxSearchMode.SelectedItem = SearchMode.Default;
                    }
                }
            }
        }

        protected DictionaryLibrary DictionaryLibrary
        {
            get { return _dictionaryLibrary; }
        }

        /// <summary>
        /// Assigning the view that is already active does nothing, so the display area is not
        /// rebuilt.
        /// </summary>
        public IObjectBrowserDisplayView View
        {
            get { return _view; }

            protected set
            {
                // The display area holds exactly one view. Clearing removes the previous one
                // without disposing it, so both views can be switched back and forth.
                if (_view != value)
                {
                    // Remove old view from UI, if it exists.
                    uxDisplayArea.Controls.Clear();

                    _view = value;

                    // Add new view to UI
                    uxDisplayArea.Controls.Add(_view as Control);
                }
            }
        }

        public IObjectBrowserDisplayView GridView
        {
            get { return _gridView; }
        }

        public IObjectBrowserDisplayView TreeView
        {
            get { return _treeView; }
        }

        public ObjectBrowserConfigPanel ConfigDialog
        {
            get { return _configDialog; }
        }

        protected Timer RefreshTimer
        {
            get { return _refreshTimer; }
        }

        #endregion




        /// <summary>
        /// Nothing is loaded here; InitializeComponent creates the controls first, the two views
        /// share one library, and the timer is created but not started. Loading waits for OnShown.
        /// CurrentWorkspace is read here, so it must already be set when the form is constructed.
        /// </summary>
        public ObjectBrowser(IWorkspaceService workspaceService)
        {
            InitializeComponent();

            if (workspaceService == null) throw new ArgumentNullException("workspaceService");

            _workspaceService = workspaceService;

            _dataInfo = new ObjectBrowserConfig();

            _dictionaryLibrary = new DictionaryLibrary();

            // Both views read the same DictionaryLibrary, so a reload shows up in whichever view
            // is active.
            _gridView                 = new ObjectBrowserDataGrid(DictionaryLibrary);
            GridView.Searched += uxView_Searched;

            _treeView                 = new ObjectBrowserTreeView(DictionaryLibrary);
            TreeView.Searched += uxView_Searched;

            _configDialog            = new ObjectBrowserConfigPanel();
            ConfigDialog.RootPath     = WorkspaceService.CurrentWorkspace.Path;

            // Search modes come straight from the enum, so SelectedValue can be cast back to
            // SearchMode.
            uxSearchMode.DataSource = Enum.GetValues(typeof(SearchMode)).Cast<SearchMode>();

            // Internal workspaces never use an index file, so the button that picks one is hidden.
            if (WorkspaceService.CurrentWorkspace.IsInternal)
            {
                // When dealing with Internal DIctionaries, we should not be able to select a CadxFile
                uxShowConfig.Visible = false;
            }

            // At 100 ms the status bar counts refresh about ten times a second while a load is
            // running.
            _refreshTimer          = new Timer();
            _refreshTimer.Interval = 100;
            _refreshTimer.Tick    += Timer_Tick;
        }

        #region Private Methods

        /// <summary>
        /// Picks the "valid" image when at least one document is loaded and the "warning" image
        /// when there are none, so an empty library or an all-invalid file set shows the warning.
        /// The IsDisposed check lets a late tick or continuation return without touching a disposed
        /// status item.
        /// </summary>
        private void UpdateStatus()
        {
            if (!uxCountLabelImage.IsDisposed)
            {
                Image newImage = null;

                if (DictionaryLibrary.Documents.Count > 0)
                {
                    newImage = ImageList.Images["valid"];

                    // The image is assigned only when it differs, because the timer calls this
                    // every 100 ms during loading.
                    if (uxCountLabelImage.Image != newImage)
                    {
                        uxCountLabelImage.Image = newImage;
                    }
                }
                else
                {
                    newImage = ImageList.Images["warning"];

                    if (uxCountLabelImage.Image != newImage)
                    {
                        uxCountLabelImage.Image = newImage;
                    }
                }
            }
        }

        /// <summary>
        /// The count is whatever ListEntries yields, counted with LINQ Count.
        /// </summary>
        private void UpdateEntryCount()
        {
            if (!uxDictionaryCountLabel.IsDisposed)
            {
                // ListEntries is enumerated in full on every call, including each timer tick.
                uxEntryCountLabel.Text = string.Format("Entries: {0}", DictionaryLibrary.ListEntries().Count());
            }
        }

        private void UpdateDictionaryCount()
        {
            if (!uxDictionaryCountLabel.IsDisposed)
            {
                uxDictionaryCountLabel.Text = string.Format("Dictionaries: {0}", DictionaryLibrary.Documents.Count);
            }
        }

        /// <summary>
        /// Runs on every timer tick and once at the end of each Reload path, so the three status
        /// items always reflect the library after a load.
        /// </summary>
        private void UpdateDataInfo()
        {
            UpdateStatus();
            UpdateEntryCount();
            UpdateDictionaryCount();
        }

        /// <summary>
        /// When a search is already empty, this returns early and the view is not redrawn.
        /// Otherwise it sets Empty, which blanks the text box and resets the mode through the
        /// setter, and asks the view for a full Display instead of a search.
        /// </summary>
        public void ResetSearch()
        {
            // CurrentSearch must be non-null here. OnShown sets it to Empty before any view or
            // search method runs.
            if (CurrentSearch.Equals(SearchInfo.Empty))
            {
                return;
            }

            CurrentSearch = SearchInfo.Empty;

            View.Display();
        }

        /// <summary>
        /// Whether two searches count as "the same" is decided by SearchInfo.Equals. CurrentSearch
        /// is set before the view searches, so the text box and mode combo already show the new
        /// search while the view works.
        /// </summary>
        public void Search(SearchInfo searchInfo)
        {
            if (searchInfo == null) throw new ArgumentNullException("searchInfo");

            // Repeating the same search does not ask the view to search again.
            if (CurrentSearch.Equals(searchInfo))
                return;

            CurrentSearch = searchInfo;

            View.Search(CurrentSearch);
        }

        /// <summary>
        /// Must be called on the UI thread: the captured context is where both continuations run,
        /// so they can touch controls. The actions and display areas stay disabled until one of
        /// those continuations, or the empty case below, enables them again.
        /// </summary>
        public void Reload()
        {
            // TaskScheduler.FromCurrentSynchronizationContext throws when the calling thread has
            // no synchronization context, which is why this must start on the UI thread.
            var context = TaskScheduler.FromCurrentSynchronizationContext();

            uxActionsArea.Enabled  = false;
            uxDisplayArea.Enabled   = false;
            uxProgressText.Text    = "Loading";
            uxProgressValue.Visible = true;
            // While loading, the counts in the status bar are refreshed on each tick, every 100
            // ms.
            RefreshTimer.Start();

            // Runs synchronously on the UI thread, so workspace enumeration and GetIndex block the
            // form before the background load starts.
            LoadDataInfo();

            // Nothing to load: the library is emptied, the timer stopped and the areas re-enabled
            // here because no continuation will run.
            if (DataInfo.DictionaryFiles.Count() == 0)
            {
                RefreshTimer.Stop();
                DictionaryLibrary.ClearDocuments();
                uxProgressValue.Visible = false;
                uxProgressText.Text    = "No data to load";
                View.Display();
                UpdateDataInfo();
                uxDisplayArea.Enabled   = true;
                uxActionsArea.Enabled  = true;
                return;
            }

            // The token is None, so the task either runs to completion or faults. Exactly one of
            // the two continuations below therefore runs and re-enables the disabled areas.
            var loadDictionariesTask = LoadDictionariesAsync(DataInfo.DictionaryFiles);

            loadDictionariesTask.ContinueWith(t =>
                {
                    // Old documents are cleared only once the new set has loaded, so the views
                    // keep showing the previous data during loading.
                    DictionaryLibrary.ClearDocuments();

                    // Reading Result is safe because this continuation runs only on completion.
                    // Documents are added in the order the parallel load finished them, keyed by
                    // file path.
                    foreach (var entry in t.Result)
                    {
                        DictionaryLibrary.AddDocument(entry.Item1, entry.Item2);
                    }

                    RefreshTimer.Stop();
                    uxProgressValue.Visible = false;
                    uxProgressText.Text     = "Ready";

                    View.Display();
                    UpdateDataInfo();
                    uxDisplayArea.Enabled  = true;
                    uxActionsArea.Enabled  = true;

                    // An external workspace with no usable index prompts for one. Choosing a valid
                    // file there calls Reload again.
                    if (!WorkspaceService.CurrentWorkspace.IsInternal
                     && DataInfo.IndexFile == null)
                    {
                        ShowConfig();
                    }
                },
                System.Threading.CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                context);

            // Runs only if the load task faults. Individual bad files do not fault it, because
            // they are skipped inside the task.
            loadDictionariesTask.ContinueWith(t =>
                {
                    // ClearDocuments is not called on this path, so the library and views keep the
                    // documents from the previous successful load.
                    RefreshTimer.Stop();
                    uxProgressValue.Visible = false;
                    uxProgressText.Text     = "Error";

                    View.Display();
                    UpdateDataInfo();
                    uxDisplayArea.Enabled   = true;
                    uxActionsArea.Enabled  = true;
                },
                System.Threading.CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted,
                context);
        }

        /// <summary>
        /// The dialog is pre-filled with the current index path, or left empty when there is none,
        /// and shown modally over this form. Any result other than OK leaves the index and the
        /// loaded data unchanged.
        /// </summary>
        public void ShowConfig()
        {
            ConfigDialog.IndexFileName = (DataInfo.IndexFile != null ? DataInfo.IndexFile.FullName : null);

            var dialogResult = ConfigDialog.ShowDialog(this);

            if (dialogResult == DialogResult.OK)
            {
                // A blank name or a file that does not exist keeps the previous index and skips
                // the reload.
                var indexFileName = ConfigDialog.IndexFileName;

                if (string.IsNullOrWhiteSpace(indexFileName))
                {
                    return;
                }

                var indexFile = new FileInfo(indexFileName);

                if (!indexFile.Exists)
                {
                    return;
                }

                // From here the chosen file stays in use across reloads; LoadDataInfo replaces it
                // only if the file disappears.
                DataInfo.IndexFile = indexFile;
                
                // Re-load data
                Reload();
            }
        }

        /// <summary>
        /// Does nothing when the grid is already active. The radio button is checked in code
        /// because this method is also called from OnShown, not only from the button's Click.
        /// </summary>
        public void SwitchToGridView()
        {
            if (View == GridView)
                return;

            View = GridView;
            uxSwitchToDataGridView.Checked = true;

            // The newly shown view may hold an older filter, so the current search is applied
            // again.
            View.Search(CurrentSearch);
        }

        /// <summary>
        /// The tree view counterpart of SwitchToGridView: it does nothing when the tree is already
        /// active and otherwise re-applies the current search to it.
        /// </summary>
        public void SwitchToTreeView()
        {
            if (View == TreeView)
                return;

            View = TreeView;
            uxSwitchToTreeViewView.Checked = true;

            View.Search(CurrentSearch);
        }

        /// <summary>
        /// Example: an external workspace with file A, which IsExternal accepts, file B, which
        /// IsInternal accepts, and an index naming only "X". A is kept whole, B keeps only entries
        /// whose FeatureName is "X", and the result is A followed by B. With no index the result is
        /// just A. In an internal workspace every loaded file is returned unchanged.
        /// </summary>
        private Task<IEnumerable<Tuple<string, DictionaryDocument>>> LoadDictionariesAsync(IEnumerable<FileInfo> dictionaryFiles)
        {
            if (dictionaryFiles == null) throw new ArgumentNullException("dictionaryFiles");

            // Runs on the thread pool (TaskScheduler.Default), not the UI thread. Results come
            // back in completion order, not file order, because loading is parallel.
            return Task.Factory.StartNew(() =>
                {
                    var pathDictionaryPairList = new List<Tuple<string, DictionaryDocument>>();

                    // ForEach blocks this pool thread until every file has been tried, so the
                    // filtering below sees the complete list.
                    Parallel.ForEach(dictionaryFiles, fileInfo =>
                    {
                        var filePath = fileInfo.FullName;

                        DictionaryDocument dictionaryDocument = null;

                        try
                        {
                            // Any exception from Load drops that one file without a trace, so a
                            // folder of unreadable files ends in a successful load with no
                            // documents.
                            dictionaryDocument = DictionaryDocument.Load(filePath);
                        }
                        catch (Exception)
                        {
                            // Skip invalid dictionaries.
                            return;
                        }
                        var pathDictionaryPair = new Tuple<string, DictionaryDocument>(filePath, dictionaryDocument);

                        // List<T> is not thread-safe and Parallel.ForEach adds from several
                        // threads at once.
                        lock (pathDictionaryPairList)
                        {
                            pathDictionaryPairList.Add(pathDictionaryPair);
                        }
                    });

                    // All external dictionaries, and in an internal workspace all dictionaries, are
                    // kept as is.
                    var resultDictionaries = pathDictionaryPairList.Where(x => WorkspaceService.CurrentWorkspace.IsInternal || DictionaryLibrary.IsExternal(x.Item1)).ToList();

                    // In an external workspace without an index, internal dictionaries are left
                    // out entirely rather than shown unfiltered.
                    if (WorkspaceService.CurrentWorkspace.IsInternal || DataInfo.IndexFile == null)
                    {
                        return resultDictionaries.AsEnumerable();
                    }

                    // The index is read at this point from a pool thread, after LoadDataInfo has
                    // already fixed it on the UI thread.
                    var indexFilePath = DataInfo.IndexFile.FullName;

                    IndexDocument indexDocument = null;

                    try
                    {
                        indexDocument = IndexDocument.Load(indexFilePath);
                    }
                    catch (Exception)
                    {
                        // Clearing the index here makes the success continuation in Reload open
                        // the config dialog for an external workspace, so the user can pick a
                        // valid index.
                        DataInfo.IndexFile = null;
                        return resultDictionaries.AsEnumerable();
                    }
                    var pathIndexPair = new Tuple<string, IndexDocument>(indexFilePath, indexDocument);

                    if (pathIndexPair == null)
                    {
                        return resultDictionaries.AsEnumerable();
                    }

                    // Only entries whose FeatureName appears by name in the index survive. An
                    // index with no entries empties every internal dictionary, but each is still
                    // added.
                    var publicFeatureNames = new HashSet<string>(pathIndexPair.Item2.Entries.Select(x => x.Name));

                    // A path accepted by neither IsExternal nor IsInternal is dropped from the
                    // result in an external workspace that has an index.
                    foreach (var dictionaryPair in pathDictionaryPairList.Where(x => DictionaryLibrary.IsInternal(x.Item1)))
                    {
                        var entries = dictionaryPair.Item2.Entries;

                        // Collected into a list first, because removing from Entries while
                        // enumerating it would invalidate the enumeration.
                        var entriesToRemove =
                            entries
                                .Where(x => !publicFeatureNames.Contains(x.FeatureName))
                                .ToList();

                        foreach (var entryToRemove in entriesToRemove)
                        {
                            // Entries are removed from the loaded document itself, so the library
                            // only ever holds the filtered set.
                            dictionaryPair.Item2.Entries.Remove(entryToRemove);
                        }

                        // Internal dictionaries are appended after all the external ones, so the
                        // result lists external documents first.
                        resultDictionaries.Add(dictionaryPair);
                    }

                    return resultDictionaries.AsEnumerable();
                },
                System.Threading.CancellationToken.None,
                TaskCreationOptions.None,
                TaskScheduler.Default);
        }

        /// <summary>
        /// Internal workspaces leave IndexFile untouched. In external workspaces a chosen index
        /// persists across reloads until it no longer exists on disk, and only then does GetIndex
        /// replace it.
        /// </summary>
        private void LoadDataInfo()
        {
            DataInfo.DictionaryFiles =
                WorkspaceService.EnumerateDictionaries();

            if (!WorkspaceService.CurrentWorkspace.IsInternal)
            {
                if (DataInfo.IndexFile == null)
                {
                    DataInfo.IndexFile = WorkspaceService.GetIndex();
                }
                else
                {
                    // FileInfo caches Exists, so Refresh is needed to see whether the file was
                    // deleted since it was chosen.
                    DataInfo.IndexFile.Refresh();

                    if (!DataInfo.IndexFile.Exists)
                    {
                        // Falls back to the workspace index when the chosen file is gone.
                        DataInfo.IndexFile = WorkspaceService.GetIndex();
                    }
                }                
            }
        }

        #endregion

        #region UI

        /// <summary>
        /// Only the Return key acts; other keys pass through to normal typing. The wait cursor
        /// covers the time the view spends searching.
        /// </summary>
        private void uxSearchText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.Cursor = Cursors.WaitCursor;

                // Whitespace-only text counts as no search, which matches the reset state.
                if (string.IsNullOrWhiteSpace(uxSearchText.Text))
                {
                    Search(SearchInfo.Empty);
                }
                else
                {
                    // Unboxing SelectedValue works because the combo's DataSource holds SearchMode
                    // values.
                    Search(new SearchInfo(uxSearchText.Text, (SearchMode)uxSearchMode.SelectedValue));
                }

                this.Cursor = Cursors.Default;
            }
        }

        private void uxSearch_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            if (string.IsNullOrWhiteSpace(uxSearchText.Text))
            {
                Search(SearchInfo.Empty);
            }
            else
            {
                Search(new SearchInfo(uxSearchText.Text, (SearchMode)uxSearchMode.SelectedValue));
            }

            this.Cursor = Cursors.Default;
        }

        private void uxResetSearch_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            ResetSearch();

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// A search started inside a view comes back here; only the field and the text box are
        /// updated, and View.Search is not called again, so the view does not search twice.
        /// </summary>
        private void uxView_Searched(object sender, SearchEventArgs e)
        {
            CurrentSearch = e.SearchInfo;
        }

        private void uxReload_Click(object sender, EventArgs e)
        {
            Reload();
        }

        private void uxShowConfig_Click(object sender, EventArgs e)
        {
            ShowConfig();
        }

        private void uxSwitchToGridView_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            SwitchToGridView();

            this.Cursor = Cursors.Default;
        }

        private void uxSwitchToTreeView_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            SwitchToTreeView();

            this.Cursor = Cursors.Default;
        }

        #endregion

        /// <summary>
        /// Keeps the status bar counts current while a Reload is in progress.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            UpdateDataInfo();
        }

        /// <summary>
        /// Shown is raised only the first time the form is displayed, so this startup sequence and
        /// the first load run once.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Order matters: the search must be non-null before SwitchToGridView applies it, and a
            // view must be set before Reload calls View.Display.
            CurrentSearch = SearchInfo.Empty;
            
            SwitchToGridView();

            Reload();

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds the ImageList created with it, which Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.StatusStrip uxStatusBar;
        private System.Windows.Forms.ToolStripStatusLabel uxEntryCountLabel;
        private System.Windows.Forms.ToolStripStatusLabel uxProgressText;
        private System.Windows.Forms.ToolStripProgressBar uxProgressValue;
        private System.Windows.Forms.TableLayoutPanel uxLayoutRoot;
        private System.Windows.Forms.ToolStripStatusLabel fillerLabel;
        private System.Windows.Forms.ToolStripStatusLabel uxCountLabelImage;
        /// <summary>
        /// Keyed "invalid", "valid" and "warning" in InitializeComponent; UpdateStatus looks images
        /// up by these keys.
        /// </summary>
        private System.Windows.Forms.ImageList ImageList;
        private System.Windows.Forms.ToolStripStatusLabel uxDictionaryCountLabel;
        private System.Windows.Forms.TableLayoutPanel uxActionsArea;
        private System.Windows.Forms.TableLayoutPanel uxLoadActionsArea;
        private System.Windows.Forms.Button uxReload;
        private System.Windows.Forms.Button uxShowConfig;
        private System.Windows.Forms.TableLayoutPanel uxSearchActionsArea;
        private System.Windows.Forms.TextBox uxSearchText;
        private System.Windows.Forms.ComboBox uxSearchMode;
        private System.Windows.Forms.Panel uxDisplayArea;
        private System.Windows.Forms.TableLayoutPanel uxViewActionsArea;
        private System.Windows.Forms.RadioButton uxSwitchToTreeViewView;
        private System.Windows.Forms.RadioButton uxSwitchToDataGridView;
        private System.Windows.Forms.Button uxResetSearch;
        private System.Windows.Forms.Button uxSearch;

        /// <summary>
        /// Releases the components container; the base call then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the action bar on top, the display area filling the rest and the
        /// status bar below. The grid radio button starts checked, which matches the view selected
        /// in OnShown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectBrowser));
            this.uxStatusBar = new System.Windows.Forms.StatusStrip();
            this.uxCountLabelImage = new System.Windows.Forms.ToolStripStatusLabel();
            this.uxDictionaryCountLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.uxEntryCountLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.fillerLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.uxProgressValue = new System.Windows.Forms.ToolStripProgressBar();
            this.uxProgressText = new System.Windows.Forms.ToolStripStatusLabel();
            this.uxLayoutRoot = new System.Windows.Forms.TableLayoutPanel();
            this.uxActionsArea = new System.Windows.Forms.TableLayoutPanel();
            this.uxViewActionsArea = new System.Windows.Forms.TableLayoutPanel();
            this.uxSwitchToTreeViewView = new System.Windows.Forms.RadioButton();
            this.uxSwitchToDataGridView = new System.Windows.Forms.RadioButton();
            this.uxLoadActionsArea = new System.Windows.Forms.TableLayoutPanel();
            this.uxReload = new System.Windows.Forms.Button();
            this.uxShowConfig = new System.Windows.Forms.Button();
            this.uxSearchActionsArea = new System.Windows.Forms.TableLayoutPanel();
            this.uxSearchText = new System.Windows.Forms.TextBox();
            this.uxSearchMode = new System.Windows.Forms.ComboBox();
            this.uxSearch = new System.Windows.Forms.Button();
            this.uxResetSearch = new System.Windows.Forms.Button();
            this.uxDisplayArea = new System.Windows.Forms.Panel();
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxStatusBar.SuspendLayout();
            this.uxLayoutRoot.SuspendLayout();
            this.uxActionsArea.SuspendLayout();
            this.uxViewActionsArea.SuspendLayout();
            this.uxLoadActionsArea.SuspendLayout();
            this.uxSearchActionsArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxStatusBar
            // 
            this.uxStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxCountLabelImage,
            this.uxDictionaryCountLabel,
            this.uxEntryCountLabel,
            this.fillerLabel,
            this.uxProgressValue,
            this.uxProgressText});
            this.uxStatusBar.Location = new System.Drawing.Point(0, 540);
            this.uxStatusBar.Name = "uxStatusBar";
            this.uxStatusBar.Size = new System.Drawing.Size(784, 22);
            this.uxStatusBar.TabIndex = 12;
            // 
            // uxCountLabelImage
            // 
            this.uxCountLabelImage.AutoSize = false;
            this.uxCountLabelImage.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.uxCountLabelImage.Name = "uxCountLabelImage";
            this.uxCountLabelImage.Size = new System.Drawing.Size(16, 16);
            // 
            // uxDictionaryCountLabel
            // 
            this.uxDictionaryCountLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this.uxDictionaryCountLabel.Name = "uxDictionaryCountLabel";
            this.uxDictionaryCountLabel.Size = new System.Drawing.Size(61, 17);
            this.uxDictionaryCountLabel.Text = "                  ";
            // 
            // uxEntryCountLabel
            // 
            this.uxEntryCountLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this.uxEntryCountLabel.Name = "uxEntryCountLabel";
            this.uxEntryCountLabel.Size = new System.Drawing.Size(61, 17);
            this.uxEntryCountLabel.Text = "                  ";
            // 
            // fillerLabel
            // 
            this.fillerLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this.fillerLabel.Name = "fillerLabel";
            this.fillerLabel.Size = new System.Drawing.Size(397, 17);
            this.fillerLabel.Spring = true;
            // 
            // uxProgressValue
            // 
            this.uxProgressValue.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.uxProgressValue.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.uxProgressValue.Name = "uxProgressValue";
            this.uxProgressValue.Size = new System.Drawing.Size(100, 16);
            this.uxProgressValue.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.uxProgressValue.Visible = false;
            // 
            // uxProgressText
            // 
            this.uxProgressText.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this.uxProgressText.Name = "uxProgressText";
            this.uxProgressText.Size = new System.Drawing.Size(61, 17);
            this.uxProgressText.Text = "                  ";
            // 
            // uxLayoutRoot
            // 
            this.uxLayoutRoot.ColumnCount = 1;
            this.uxLayoutRoot.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.uxLayoutRoot.Controls.Add(this.uxActionsArea, 0, 0);
            this.uxLayoutRoot.Controls.Add(this.uxDisplayArea, 0, 1);
            this.uxLayoutRoot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxLayoutRoot.Location = new System.Drawing.Point(0, 0);
            this.uxLayoutRoot.Name = "uxLayoutRoot";
            this.uxLayoutRoot.RowCount = 2;
            this.uxLayoutRoot.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.uxLayoutRoot.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.uxLayoutRoot.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.uxLayoutRoot.Size = new System.Drawing.Size(784, 540);
            this.uxLayoutRoot.TabIndex = 13;
            // 
            // uxActionsArea
            // 
            this.uxActionsArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxActionsArea.ColumnCount = 5;
            this.uxActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.uxActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.uxActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.uxActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.uxActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.uxActionsArea.Controls.Add(this.uxViewActionsArea, 4, 0);
            this.uxActionsArea.Controls.Add(this.uxLoadActionsArea, 2, 0);
            this.uxActionsArea.Controls.Add(this.uxSearchActionsArea, 0, 0);
            this.uxActionsArea.Location = new System.Drawing.Point(0, 0);
            this.uxActionsArea.Margin = new System.Windows.Forms.Padding(0);
            this.uxActionsArea.Name = "uxActionsArea";
            this.uxActionsArea.RowCount = 1;
            this.uxActionsArea.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.uxActionsArea.Size = new System.Drawing.Size(784, 50);
            this.uxActionsArea.TabIndex = 32;
            // 
            // uxViewActionsArea
            // 
            this.uxViewActionsArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxViewActionsArea.ColumnCount = 2;
            this.uxViewActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.uxViewActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.uxViewActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.uxViewActionsArea.Controls.Add(this.uxSwitchToTreeViewView, 1, 0);
            this.uxViewActionsArea.Controls.Add(this.uxSwitchToDataGridView, 0, 0);
            this.uxViewActionsArea.Location = new System.Drawing.Point(664, 0);
            this.uxViewActionsArea.Margin = new System.Windows.Forms.Padding(0);
            this.uxViewActionsArea.Name = "uxViewActionsArea";
            this.uxViewActionsArea.RowCount = 1;
            this.uxViewActionsArea.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.uxViewActionsArea.Size = new System.Drawing.Size(120, 50);
            this.uxViewActionsArea.TabIndex = 36;
            // 
            // uxSwitchToTreeViewView
            // 
            this.uxSwitchToTreeViewView.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.uxSwitchToTreeViewView.Appearance = System.Windows.Forms.Appearance.Button;
            this.uxSwitchToTreeViewView.Image = ((System.Drawing.Image)(resources.GetObject("uxSwitchToTreeViewView.Image")));
            this.uxSwitchToTreeViewView.Location = new System.Drawing.Point(66, 10);
            this.uxSwitchToTreeViewView.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.uxSwitchToTreeViewView.Name = "uxSwitchToTreeViewView";
            this.uxSwitchToTreeViewView.Size = new System.Drawing.Size(48, 30);
            this.uxSwitchToTreeViewView.TabIndex = 26;
            this.uxSwitchToTreeViewView.UseVisualStyleBackColor = true;
            this.uxSwitchToTreeViewView.Click += new System.EventHandler(this.uxSwitchToTreeView_Click);
            // 
            // uxSwitchToDataGridView
            // 
            this.uxSwitchToDataGridView.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.uxSwitchToDataGridView.Appearance = System.Windows.Forms.Appearance.Button;
            this.uxSwitchToDataGridView.Checked = true;
            this.uxSwitchToDataGridView.Image = ((System.Drawing.Image)(resources.GetObject("uxSwitchToDataGridView.Image")));
            this.uxSwitchToDataGridView.Location = new System.Drawing.Point(6, 10);
            this.uxSwitchToDataGridView.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.uxSwitchToDataGridView.Name = "uxSwitchToDataGridView";
            this.uxSwitchToDataGridView.Size = new System.Drawing.Size(48, 30);
            this.uxSwitchToDataGridView.TabIndex = 28;
            this.uxSwitchToDataGridView.TabStop = true;
            this.uxSwitchToDataGridView.UseVisualStyleBackColor = true;
            this.uxSwitchToDataGridView.Click += new System.EventHandler(this.uxSwitchToGridView_Click);
            // 
            // uxLoadActionsArea
            // 
            this.uxLoadActionsArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxLoadActionsArea.ColumnCount = 4;
            this.uxLoadActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.uxLoadActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.uxLoadActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.uxLoadActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.uxLoadActionsArea.Controls.Add(this.uxReload, 1, 0);
            this.uxLoadActionsArea.Controls.Add(this.uxShowConfig, 2, 0);
            this.uxLoadActionsArea.Location = new System.Drawing.Point(524, 3);
            this.uxLoadActionsArea.Margin = new System.Windows.Forms.Padding(0);
            this.uxLoadActionsArea.Name = "uxLoadActionsArea";
            this.uxLoadActionsArea.RowCount = 1;
            this.uxLoadActionsArea.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.uxLoadActionsArea.Size = new System.Drawing.Size(120, 44);
            this.uxLoadActionsArea.TabIndex = 31;
            // 
            // uxReload
            // 
            this.uxReload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxReload.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.uxReload.Image = ((System.Drawing.Image)(resources.GetObject("uxReload.Image")));
            this.uxReload.Location = new System.Drawing.Point(6, 7);
            this.uxReload.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.uxReload.Name = "uxReload";
            this.uxReload.Size = new System.Drawing.Size(48, 30);
            this.uxReload.TabIndex = 25;
            this.uxReload.UseVisualStyleBackColor = true;
            this.uxReload.Click += new System.EventHandler(this.uxReload_Click);
            // 
            // uxShowConfig
            // 
            this.uxShowConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxShowConfig.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.uxShowConfig.Image = ((System.Drawing.Image)(resources.GetObject("uxShowConfig.Image")));
            this.uxShowConfig.Location = new System.Drawing.Point(66, 7);
            this.uxShowConfig.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.uxShowConfig.Name = "uxShowConfig";
            this.uxShowConfig.Size = new System.Drawing.Size(48, 30);
            this.uxShowConfig.TabIndex = 26;
            this.uxShowConfig.UseVisualStyleBackColor = true;
            this.uxShowConfig.Click += new System.EventHandler(this.uxShowConfig_Click);
            // 
            // uxSearchActionsArea
            // 
            this.uxSearchActionsArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxSearchActionsArea.ColumnCount = 4;
            this.uxSearchActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.uxSearchActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.uxSearchActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.uxSearchActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.uxSearchActionsArea.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.uxSearchActionsArea.Controls.Add(this.uxSearchText, 0, 0);
            this.uxSearchActionsArea.Controls.Add(this.uxSearchMode, 1, 0);
            this.uxSearchActionsArea.Controls.Add(this.uxSearch, 3, 0);
            this.uxSearchActionsArea.Controls.Add(this.uxResetSearch, 2, 0);
            this.uxSearchActionsArea.Location = new System.Drawing.Point(0, 0);
            this.uxSearchActionsArea.Margin = new System.Windows.Forms.Padding(0);
            this.uxSearchActionsArea.Name = "uxSearchActionsArea";
            this.uxSearchActionsArea.RowCount = 2;
            this.uxSearchActionsArea.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.uxSearchActionsArea.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.uxSearchActionsArea.Size = new System.Drawing.Size(504, 50);
            this.uxSearchActionsArea.TabIndex = 30;
            // 
            // uxSearchText
            // 
            this.uxSearchText.AcceptsReturn = true;
            this.uxSearchText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxSearchText.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.uxSearchText.Location = new System.Drawing.Point(6, 15);
            this.uxSearchText.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.uxSearchText.MinimumSize = new System.Drawing.Size(200, 4);
            this.uxSearchText.Name = "uxSearchText";
            this.uxSearchText.Size = new System.Drawing.Size(252, 20);
            this.uxSearchText.TabIndex = 13;
            this.uxSearchText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.uxSearchText_KeyDown);
            // 
            // uxSearchMode
            // 
            this.uxSearchMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxSearchMode.FormattingEnabled = true;
            this.uxSearchMode.Location = new System.Drawing.Point(270, 14);
            this.uxSearchMode.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.uxSearchMode.Name = "uxSearchMode";
            this.uxSearchMode.Size = new System.Drawing.Size(108, 21);
            this.uxSearchMode.TabIndex = 24;
            // 
            // uxSearch
            // 
            this.uxSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.uxSearch.Image = ((System.Drawing.Image)(resources.GetObject("uxSearch.Image")));
            this.uxSearch.Location = new System.Drawing.Point(450, 10);
            this.uxSearch.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.uxSearch.Name = "uxSearch";
            this.uxSearch.Size = new System.Drawing.Size(48, 30);
            this.uxSearch.TabIndex = 23;
            this.uxSearch.UseVisualStyleBackColor = true;
            this.uxSearch.Click += new System.EventHandler(this.uxSearch_Click);
            // 
            // uxResetSearch
            // 
            this.uxResetSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.uxResetSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.uxResetSearch.Image = ((System.Drawing.Image)(resources.GetObject("uxResetSearch.Image")));
            this.uxResetSearch.Location = new System.Drawing.Point(390, 10);
            this.uxResetSearch.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.uxResetSearch.Name = "uxResetSearch";
            this.uxResetSearch.Size = new System.Drawing.Size(48, 30);
            this.uxResetSearch.TabIndex = 25;
            this.uxResetSearch.UseVisualStyleBackColor = true;
            this.uxResetSearch.Click += new System.EventHandler(this.uxResetSearch_Click);
            // 
            // uxDisplayArea
            // 
            this.uxDisplayArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxDisplayArea.Location = new System.Drawing.Point(0, 50);
            this.uxDisplayArea.Margin = new System.Windows.Forms.Padding(0);
            this.uxDisplayArea.Name = "uxDisplayArea";
            this.uxDisplayArea.Size = new System.Drawing.Size(784, 490);
            this.uxDisplayArea.TabIndex = 32;
            // 
            // ImageList
            // 
            this.ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList.ImageStream")));
            this.ImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList.Images.SetKeyName(0, "invalid");
            this.ImageList.Images.SetKeyName(1, "valid");
            this.ImageList.Images.SetKeyName(2, "warning");
            // 
            // ObjectBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.uxLayoutRoot);
            this.Controls.Add(this.uxStatusBar);
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "ObjectBrowser";
            this.Text = "FENDELOR Object Browser";
            this.uxStatusBar.ResumeLayout(false);
            this.uxStatusBar.PerformLayout();
            this.uxLayoutRoot.ResumeLayout(false);
            this.uxActionsArea.ResumeLayout(false);
            this.uxViewActionsArea.ResumeLayout(false);
            this.uxLoadActionsArea.ResumeLayout(false);
            this.uxSearchActionsArea.ResumeLayout(false);
            this.uxSearchActionsArea.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
