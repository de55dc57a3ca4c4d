/*
 * Signs a user in through the authoring service, loads that user's work items on a background
 * worker and shows them in one shared tree view, either as a structured layout or as a flat,
 * filterable one. Login, logout and connect events all go through Reload, which sets toolbar
 * visibility and, when connected, calls LoadModel. LoadModel disables the inputs and starts the
 * worker. The worker fills the shared WlmObjectManager in stages and reports progress, and its
 * completion handler re-enables the inputs, rebuilds the filters and redraws. Global login and
 * logoff commands reach the panel through CatEventManager subscriptions, which Dispose removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.Common.Application.Services;
using QuavaNex.VisualStudio.Rfl.Business.Shell.Services;
using QuavaNex.VisualStudio.WLMModel;
using ElveLia;
using GarmeNo;
using Microsoft.VisualStudio.Shell;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Construction is chained: the private constructor builds the controls and the worker without
    /// services, and the public one adds the services, subscribes to executed commands and runs the
    /// first Reload.
    /// </summary>
    public class WlmExplorerContentControl : UserControl
    {
        #region DisplayMode enum

        /// <summary>
        /// Selects which of the two layouts DrawView builds in the shared tree view; the toolbar
        /// shows only the button that switches to the other layout.
        /// </summary>
        private enum DisplayMode
        {
            Flat = 0,
            Treeview = 1
        }

        #endregion

        #region Actions

        /// <summary>
        /// Raised with a null sender and null args by the worker's completion handler, and raised
        /// at once by GoToCurrentTaskView when no reload is needed.
        /// </summary>
        public event EventHandler ModelLoaded;

        #endregion
        
        #region Properties

        protected ICredentialService CredentialService => _credentialService;

        protected IAuthoringService AuthoringService => _authoringService;

        /// <summary>
        /// Holds the user and level that the worker passes to the task query. Login, connect events
        /// and LoadModel (when the user box is filled) set it, and logout clears it.
        /// </summary>
        public Pno CurrentPno { get; protected set; }
        public bool IsConnected { get; protected set; }
        /// <summary>
        /// Write-only from outside. When it is true, or when Log.Debug is positive, the worker
        /// swaps in a private queue tree and its history is copied back into the saved one.
        /// </summary>
        public static bool StandAlone { private get; set; }

        public IWlmView CurrentView => _currentView;

        /// <summary>
        /// Null until the first successful load runs LoadFilters.
        /// </summary>
        public IEnumerable<WlmFilter> FilterList => _filterList;

        /// <summary>
        /// Filled with a fixed set of type names in the constructor and returned as the live list,
        /// so callers can change it.
        /// </summary>
        public List<string> TypesToDisplay => _typesToDisplay;

        public FilterUserControl FilterUc => _filterUc;

        /// <summary>
        /// Built anew on every read from the filter control's full-text wildcard pattern, and
        /// matches case-insensitively.
        /// </summary>
        public Regex SearchRegex
        {
            get
            {
                var text = Utility.Wildcard2Regex(_filterUc.FullTextFilter);
                return new Regex(text, RegexOptions.IgnoreCase);
            }
        }
        
        private DisplayMode _displayMode = DisplayMode.Treeview;
        private readonly List<string> _typesToDisplay = new List<string>();
        /// <summary>
        /// Indexed by a running step counter in the worker. The worker reports steps 0, 10, 20, 30,
        /// 40 and 50, then a separate final 100.
        /// </summary>
        private readonly int[] _workProgress = new[] { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90 };
        /// <summary>
        /// Used only by LoginAsync to build CurrentPno, and changed by the level combo handler.
        /// </summary>
        private string _level = "eServiceSuiteDSXDEV.General.PnO.User";
        private IContainer components = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the designer layout, the fixed type list, the defaults taken from the Windows
        /// USERNAME variable, the hosted filter control, the tree view and the worker. It also
        /// stores this instance for the static Instance property, so the panel built most recently
        /// is the one returned.
        /// </summary>
        private WlmExplorerContentControl()
        {
            InitializeComponent();
            
            _wlmExplorerContentControl = this;
            
            _advancedToolStrip.Visible = false;

            //setup visible types by hand
            _typesToDisplay.Add("DSXWI_Bug");
            _typesToDisplay.Add("SOLVETORFun_Function");
            _typesToDisplay.Add("SOLVETORPrg_Project");
            _typesToDisplay.Add("SOLVETORPrg_Task");
            _typesToDisplay.Add("workspace");
            _typesToDisplay.Add("SOLVETORFun_SpecificationDocument");
            _typesToDisplay.Add("Document");
            _typesToDisplay.Add("SOLVETORFun_DesignDocument");
            _typesToDisplay.Add("SOLVETORRel_Regular");
            _typesToDisplay.Add("SOLVETORRel_Release");
            _typesToDisplay.Add("SOLVETORDel_AdeleInfo");
            _typesToDisplay.Add("System");
            _typesToDisplay.Add("Software object change");

            // Both the login box and the user box start as the lowercase Windows user name; if the
            // variable is unset, both stay empty.
            string winUsername = Environment.GetEnvironmentVariable("USERNAME"); // login windows connecté
            if (winUsername != null)
            {
                _loginTextBox.Text = winUsername.ToLower();
                _userTextBox.Text = winUsername.ToLower();
                /* A voir aussi :
                 *  http://stackoverflow.com/questions/1858645/how-can-i-get-the-windows-username-from-c-sharp-gui-application
                */
            }

            _filterUc = new FilterUserControl();
            _filterUc.InitializeComponent();
            // The filter control is WPF content placed in the element host, and DrawView shows
            // that host only in flat mode.
            _elementHost.Child = _filterUc;
            _filterUc.Changed += _filterUC_Changed;
            _filterUc.NewFilterCreationRequest += _filterUC_NewFilterCreationRequest;

            if (_pwdTextBox.TextBox != null) _pwdTextBox.TextBox.PasswordChar = '*';   // masque le mot de passe

            // Tree list
            _wlmTreeView = new WlmTreeView
            {
                Dock = DockStyle.Fill
            };

            // The tree view's ChangeView event switches back to the structured layout.
            _wlmTreeView.ChangeView += GoToStructuredView;
            splitContainer1.Panel2.Controls.Add(_wlmTreeView);
            
            _treeBtn.Visible = false;
            _flatViewBtn.Visible = false;

            // The index is set before the handler is attached, so the handler does not run during
            // construction; index 0 already matches the initial value of _level.
            _levelComboBox.SelectedIndex = 0;
            _levelComboBox.SelectedIndexChanged += _levelComboBox_SelectedIndexChanged;

            // LoadViewDefinitions selects index 0, which fires the view selector handler. That
            // handler returns early here because _bw is assigned only after this point, so
            // construction starts no load.
            ViewDefinitionManager.Instance.Current = ViewDefinitionManager.Default;
            LoadViewDefinitions();

            // background worker setup
            _bw = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            // DoWork runs on a pool thread, while ProgressChanged and RunWorkerCompleted are
            // raised on the UI thread that started the worker.
            _bw.DoWork += _bw_LoadModel;
            _bw.ProgressChanged += _bw_ProgressChanged;
            _bw.RunWorkerCompleted += _bw_LoadModelCompleted;
            // The panel subscribes to the global command events until it is disposed.
            CatEventManager.Instance().CmdRequested += CatRequestCmd;
        }



        /// <summary>
        /// A null authoring service throws, but a null credential service is accepted. If a user is
        /// already signed in, the panel starts connected at the User level before the first Reload.
        /// </summary>
        public WlmExplorerContentControl(ICredentialService credentialService, IAuthoringService authoringService)
            : this()
        {
            if (authoringService == null) throw new ArgumentNullException("authoringService");

            _credentialService = credentialService;
            _authoringService = authoringService;

            if (AuthoringService.CurrentUserName != null)
            {
                IsConnected = true;
                CurrentPno = new Pno(AuthoringService.CurrentUserName, "eServiceSuiteDSXDEV.General.PnO.User");
            }
            
            CatEventManager.Instance().CmdExecuted += OnConnectEvent;
            WlmViewManager.Instance.Activate();

            Reload();
        }

        #endregion


        /// <summary>
        /// Runs after a login or logoff command has executed elsewhere. On login with a current
        /// user, only CurrentPno is replaced and IsConnected keeps its value; without a user, the
        /// panel is marked disconnected. Reload then updates the toolbar and reloads only when the
        /// panel is connected. Other command ids are ignored.
        /// </summary>
        private void OnConnectEvent(object sender, CatAfterEventArgs args)
        {
            if (args == null) throw new ArgumentNullException("args", Properties.Resources.WLMExplorerContentControl_OnAlmConnectEvent_is_null);

            switch (args.CmdId)
            {
                case CATCommands.CATCmdLogin:
                    if (AuthoringService.CurrentUserName != null)
                    {
                        CurrentPno = new Pno(AuthoringService.CurrentUserName, "eServiceSuiteDSXDEV.General.PnO.User");
                    }
                    else
                        IsConnected = false;
                    Reload();
                    break;
                case CATCommands.CATCmdLogoff:
                    IsConnected = false;
                    Reload();
                    break;
            }
        }

        /// <summary>
        /// The index follows the order of the combo items "User", "Team of", "Service of",
        /// "Department of", "Direction of". Indexes 3 and 4 map to LevelB and LevelA, the department
        /// and direction levels of the PnO.
        /// Any other index leaves _level unchanged.
        /// </summary>
        private void _levelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_levelComboBox.SelectedIndex == 0)
                _level = "eServiceSuiteDSXDEV.General.PnO.User";
            else if (_levelComboBox.SelectedIndex == 1)
                _level = "eServiceSuiteDSXDEV.General.PnO.LevelD";
            else if (_levelComboBox.SelectedIndex == 2)
                _level = "eServiceSuiteDSXDEV.General.PnO.LevelC";
            else if (_levelComboBox.SelectedIndex == 3)
                _level = "eServiceSuiteDSXDEV.General.PnO.LevelB";
            else if (_levelComboBox.SelectedIndex == 4)
                _level = "eServiceSuiteDSXDEV.General.PnO.LevelA";
        }

        #region Event

        private void _viewSelectorCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Log.HistoryLog("command", "ViewSelector");
                ViewDefinitionManager.Instance.Current = ViewDefinitionManager.Instance.ViewDefinitionList[_viewSelectorCB.SelectedIndex];
                // _bw is null only during construction, when LoadViewDefinitions selects the first
                // entry before the worker exists.
                if (null == _bw) return;
                IsConnected = LoadModel();
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        /// <summary>
        /// The login runs without being awaited: the handler returns at the first await, and the
        /// rest of the login continues later on the UI thread.
        /// </summary>
        private void _connectButton_Click(object sender, EventArgs e)
        {
            LoginAsync();
        }

        private void _disconnectButton_Click(object sender, EventArgs e)
        {
            LogoutAsync();
        }

        /// <summary>
        /// The tree button is visible only in tree mode, so clicking it switches to the flat
        /// layout.
        /// </summary>
        private void _treeBtn_Click(object sender, EventArgs e)
        {
            try
            {
                Log.HistoryLog("command", "To Flat view");
                _displayMode = DisplayMode.Flat;
                RefreshDisplay(IsConnected);
                DrawView();
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }  // to flat

        /// <summary>
        /// The flat-view button is visible only in flat mode, so clicking it switches back to the
        /// structured layout.
        /// </summary>
        private void _flatViewBtn_Click(object sender, EventArgs e)
        {
            try
            {
                Log.HistoryLog("command", "To Hierarchical view");
                _displayMode = DisplayMode.Treeview;
                RefreshDisplay(IsConnected);
                DrawView();
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        } // to treeview

        /// <summary>
        /// Dragging is cancelled unless DrawView last drew the flat layout, since tree mode keeps
        /// the left panel collapsed.
        /// </summary>
        private void splitContainer1_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            try
            {
                if (!_bSplitterMovable) e.Cancel = true;
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        /// <summary>
        /// On Return, the login box is first checked against a few keywords that send a report or
        /// change logging settings. Each keyword resets the login box to the lowercase Windows user
        /// name and returns without reloading; if the variable is unset, the box is set to null.
        /// Any other text reloads the model for the user in the user box.
        /// </summary>
        private void _userTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            string winUsername;

            try
            {
                if (e.KeyCode.Equals(Keys.Return))
                {
                    winUsername = Environment.GetEnvironmentVariable("USERNAME"); // login windows connecté
                    if (null != winUsername) winUsername = winUsername.ToLower();

                    // Throwing and then catching gives Log.SilentReport a thrown exception with a
                    // stack trace. The report is also triggered when the full-text filter is
                    // exactly "*report*".
                    if ("report".Equals(_loginTextBox.Text) || "*report*".Equals(_filterUc.FullTextFilter))
                    {
                        try
                        {
                            throw new Exception("Report Requested");
                        }
                        catch (Exception ex)
                        {
                            Log.SilentReport(ex);

                        }
                        _loginTextBox.Text = winUsername;
                        return;
                    }
                    if ("setDebugMode".Equals(_loginTextBox.Text))
                    {
                        // A positive Log.Debug also shows the level combo at the next
                        // RefreshDisplay and makes later loads use the private queue tree.
                        Log.Debug = 1;
                        CatToolServices.DebugMode = 1;
                        _loginTextBox.Text = winUsername;
                        return;
                    }
                    if ("unsetDebugMode".Equals(_loginTextBox.Text))
                    {
                        Log.Debug = 0;
                        CatToolServices.DebugMode = 0;
                        _loginTextBox.Text = winUsername;
                        return;
                    }
                    if ("setMailMode".Equals(_loginTextBox.Text))
                    {
                        Log.FileMode = false;
                        _loginTextBox.Text = winUsername;
                        return;
                    }
                    if ("setFileMode".Equals(_loginTextBox.Text))
                    {
                        Log.FileMode = true;
                        _loginTextBox.Text = winUsername;
                        return;
                    }
                    // LoadModel turns the text in the user box into CurrentPno at the User level.
                    IsConnected = LoadModel();
                }
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        private void _pwdTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode.Equals(Keys.Return)) _connectButton_Click(sender, e);
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        } // saisie de mdp

        /// <summary>
        /// Opening the advanced strip hides the right arrow, and RefreshDisplay keeps that arrow
        /// hidden while the strip stays visible.
        /// </summary>
        private void _rightArrowBtn_Click(object sender, EventArgs e)
        {
            _advancedToolStrip.Visible = true;
            _rightArrowBtn.Visible = false;
        }
        
        private void _leftArrowBtn_Click(object sender, EventArgs e)
        {
            _rightArrowBtn.Visible = true;
            _advancedToolStrip.Visible = false;
        }

        /// <summary>
        /// Offers as filter candidates every non-hidden attribute found on any loaded bug or task.
        /// Each name is offered once, with the display name from the first object that had it. The
        /// dialog receives _filterList. Whatever the dialog result, the saved filter names are then
        /// rewritten from _filterList, written to file, and the view is redrawn.
        /// </summary>
        private void _filterUC_NewFilterCreationRequest(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                List<WlmFilterName> filterAvailableList = new List<WlmFilterName>();
                Hashtable htAttr = new Hashtable();
                Hashtable htAttrLocalized = new Hashtable();

                foreach (WlmObject wlm in WlmObjectManager.Instance.Objects.Values.Cast<WlmObject>().ToList())
                {
                    if (!(wlm is WlmBug || wlm is WlmTask)) continue;
                    foreach (string attrName in wlm.AttributeHt.Keys)
                    {
                        var attribute = wlm.GetAttribute(attrName);
                        if (attribute.Hidden) continue;
                        var attrNameLocalized = attribute.DisplayName;
                        if (htAttr.ContainsKey(attrName))
                            htAttr[attrName] = (int)htAttr[attrName] + 1;
                        else
                        {
                            htAttr[attrName] = 0;
                            htAttrLocalized[attrName] = attrNameLocalized;
                        }
                    }
                }
                foreach (string attrName in htAttr.Keys)
                    filterAvailableList.Add(new WlmFilterName(attrName, (string)htAttrLocalized[attrName]));

                var newFilterForm = new NewFilterForm(filterAvailableList, _filterList);
                newFilterForm.ShowDialog(this); // modal

                if (newFilterForm.DialogResult == DialogResult.OK)
                    _filterUc.Redraw(_filterList);

                // update settings
                WlmSettings.Instance.Filters = new List<WlmFilterName>();
                // Only the filter names are saved. LoadFilters rebuilds typed filters from these
                // names after the next successful load.
                foreach (WlmFilter filter in _filterList)
                    WlmSettings.Instance.Filters.Add(filter.Name);

                WlmSettings.Instance.WriteToFile();
                DrawView();
            }
            catch (Exception ex)
            {
                // Errors here go to a silent report instead of the message path the other handlers
                // use.
                Log.SilentReport(ex);
            }
        }

        /// <summary>
        /// The filter control is visible only in flat mode, so any change to it redraws the flat
        /// layout.
        /// </summary>
        private void _filterUC_Changed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                _wlmTreeView.DrawFlatView();
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        private void _refreshButton_Click(object sender, EventArgs e)
        {
            try
            {
                IsConnected = LoadModel();
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        } // refresh

        #endregion

        #region Functions

        /// <summary>
        /// Connects with the login box text, the password converted to a SecureString, and the
        /// configured server name. If the connect does not throw, the panel is marked connected
        /// with CurrentPno at the combo's level, the login is copied into the user box, the
        /// password is cleared and the panel reloads. If it throws, the password is cleared and the
        /// error is reported. A completed or failed analytics event is sent afterwards in either
        /// case.
        /// </summary>
        protected async Task LoginAsync()
        {
            Cursor.Current = Cursors.WaitCursor;
            var analyticsService = Package.GetGlobalService(typeof(IAnalyticsService)) as IAnalyticsService;
            bool success = true;
            try
            {
                var login = _loginTextBox.Text;
                var password = GetSecurePassword(_pwdTextBox.Text);
                var serverName = ApplicationSettings.ServerName;

                var task = AuthoringService.ConnectAsync(login, password, serverName);
                await task;

                if (task.IsCompleted)
                {
                    IsConnected = true;
                    CurrentPno = new Pno(login, _level);
                }

                // Reload reaches LoadModel, which replaces CurrentPno with the user box text at
                // the User level. The level chosen above therefore holds only while this box is
                // empty.
                _userTextBox.Text = login;
                _pwdTextBox.Text = "";
                Cursor.Current = Cursors.Default;
                Reload();
            }
            catch (Exception ex)
            {
                _pwdTextBox.Text = "";
                Log.MessageNReportLog(ex);
                success = false;
            }

            if (success)
                await
                    analyticsService.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.loginRflCompletedEvent");
            else
                await
                    analyticsService.SendEventAsync("usage.rdTools.ideExtension.VisualStudio.loginRflFailedEvent");
        }

        /// <summary>
        /// Acts only while no load is running; if the worker is busy, the call does nothing. The
        /// constructor sets WorkerSupportsCancellation to true, so the check depends on IsBusy
        /// alone. After disconnecting, Reload hides the connected controls without loading
        /// anything.
        /// </summary>
        protected async Task LogoutAsync()
        {
            try
            {
                if (!_bw.IsBusy && _bw.WorkerSupportsCancellation)
                {
                    var task =  AuthoringService.DisconnectAsync();
                    await task;
                    if (task.IsCompleted)
                    {
                        IsConnected = false;
                        CurrentPno = null;
                    }
                    Reload();
                }
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        /// <summary>
        /// Copies the text one character at a time into a SecureString and makes it read-only; "ab"
        /// gives a read-only string of length 2. A null password returns an empty SecureString that
        /// is still writable.
        /// </summary>
        private SecureString GetSecurePassword(string password)
        {
            SecureString securePwd = new SecureString();
            if (password == null) return new SecureString();
            foreach (char c in password.ToCharArray())
                securePwd.AppendChar(c);

            securePwd.MakeReadOnly();
            return securePwd;
        }

        /// <summary>
        /// Switches between two toolbar states: the login fields when disconnected, and the view
        /// selector, refresh and disconnect buttons when connected. The right arrow appears only
        /// when connected with the advanced strip closed, and the level combo depends on debug mode
        /// alone.
        /// </summary>
        private void RefreshDisplay(bool isConnected)
        {
            _viewSelectorCB.Visible = isConnected;

            _loginLabel.Visible = !isConnected;
            _loginTextBox.Visible = !isConnected;
            _pwdLabel.Visible = !isConnected;
            _pwdTextBox.Visible = !isConnected;
            _connectButton.Visible = !isConnected;

            _disconnectButton.Visible = isConnected;
            _refreshButton.Visible = isConnected;
            _rightArrowBtn.Visible = isConnected && !_advancedToolStrip.Visible;

            _levelComboBox.Visible = Log.Debug > 0;
        }

        /// <summary>
        /// When disconnected, only the toolbar changes; the tree is cleared only by LoadModel.
        /// </summary>
        private void Reload()
        {
            RefreshDisplay(IsConnected);
            if (IsConnected)
                LoadModel();
            
        }

        /// <summary>
        /// Copies the children of the second root of the current global queue tree into the second
        /// root of the saved tree _queueTreeView. The global reference is pointed at the saved tree
        /// while inserting. The loop goes from last to first and inserts at position 0, which keeps
        /// the order: children A, B, C are inserted as C, then B, then A, giving A, B, C ahead of
        /// the older entries. Originals are tagged "Copied" so later calls skip them.
        /// </summary>
        private void UpdateHistoryNode()
        {
            TreeView controlTV = CatToolServices.Instance.QueueTreeView;
            try
            {
                // Index 1 is the second root; in the tree the worker builds, that is the history
                // node.
                TreeNode doingFatherNode = controlTV.Nodes[1];

                CatToolServices.Instance.QueueTreeView = _queueTreeView;
                for (int j = doingFatherNode.Nodes.Count - 1; j >= 0; j--)
                {
                    if ("Copied".Equals(doingFatherNode.Nodes[j].Tag)) continue;

                    var copiedNode = new TreeNode
                    {
                        ImageIndex = doingFatherNode.Nodes[j].ImageIndex,
                        SelectedImageIndex = doingFatherNode.Nodes[j].SelectedImageIndex,
                        Tag = doingFatherNode.Nodes[j].Tag,
                        Text = doingFatherNode.Nodes[j].Text
                    };
                    CatToolServices.Instance.QueueTreeView.Nodes[1].Nodes.Insert(0, copiedNode);
                    doingFatherNode.Nodes[j].Tag = "Copied";
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The global reference is restored even when copying fails, and the failure itself
                // is swallowed.
                CatToolServices.Instance.QueueTreeView = controlTV;
            }
        }
        
        /// <summary>
        /// Rebuilds _filterList from the saved filter names: a name whose attribute type is Date
        /// gets a date filter, and any other type gets a string filter. It runs after each
        /// successful load, so the types are read from the manager as just reloaded.
        /// </summary>
        private void LoadFilters()
        {
            _filterList = new List<WlmFilter>();
            foreach (var filterName in WlmSettings.Instance.Filters)
            {
                var attributeType = WlmObjectManager.Instance.GetAttributeType(filterName.InternalName);
                if (AttributeType.Date == attributeType)
                    _filterList.Add(new WlmDateFilter(filterName));
                else
                    _filterList.Add(new WlmStringAttrFilter(filterName));
            }
        }

        private void LoadViewDefinitions()
        {
            _viewSelectorCB.Items.Clear();

            foreach (var viewDefinition in ViewDefinitionManager.Instance.ViewDefinitionList)
                _viewSelectorCB.Items.Add(viewDefinition.Name);

            _viewSelectorCB.SelectedIndex = 0;
        }

        private void GoToStructuredView(object sender, EventArgs e)
        {
            try
            {
                _displayMode = DisplayMode.Treeview;
                RefreshDisplay(IsConnected);
                DrawView();
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        /// <summary>
        /// Installed as the WsIdManager lookup by LoadModel. It compares the argument with each
        /// object's Name and builds WsInfo from the Id and projection directory of the first match.
        /// A null or empty argument, or no match, returns null.
        /// </summary>
        private static WsInfo GetWsInfo(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            foreach (WlmWorkspace wlmWorkspace in WlmObjectManager.Instance.WlmObjectList.Where(x => x.Name == id))
                return new WsInfo(wlmWorkspace.Id, wlmWorkspace.ProjectionDirectory, "");
            return null;
        }

        /// <summary>
        /// Saves the selected object, redraws the shared tree view in the current mode and restores
        /// the selection. Flat mode shows the filter host, allows the splitter to move, restores
        /// the saved splitter width and redraws the filters. Tree mode saves the width, collapses
        /// the left panel and clears the filter display.
        /// </summary>
        public void DrawView()
        {
            WlmObject wlmSelected = null;
            if (null != _currentView) // To save the current selection
                wlmSelected = _currentView.SelectedObject;

            _treeBtn.Visible = (IsConnected && _displayMode == DisplayMode.Treeview);
            _flatViewBtn.Visible = (IsConnected && _displayMode == DisplayMode.Flat);

            if (_displayMode == DisplayMode.Flat)
            {
                _elementHost.Visible = true;
                _bSplitterMovable = true;
                _wlmTreeView.Visible = true;

                // Zero means no width has been saved yet, so the current width stays.
                if (_splitterDistance > 0)
                    splitContainer1.SplitterDistance = _splitterDistance;

                _wlmTreeView.DrawFlatView();
                _filterUc.Redraw(_filterList);
                _currentView = _wlmTreeView;
            }
            else if (_displayMode == DisplayMode.Treeview)
            {
                _elementHost.Visible = false;
                _bSplitterMovable = false;
                _wlmTreeView.Visible = true;

                // A width is saved only when it is above the collapsed value recorded last time,
                // so drawing tree mode twice keeps a real width. Example: the width 398 is saved
                // and the splitter collapses. On the next call the distance is at that recorded
                // value, so 398 is kept.
                _splitterDistance = splitContainer1.SplitterDistance <= _splitterMinValue ? _splitterDistance : splitContainer1.SplitterDistance;
                splitContainer1.SplitterDistance = 0;
                _splitterMinValue = splitContainer1.SplitterDistance;

                _wlmTreeView.DrawStructuredView();
                _filterUc.Redraw(null);
                _currentView = _wlmTreeView;
            }

            if (null != _currentView)
                _currentView.SelectedObject = wlmSelected; // To restore the current selection
        }

        /// <summary>
        /// Callers can subscribe to ModelLoaded and expect it in both cases. Changing the index
        /// runs the selector handler, which starts a load that ends with ModelLoaded. If the first
        /// view is already selected, nothing reloads and the event is raised at once.
        /// </summary>
        public void GoToCurrentTaskView()
        {
            if (_viewSelectorCB.SelectedIndex != 0)
            {
                _viewSelectorCB.SelectedIndex = 0;
                LoadModel();
            }
            else ModelLoaded?.Invoke(null, null);
        }
        
        /// <summary>
        /// Make sure nothing is currently being loaded to call this funcion.
        /// To properly suscribe to ModelLoaded event, just after calling this function.
        /// </summary>
        public bool LoadModel()
        {
            // The tree is cleared even when a load is already running; in that case no new load
            // starts.
            _wlmTreeView.Clear();
            // The workspace lookup is reinstalled on every call.
            WsIdManager.Instance.GetWsInfo = GetWsInfo;
            if (!_bw.IsBusy)
            {
                _treeBtn.Visible = false;
                _flatViewBtn.Visible = false;

                _refreshButton.Enabled = false;
                _wlmTreeView.Enabled = false;
                _viewSelectorCB.Enabled = false;
                _levelComboBox.Enabled = false;
                _userTextBox.Enabled = false;
                _userLabel.Enabled = false;

                // The workspace name is copied, and the user box read, on the UI thread before the
                // worker starts. A non-empty user box overrides CurrentPno and always uses the
                // "User" level, whatever _level holds.
                WsManager.Instance.WorkspaceName = CatToolServices.Instance.WorkspaceName;
                if (!string.IsNullOrEmpty(_userTextBox.Text))
                    CurrentPno = new Pno(_userTextBox.Text, "eServiceSuiteDSXDEV.General.PnO.User");
                _bw.RunWorkerAsync();
            }
            // Returned as it stands at the call, before the worker has run. A connection failure
            // seen during the load changes IsConnected later, in the completion handler.
            return IsConnected;
        }

        /// <summary>
        /// Runs on the worker thread and fills WlmObjectManager in stages. It clears the manager,
        /// queries the tasks for CurrentPno, keeps the objects that pass the bug rule, and loads
        /// details for selected types in two passes. It then checks the model and merges incident
        /// and family properties into their bug. Each stage reports the next value from
        /// _workProgress.
        /// </summary>
        private void _bw_LoadModel(object sender, DoWorkEventArgs e)
        {
            // In standalone or debug mode, the global queue tree is kept in _queueTreeView and
            // replaced by a private tree with a to-do root and a history root. The completion
            // handler copies the history back and restores the global tree.
            if (StandAlone || Log.Debug > 0)
            {
                _queueTreeView = CatToolServices.Instance.QueueTreeView;
                var controlTV = new TreeView();
                var doingFatherNode = new TreeNode();
                var doneFatherNode = new TreeNode();

                doingFatherNode.Text = Properties.Resources.WLMExplorerContentControl__bw_LoadModel_To_do_tasks;
                doneFatherNode.Text = Properties.Resources.WLMExplorerContentControl__bw_LoadModel_History;
                controlTV.Nodes.AddRange(new[] { doingFatherNode, doneFatherNode });

                CatToolServices.Instance.QueueTreeView = controlTV;
            }
            var worker = sender as BackgroundWorker;
            if (null == worker) return;
            var tabTime = new double[10];
            var timeStart = DateTime.Now;
            var writeIndex = 0;
            tabTime[writeIndex] = (DateTime.Now - timeStart).TotalMilliseconds;
            worker.ReportProgress(_workProgress[writeIndex++], "Loading tasks...");

            WlmObjectManager.Instance.Clear();

            List<WlmObject> wlmObjects;
            WlmCommands.wlm_ls_task(CurrentPno, out wlmObjects);
            
            foreach (WlmObject wlm in wlmObjects)
            {
                // A bug is kept only when it has a RelatedIr and its State is not exactly "Done",
                // compared ordinally and case-sensitively. Objects of any other type are always
                // kept.
                var bug = wlm as WlmBug;
                if (null != bug)
                {
                    if (null == bug.RelatedIr)
                        continue;
                    if (bug.State == "Done") // The corresponding IR is Done
                        continue;
                }
                WlmObjectManager.Instance.AddOrUpdateObject(wlm);
            }
            
            tabTime[writeIndex] = (DateTime.Now - timeStart).TotalMilliseconds;
            worker.ReportProgress(_workProgress[writeIndex++], "Loading item detailed properties...");
            #region Make loading of attributes
            // The query is rerun in each of the two passes, so the second pass handles any
            // qualifying object that is still not marked AllPropertiesLoaded after the first.
            for (var i = 0; i < 2; ++i)
            {
                var updatedList = new List<WlmObject>();
                
                foreach (WlmObject wlm in WlmObjectManager.Instance.WlmObjectList.Where(x => !x.AllPropertiesLoaded))
                {
                    if (wlm is WlmIncident || wlm is WlmFunction || wlm is WlmGenericDocument || wlm is WlmFamily)
                    {
                        wlm.GetDetails(false);
                        updatedList.Add(wlm);
                    }
                }

                tabTime[writeIndex] = (DateTime.Now - timeStart).TotalMilliseconds;
                worker.ReportProgress(_workProgress[writeIndex++], "Loading item detailed properties...");
                // The manager is updated only after the enumeration over its list has finished.
                for (var j = 0; j < updatedList.Count; ++j)
                {
                    updatedList[j] = WlmObjectManager.Instance.AddOrUpdateObject(updatedList[j]);
                }
            }
            #endregion
            WlmObjectManager.Instance.CheckModel();

            worker.ReportProgress(_workProgress[writeIndex++], "Consolidating data...");

            // For each incident, the last bug child and the last family child found are used. An
            // incident with no bug child is skipped. Incident properties are merged into the bug
            // first, then family properties.
            var incidents = WlmObjectManager.Instance.GetObjects<WlmIncident>();
            foreach (var incident in incidents)
            {
                WlmBug bug = null;
                WlmFamily family = null;
                
                foreach (var wlm in incident.Children)
                {
                    if (wlm is WlmBug) bug = wlm as WlmBug;
                    if (wlm is WlmFamily) family = wlm as WlmFamily;
                }

                if (null == bug) continue;

                bug.MergePropertiesBetweenDifferentTypes(incident);
                if (null != family)
                    bug.MergePropertiesBetweenDifferentTypes(family);
            }
            tabTime[writeIndex] = (DateTime.Now - timeStart).TotalMilliseconds;
            worker.ReportProgress(_workProgress[writeIndex++], "");
            // The progress handler hides the action dialog when it receives 100.
            worker.ReportProgress(100, "");
        }

        /// <summary>
        /// Called on the UI thread when the worker ends, whether it succeeded or failed. A
        /// WebException with ConnectFailure marks the panel as disconnected; any other error is
        /// reported. Filters and the view are rebuilt only when the load succeeded, yet ModelLoaded
        /// and the refresh request are raised in every case, so a listener waiting for the end of
        /// the load is told.
        /// </summary>
        private void _bw_LoadModelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Sending 100 through the progress handler leaves the bar, the status and the
                // action dialog in their finished state, even when the worker failed before
                // reaching that report.
                _bw_ProgressChanged(sender, new ProgressChangedEventArgs(100, ""));
                CatwsViewTools.CurActionDlg.NoShow();

                // Copies the private tree's history into the saved global tree, then puts the
                // saved tree back in place.
                if (StandAlone || Log.Debug > 0)
                {
                    UpdateHistoryNode();
                    CatToolServices.Instance.QueueTreeView = _queueTreeView;
                }

                // Only the button that switches to the other layout is shown.
                _treeBtn.Visible = (IsConnected && _displayMode == DisplayMode.Treeview);
                _flatViewBtn.Visible = (IsConnected && _displayMode == DisplayMode.Flat);
                
                _wlmTreeView.Enabled = true;
                _refreshButton.Enabled = true;
                _disconnectButton.Enabled = true;
                _viewSelectorCB.Enabled = true;
                _levelComboBox.Enabled = true;
                _userTextBox.Enabled = true;
                _userLabel.Enabled = true;

                // In case of WebException
                var webException = e.Error as WebException;
                if (null != webException)
                {
                    // Only a ConnectFailure status changes the connection state; a WebException
                    // with any other status is not reported here.
                    if (WebExceptionStatus.ConnectFailure.Equals(webException.Status))
                    {
                        IsConnected = false;
                    }
                }
                else if (null != e.Error)
                    Log.MessageNReportLog(e.Error);
                else
                {
                    LoadFilters();
                    DrawView();
                }

                if (null != ModelLoaded)  // Warn that upload is completed
                    ModelLoaded(null, null);

                // Asks other listeners, through a TASKCmdRefreshView request, to refresh their
                // views.
                var eventArgs = new CatEventArgs("", "", TASKCommands.TASKCmdRefreshView, "");
                CatEventManager.Instance().SendRequestEvent(eventArgs);
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        /// <summary>
        /// Also called directly by the completion handler. Non-null state text becomes the action
        /// dialog's message and the status bar text, and a null state hides the dialog. At 100 the
        /// dialog is hidden after being shown, so the final reports leave it closed.
        /// </summary>
        private void _bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.UserState != null)
                {
                    CatwsViewTools.CurActionDlg.MacroAction = e.UserState.ToString();
                    CatwsViewTools.CurActionDlg.Show();
                }
                else
                    CatwsViewTools.CurActionDlg.NoShow();

                SolveTorProgressBar.Progress = e.ProgressPercentage;
                var statusText = (string)e.UserState;
                if (null != statusText) SolveTorInfo.StatusBar = statusText;

                // History is copied while the load runs, so the saved queue tree fills up as the
                // load goes.
                if (StandAlone || Log.Debug > 0) UpdateHistoryNode();

                if (e.ProgressPercentage == 100) CatwsViewTools.CurActionDlg.NoShow();

            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        private void CatRequestCmd(object sender, CatEventArgs e)
        {
            // Both commands start the asynchronous login or logout without waiting for it, as the
            // toolbar buttons do: their continuations run on this (UI) thread.
            switch (e.CmdId)
            {
                case CATCommands.CATCmdLogin:
                    LoginAsync();
                    break;
                case CATCommands.CATCmdLogoff:
                    LogoutAsync();
                    break;
            }
        }
        #endregion

        #region Field
        /// <summary>
        /// Set by the private constructor, so it returns the panel built most recently, or null
        /// before any panel exists.
        /// </summary>
        public static WlmExplorerContentControl Instance => _wlmExplorerContentControl;

        #region Designer Gen
        /// <summary>
        /// Removes both CatEventManager handlers that the constructors attached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                CatEventManager.Instance().CmdRequested -= CatRequestCmd;
                CatEventManager.Instance().CmdExecuted -= OnConnectEvent;
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Lays out a tool strip container whose top panel holds the main and advanced strips and
        /// whose content is a split container with the filter host on the left. The constructor
        /// adds the tree view to the right panel. The order of the level combo items fixes the
        /// indexes the level handler maps.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WlmExplorerContentControl));
            this._toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.label16 = new System.Windows.Forms.Label();
            this._advancedToolStrip = new System.Windows.Forms.ToolStrip();
            this._leftArrowBtn = new System.Windows.Forms.ToolStripButton();
            this._userLabel = new System.Windows.Forms.ToolStripLabel();
            this._levelComboBox = new System.Windows.Forms.ToolStripComboBox();
            this._userTextBox = new System.Windows.Forms.ToolStripTextBox();
            this._viewSelectorCB = new System.Windows.Forms.ToolStripComboBox();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._loginLabel = new System.Windows.Forms.ToolStripLabel();
            this._loginTextBox = new System.Windows.Forms.ToolStripTextBox();
            this._pwdLabel = new System.Windows.Forms.ToolStripLabel();
            this._pwdTextBox = new System.Windows.Forms.ToolStripTextBox();
            this._connectButton = new System.Windows.Forms.ToolStripButton();
            this._refreshButton = new System.Windows.Forms.ToolStripButton();
            this._treeBtn = new System.Windows.Forms.ToolStripButton();
            this._flatViewBtn = new System.Windows.Forms.ToolStripButton();
            this._disconnectButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._rightArrowBtn = new System.Windows.Forms.ToolStripButton();
            this._toolStripContainer.ContentPanel.SuspendLayout();
            this._toolStripContainer.TopToolStripPanel.SuspendLayout();
            this._toolStripContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._advancedToolStrip.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStripContainer
            // 
            // 
            // _toolStripContainer.ContentPanel
            // 
            this._toolStripContainer.ContentPanel.Controls.Add(this.splitContainer1);
            this._toolStripContainer.ContentPanel.Size = new System.Drawing.Size(1200, 394);
            this._toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this._toolStripContainer.Name = "_toolStripContainer";
            this._toolStripContainer.Size = new System.Drawing.Size(1200, 444);
            this._toolStripContainer.TabIndex = 0;
            this._toolStripContainer.Text = "toolStripContainer1";
            // 
            // _toolStripContainer.TopToolStripPanel
            // 
            this._toolStripContainer.TopToolStripPanel.Controls.Add(this._toolStrip);
            this._toolStripContainer.TopToolStripPanel.Controls.Add(this._advancedToolStrip);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._elementHost);
            this.splitContainer1.Panel1.Controls.Add(this.label16);
            this.splitContainer1.Size = new System.Drawing.Size(1200, 394);
            this.splitContainer1.SplitterDistance = 398;
            this.splitContainer1.TabIndex = 1;
            this.splitContainer1.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitContainer1_SplitterMoving);
            // 
            // _elementHost
            // 
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(0, 0);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(398, 394);
            this._elementHost.TabIndex = 27;
            this._elementHost.Text = "elementHost1";
            this._elementHost.Child = null;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(46, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(0, 13);
            this.label16.TabIndex = 18;
            // 
            // _advancedToolStrip
            // 
            this._advancedToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this._advancedToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._advancedToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._leftArrowBtn,
            this._userLabel,
            this._levelComboBox,
            this._userTextBox,
            this._viewSelectorCB});
            this._advancedToolStrip.Location = new System.Drawing.Point(3, 0);
            this._advancedToolStrip.Name = "_advancedToolStrip";
            this._advancedToolStrip.Size = new System.Drawing.Size(287, 25);
            this._advancedToolStrip.TabIndex = 1;
            // 
            // _leftArrowBtn
            // 
            this._leftArrowBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._leftArrowBtn.Image = ((System.Drawing.Image)(resources.GetObject("_leftArrowBtn.Image")));
            this._leftArrowBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._leftArrowBtn.Name = "_leftArrowBtn";
            this._leftArrowBtn.Size = new System.Drawing.Size(23, 22);
            this._leftArrowBtn.Text = "toolStripButton2";
            this._leftArrowBtn.ToolTipText = "Hide Avanced Toolbar";
            this._leftArrowBtn.Click += new System.EventHandler(this._leftArrowBtn_Click);
            // 
            // _userLabel
            // 
            this._userLabel.Name = "_userLabel";
            this._userLabel.Size = new System.Drawing.Size(30, 22);
            this._userLabel.Text = "User";
            // 
            // _levelComboBox
            // 
            this._levelComboBox.AutoCompleteCustomSource.AddRange(new string[] {
            "User"});
            this._levelComboBox.Items.AddRange(new object[] {
            "User",
            "Team of",
            "Service of",
            "Department of",
            "Direction of"});
            this._levelComboBox.Name = "_levelComboBox";
            this._levelComboBox.Size = new System.Drawing.Size(100, 25);
            // 
            // _userTextBox
            // 
            this._userTextBox.Name = "_userTextBox";
            this._userTextBox.Size = new System.Drawing.Size(50, 25);
            this._userTextBox.ToolTipText = "Search user";
            this._userTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this._userTextBox_KeyUp);
            // 
            // _viewSelectorCB
            // 
            this._viewSelectorCB.Name = "_viewSelectorCB";
            this._viewSelectorCB.Size = new System.Drawing.Size(75, 25);
            this._viewSelectorCB.SelectedIndexChanged += new System.EventHandler(this._viewSelectorCB_SelectedIndexChanged);
            // 
            // _toolStrip
            // 
            this._toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._loginLabel,
            this._loginTextBox,
            this._pwdLabel,
            this._pwdTextBox,
            this._connectButton,
            this._refreshButton,
            this._treeBtn,
            this._flatViewBtn,
            this._disconnectButton,
            this.toolStripSeparator1,
            this._rightArrowBtn});
            this._toolStrip.Location = new System.Drawing.Point(3, 25);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Size = new System.Drawing.Size(365, 25);
            this._toolStrip.TabIndex = 0;
            // 
            // _loginLabel
            // 
            this._loginLabel.Name = "_loginLabel";
            this._loginLabel.Size = new System.Drawing.Size(37, 22);
            this._loginLabel.Text = "Login";
            // 
            // _loginTextBox
            // 
            this._loginTextBox.Name = "_loginTextBox";
            this._loginTextBox.Size = new System.Drawing.Size(40, 25);
            this._loginTextBox.ToolTipText = "Login name";
            // 
            // _pwdLabel
            // 
            this._pwdLabel.Name = "_pwdLabel";
            this._pwdLabel.Size = new System.Drawing.Size(57, 22);
            this._pwdLabel.Text = "Password";
            // 
            // _pwdTextBox
            // 
            this._pwdTextBox.Name = "_pwdTextBox";
            this._pwdTextBox.Size = new System.Drawing.Size(80, 25);
            this._pwdTextBox.ToolTipText = "Password name";
            this._pwdTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this._pwdTextBox_KeyUp);
            // 
            // _connectButton
            // 
            this._connectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._connectButton.Image = ((System.Drawing.Image)(resources.GetObject("_connectButton.Image")));
            this._connectButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._connectButton.Name = "_connectButton";
            this._connectButton.Size = new System.Drawing.Size(23, 22);
            this._connectButton.Text = "Connect";
            this._connectButton.Click += new System.EventHandler(this._connectButton_Click);
            // 
            // _refreshButton
            // 
            this._refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("_refreshButton.Image")));
            this._refreshButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._refreshButton.Name = "_refreshButton";
            this._refreshButton.Size = new System.Drawing.Size(23, 22);
            this._refreshButton.Text = "Refresh";
            this._refreshButton.Click += new System.EventHandler(this._refreshButton_Click);
            // 
            // _treeBtn
            // 
            this._treeBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._treeBtn.Image = ((System.Drawing.Image)(resources.GetObject("_treeBtn.Image")));
            this._treeBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._treeBtn.Name = "_treeBtn";
            this._treeBtn.Size = new System.Drawing.Size(23, 22);
            this._treeBtn.ToolTipText = "Switch to todo list view";
            this._treeBtn.Click += new System.EventHandler(this._treeBtn_Click);
            // 
            // _flatViewBtn
            // 
            this._flatViewBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._flatViewBtn.Image = ((System.Drawing.Image)(resources.GetObject("_flatViewBtn.Image")));
            this._flatViewBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._flatViewBtn.Name = "_flatViewBtn";
            this._flatViewBtn.Size = new System.Drawing.Size(23, 22);
            this._flatViewBtn.ToolTipText = "Switch to tree view";
            this._flatViewBtn.Click += new System.EventHandler(this._flatViewBtn_Click);
            // 
            // _disconnectButton
            // 
            this._disconnectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._disconnectButton.Image = ((System.Drawing.Image)(resources.GetObject("_disconnectButton.Image")));
            this._disconnectButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._disconnectButton.Name = "_disconnectButton";
            this._disconnectButton.Size = new System.Drawing.Size(23, 22);
            this._disconnectButton.Click += new System.EventHandler(this._disconnectButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // _rightArrowBtn
            // 
            this._rightArrowBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._rightArrowBtn.Image = ((System.Drawing.Image)(resources.GetObject("_rightArrowBtn.Image")));
            this._rightArrowBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._rightArrowBtn.Name = "_rightArrowBtn";
            this._rightArrowBtn.Size = new System.Drawing.Size(23, 22);
            this._rightArrowBtn.Text = "_rightArrowButton";
            this._rightArrowBtn.ToolTipText = "Show Advanced Toolbar";
            this._rightArrowBtn.Click += new System.EventHandler(this._rightArrowBtn_Click);
            // 
            // WlmExplorerContentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._toolStripContainer);
            this.Name = "WlmExplorerContentControl";
            this.Size = new System.Drawing.Size(1200, 444);
            this._toolStripContainer.ContentPanel.ResumeLayout(false);
            this._toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this._toolStripContainer.TopToolStripPanel.PerformLayout();
            this._toolStripContainer.ResumeLayout(false);
            this._toolStripContainer.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._advancedToolStrip.ResumeLayout(false);
            this._advancedToolStrip.PerformLayout();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Written on every construction and read by Instance.
        /// </summary>
        private static WlmExplorerContentControl _wlmExplorerContentControl;
        private ToolStripContainer _toolStripContainer;
        private ToolStrip _toolStrip;
        private ToolStripLabel _pwdLabel;
        private ToolStripTextBox _userTextBox;
        private ToolStripTextBox _pwdTextBox;
        private ToolStripButton _refreshButton;
        private ToolStripButton _disconnectButton;
        private ToolStripButton _connectButton;
        private SplitContainer splitContainer1;
        private Label label16;
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        private ToolStripButton _treeBtn;
        private ToolStripButton _flatViewBtn;
        private ToolStripComboBox _levelComboBox;
        private ToolStripComboBox _viewSelectorCB;
        private ToolStrip _advancedToolStrip;
        private ToolStripButton _rightArrowBtn;
        private ToolStripButton _leftArrowBtn;
        private ToolStripLabel _loginLabel;
        private ToolStripTextBox _loginTextBox;
        private ToolStripLabel _userLabel;
        private ToolStripSeparator toolStripSeparator1;
        #endregion

        #region private var

        private readonly ICredentialService _credentialService;
        private readonly IAuthoringService _authoringService;

        private readonly FilterUserControl _filterUc;
        /// <summary>
        /// Replaced on each successful load by LoadFilters, and passed to the new-filter dialog and
        /// the filter control.
        /// </summary>
        private List<WlmFilter> _filterList;
        /// <summary>
        /// The last splitter width that was not collapsed. It is saved on entering tree mode and
        /// restored in flat mode; 0 means none has been saved.
        /// </summary>
        private int _splitterDistance;
        private readonly WlmTreeView _wlmTreeView; // custom
        private bool _bSplitterMovable;
        /// <summary>
        /// The splitter distance read right after collapsing in tree mode; widths at or below it
        /// are not saved.
        /// </summary>
        private int _splitterMinValue;

        /// <summary>
        /// Always the tree view once DrawView has run; while it is null, DrawView saves no
        /// selection.
        /// </summary>
        private IWlmView _currentView;

        /// <summary>
        /// Created once in the private constructor; its IsBusy flag decides whether LoadModel
        /// starts a load and whether LogoutAsync acts.
        /// </summary>
        private readonly BackgroundWorker _bw;

        /// <summary>
        /// Holds the global queue tree while the worker has swapped in its own, and is set only in
        /// standalone or debug mode.
        /// </summary>
        private TreeView _queueTreeView;
        /* accès CatToolServices.Instance.QueueTreeView uttilisé par 
         * - _bw_LoadModelCompleted(object sender, RunWorkerCompletedEventArgs e)
         * - _bw_ProgressChanged (object sender, ProgressChangedEventArgs e)
         */

        #endregion
    }
}
