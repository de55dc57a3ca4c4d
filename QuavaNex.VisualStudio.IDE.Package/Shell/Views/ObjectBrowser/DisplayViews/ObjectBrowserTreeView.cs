/*
 * Shows dictionary entries from a DictionaryLibrary as a WinForms tree and lets the user narrow
 * the view by double-clicking a node. Search takes either every entry or a filtered set from the
 * library, rebuilds the tree, then raises Searched. Every built node carries a SearchInfo in its
 * Tag, and double-clicking a node feeds that value back into Search. The tree therefore acts both
 * as the result view and as the way to start the next search. PopulateTreeView builds with the
 * framework template: framework, then library, then feature, then interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser.DisplayViews
{
    public sealed class ObjectBrowserTreeView : UserControl, IObjectBrowserDisplayView
    {
        /// <summary>
        /// These values are image indexes into uxImageList, so they must match the order of images
        /// in the resource stream loaded by InitializeComponent, whose key names are set by the
        /// same indexes.
        /// </summary>
        private static class UsedIcons
        {
            public const int InterfaceIcon = 0;
            public const int FrameworkIcon = 1;
            public const int FeatureIcon = 2;
            public const int LibraryIcon = 4;
        }

        /// <summary>
        /// Required source of entries, set once in the constructor, which rejects null.
        /// </summary>
        private readonly DictionaryLibrary _library;
        /// <summary>
        /// Holds the last SearchInfo passed to Search. It is assigned before the library is
        /// queried, so it changes even if ListEntries or FilterEntries throws.
        /// </summary>
        private SearchInfo _currentSearch;
        private TreeView uxTreeView;
        private ImageList uxImageList;
        private IContainer components = null;

        /// <summary>
        /// Raised at the end of Search, after the tree has been rebuilt, with the same SearchInfo
        /// that was searched.
        /// </summary>
        public event EventHandler<SearchEventArgs> Searched;
        private DictionaryLibrary Library
        {
            get { return _library; }
        }
        private SearchInfo CurrentSearch
        {
            get { return _currentSearch; }
            set { _currentSearch = value; }
        }
        /// <summary>
        /// InitializeComponent runs before the null check, so the child controls exist even when
        /// the constructor throws for a null library.
        /// </summary>
        public ObjectBrowserTreeView(DictionaryLibrary library)
            : base()
        {
            InitializeComponent();

            if (library == null)
                throw new ArgumentNullException("library");

            _library = library;
            this.Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Builds feature roots with interface children and "library [framework]" grandchildren.
        /// Anonymous-type keys compare by value, and LINQ grouping keeps groups in order of first
        /// appearance. Example: (F1,I1,L1,Fw1) and (F1,I1,L1,Fw2) give one F1 node, one I1 node
        /// under it and two leaves, "L1 [Fw1]" and "L1 [Fw2]".
        /// </summary>
        private IReadOnlyList<TreeNode> LoadNodesWithFeatureTemplate(IEnumerable<EntryViewModel> entries)
        {
            if (entries == null)
                throw new ArgumentNullException("entries");

            var nodes = new List<TreeNode>();

            var groupedByFeatures = from x in entries
                                    group x by new { x.FeatureName } into groupByFeature
                                    select groupByFeature;


            foreach (var groupByFeature in groupedByFeatures)
            {
                var featureName = groupByFeature.Key.FeatureName;
                var featureNode = new TreeNode(featureName, UsedIcons.FeatureIcon, UsedIcons.FeatureIcon);
                featureNode.Tag = new SearchInfo(groupByFeature.Key.FeatureName, SearchMode.Feature);

                var groupedByInterfaces = from x in groupByFeature
                                          group x by new { x.InterfaceName } into groupByInterface
                                          select groupByInterface;

                foreach (var groupByInterface in groupedByInterfaces)
                {
                    var interfaceName = groupByInterface.Key.InterfaceName;
                    var interfaceNode = featureNode.Nodes.Add(interfaceName, interfaceName, UsedIcons.InterfaceIcon, UsedIcons.InterfaceIcon);
                    interfaceNode.Tag = new SearchInfo(groupByInterface.Key.InterfaceName, SearchMode.Interface);

                    var groupedByLibraries = from x in groupByInterface
                                             group x by new { x.LibraryName, x.FrameworkName } into groupByLibrary
                                             select groupByLibrary;

                    foreach (var groupByLibrary in groupedByLibraries)
                    {
                        // The framework appears only in the label. The Tag holds only the library
                        // name, so the two leaves in the example above start the same Library
                        // search.
                        var nodeName = groupByLibrary.Key.LibraryName + " [" + groupByLibrary.Key.FrameworkName + "]";
                        var nodeLibrary = interfaceNode.Nodes.Add(nodeName, nodeName, UsedIcons.FrameworkIcon, UsedIcons.FrameworkIcon);
                        nodeLibrary.Tag = new SearchInfo(groupByLibrary.Key.LibraryName, SearchMode.Library);
                    }
                }

                nodes.Add(featureNode);
            }

            return nodes;
        }
        /// <summary>
        /// Same nesting idea with interfaces at the root, then features, then "library [framework]"
        /// leaves tagged with only the library name.
        /// </summary>
        private IReadOnlyList<TreeNode> LoadNodesWithInterfaceTemplate(IEnumerable<EntryViewModel> entries)
        {
            if (entries == null)
                throw new ArgumentNullException("entries");

            var nodes = new List<TreeNode>();

            var groupedByInterfaces = from x in entries
                                      group x by new { x.InterfaceName } into groupByInterface
                                      select groupByInterface;

            foreach (var groupByInterface in groupedByInterfaces)
            {
                var interfaceName = groupByInterface.Key.InterfaceName;
                var interfaceNode = new TreeNode(interfaceName, UsedIcons.InterfaceIcon, UsedIcons.InterfaceIcon);
                interfaceNode.Tag = new SearchInfo(groupByInterface.Key.InterfaceName, SearchMode.Interface);

                var groupedByFeatures = from x in groupByInterface
                                        group x by new { x.FeatureName } into groupByFeature
                                        select groupByFeature;

                foreach (var groupByFeature in groupedByFeatures)
                {
                    var featureName = groupByFeature.Key.FeatureName;
                    var featureNode = interfaceNode.Nodes.Add(featureName, featureName, UsedIcons.FeatureIcon, UsedIcons.FeatureIcon);
                    featureNode.Tag = new SearchInfo(groupByFeature.Key.FeatureName, SearchMode.Feature);

                    var groupedByLibraries = from x in groupByFeature
                                             group x by new { x.LibraryName, x.FrameworkName } into groupByLibrary
                                             select groupByLibrary;

                    foreach (var groupByLibrary in groupedByLibraries)
                    {
                        var libraryName = groupByLibrary.Key.LibraryName + " [" + groupByLibrary.Key.FrameworkName + "]";
                        var libraryNode = featureNode.Nodes.Add(libraryName, libraryName, UsedIcons.FrameworkIcon, UsedIcons.FrameworkIcon);
                        libraryNode.Tag = new SearchInfo(groupByLibrary.Key.LibraryName, SearchMode.Library);
                    }
                }

                nodes.Add(interfaceNode);
            }

            return nodes;
        }
        /// <summary>
        /// Roots are grouped by library and framework together, so one library under two frameworks
        /// gives two roots. Each root holds feature children with interface leaves.
        /// </summary>
        private IReadOnlyList<TreeNode> LoadNodesWithLibraryTemplate(IEnumerable<EntryViewModel> entries)
        {
            if (entries == null)
                throw new ArgumentNullException("entries");

            var nodes = new List<TreeNode>();

            var groupedByLibraries = from x in entries
                                     group x by new { x.LibraryName, x.FrameworkName } into groupByLibrary
                                     select groupByLibrary;

            foreach (var groupByLibrary in groupedByLibraries)
            {
                var libraryName = groupByLibrary.Key.LibraryName + " [" + groupByLibrary.Key.FrameworkName + "]";
                var libraryNode = new TreeNode(libraryName, UsedIcons.FrameworkIcon, UsedIcons.FrameworkIcon);
                libraryNode.Tag = new SearchInfo(groupByLibrary.Key.LibraryName, SearchMode.Library);

                var groupedByFeatures = from x in groupByLibrary
                                        group x by new { x.FeatureName } into groupByFeature
                                        select groupByFeature;

                foreach (var groupByFeature in groupedByFeatures)
                {
                    var featureName = groupByFeature.Key.FeatureName;
                    var featureNode = libraryNode.Nodes.Add(featureName, featureName, UsedIcons.FeatureIcon, UsedIcons.FeatureIcon);
                    featureNode.Tag = new SearchInfo(groupByFeature.Key.FeatureName, SearchMode.Feature);

                    var groupedByInterfaces = from x in groupByFeature
                                              group x by new { x.InterfaceName } into groupByInterface
                                              select groupByInterface;

                    foreach (var groupByInterface in groupedByInterfaces)
                    {
                        var interfaceName = groupByInterface.Key.InterfaceName;
                        var interfaceNode = featureNode.Nodes.Add(interfaceName, interfaceName, UsedIcons.InterfaceIcon, UsedIcons.InterfaceIcon);
                        interfaceNode.Tag = new SearchInfo(groupByInterface.Key.InterfaceName, SearchMode.Interface);
                    }
                }


                nodes.Add(libraryNode);
            }

            return nodes;
        }
        /// <summary>
        /// Four levels: framework, library, feature, interface. Libraries are grouped by name alone
        /// here because the framework is already their parent, so they use the plain name and
        /// LibraryIcon instead of the bracketed label.
        /// </summary>
        private IReadOnlyList<TreeNode> LoadNodesWithFrameworkTemplate(IEnumerable<EntryViewModel> entries)
        {
            if (entries == null)
                throw new ArgumentNullException("entries");

            var nodes = new List<TreeNode>();

            var groupedByFrameworks = from x in entries
                                      group x by new { x.FrameworkName } into groupByFramework
                                      select groupByFramework;

            foreach (var groupByFramework in groupedByFrameworks)
            {
                var frameworkName = groupByFramework.Key.FrameworkName;
                var frameworkNode = new TreeNode(frameworkName, UsedIcons.FrameworkIcon, UsedIcons.FrameworkIcon);
                frameworkNode.Tag = new SearchInfo(groupByFramework.Key.FrameworkName, SearchMode.Framework);

                var groupedByLibraries = from x in groupByFramework
                                         group x by new { x.LibraryName } into groupByLibrary
                                         select groupByLibrary;

                foreach (var groupByLibrary in groupedByLibraries)
                {
                    var libraryName = groupByLibrary.Key.LibraryName;
                    var nodeLibrary = frameworkNode.Nodes.Add(libraryName, libraryName, UsedIcons.LibraryIcon, UsedIcons.LibraryIcon);
                    nodeLibrary.Tag = new SearchInfo(groupByLibrary.Key.LibraryName, SearchMode.Library);

                    var groupedByFeatures = from x in groupByLibrary
                                            group x by new { x.FeatureName } into groupByFeature
                                            select groupByFeature;

                    foreach (var groupByFeature in groupedByFeatures)
                    {
                        var featureName = groupByFeature.Key.FeatureName;
                        var featureNode = nodeLibrary.Nodes.Add(featureName, featureName, UsedIcons.FeatureIcon, UsedIcons.FeatureIcon);
                        featureNode.Tag = new SearchInfo(groupByFeature.Key.FeatureName, SearchMode.Feature);

                        var groupedByInterfaces = from x in groupByFeature
                                                  group x by new { x.InterfaceName } into groupByInterface
                                                  select groupByInterface;

                        foreach (var groupByInterface in groupedByInterfaces)
                        {
                            var interfaceName = groupByInterface.Key.InterfaceName;
                            var interfaceNode = featureNode.Nodes.Add(interfaceName, interfaceName, UsedIcons.InterfaceIcon, UsedIcons.InterfaceIcon);
                            interfaceNode.Tag = new SearchInfo(groupByInterface.Key.InterfaceName, SearchMode.Interface);
                        }
                    }

                }

                nodes.Add(frameworkNode);
            }

            return nodes;
        }
        /// <summary>
        /// Replaces the whole tree with framework-template nodes built from the given entries.
        /// </summary>
        private void PopulateTreeView(IEnumerable<EntryViewModel> entries)
        {
            if (entries == null)
                throw new ArgumentNullException("entries");

            var nodes = LoadNodesWithFrameworkTemplate(entries);

            // BeginUpdate and EndUpdate hold back repainting while the old nodes are cleared and
            // the new ones are added in one batch.
            uxTreeView.BeginUpdate();
            uxTreeView.Nodes.Clear();
            uxTreeView.Nodes.AddRange(nodes.ToArray());
            uxTreeView.EndUpdate();

            // Only root nodes are counted, not their descendants. For example, 99 frameworks with
            // thousands of interfaces beneath them still expand fully, while 100 roots stay
            // collapsed.
            if (uxTreeView.Nodes.Count < 100)
            {
                uxTreeView.ExpandAll();
            }
        }
        private void OnSearched(SearchInfo searchInfo)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // instance even if a subscriber detaches in between.
            var handler = Searched;
            if (handler != null)
            {
                var args = new SearchEventArgs(searchInfo);
                handler(this, args);
            }
        }
        private void uxTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Nodes without a SearchInfo tag are ignored, such as the "No selection" placeholder
            // added by InitializeComponent.
            if (e.Node == null || e.Node.Tag == null)
                return;

            var searchInfo = e.Node.Tag as SearchInfo;
            if (searchInfo == null)
                return;

            Search(searchInfo);
        }
        /// <summary>
        /// Central entry point, used by Display, by node double-clicks and by outside callers. It
        /// records the search, fetches entries, rebuilds the tree and then notifies subscribers.
        /// </summary>
        public void Search(SearchInfo searchInfo)
        {
            if (searchInfo == null)
                throw new ArgumentNullException("searchInfo");

            CurrentSearch = searchInfo;

            IEnumerable<EntryViewModel> matchingEntries = null;

            // The choice depends on SearchInfo.Equals. A value equal to SearchInfo.Empty lists
            // every entry; any other value is passed to the library's filter.
            if (searchInfo.Equals(SearchInfo.Empty))
            {
                matchingEntries = Library.ListEntries();
            }
            else
            {
                matchingEntries = Library.FilterEntries(searchInfo);
            }

            PopulateTreeView(matchingEntries);

            OnSearched(searchInfo);
        }
        /// <summary>
        /// Starts with a SearchInfo that has null text and All mode. It goes through Search like
        /// any other query, so the tree is rebuilt and Searched is raised.
        /// </summary>
        public void Display()
        {
            Search(new SearchInfo(null, SearchMode.All));
        }
        /// <summary>
        /// The components container owns uxImageList, so disposing it releases the image list. The
        /// tree view is released through the base class's child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the tree view and image list. The tree shows a "No selection" placeholder until
        /// the first Search replaces it. Images come from the resource stream, and key names are
        /// assigned by position, which fixes the indexes UsedIcons relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            TreeNode noSelectionNode = new TreeNode("No selection");
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ObjectBrowserTreeView));
            this.uxTreeView = new TreeView();
            this.uxImageList = new ImageList(this.components);
            this.SuspendLayout();
            // 
            // uxTreeView
            // 
            this.uxTreeView.BackColor = SystemColors.Window;
            this.uxTreeView.Dock = DockStyle.Fill;
            this.uxTreeView.FullRowSelect = true;
            this.uxTreeView.ImageIndex = 0;
            this.uxTreeView.ImageList = this.uxImageList;
            this.uxTreeView.ItemHeight = 20;
            this.uxTreeView.Location = new Point(0, 0);
            this.uxTreeView.MinimumSize = new Size(50, 50);
            this.uxTreeView.Name = "uxTreeView";
            noSelectionNode.Name = "Node0";
            noSelectionNode.Text = "No selection";
            this.uxTreeView.Nodes.AddRange(new TreeNode[] { noSelectionNode });
            this.uxTreeView.SelectedImageIndex = 0;
            this.uxTreeView.Size = new Size(400, 490);
            this.uxTreeView.TabIndex = 18;
            this.uxTreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.uxTreeView_NodeMouseDoubleClick);
            // 
            // uxImageList
            // 
            this.uxImageList.ImageStream = (ImageListStreamer)resources.GetObject("uxImageList.ImageStream");
            this.uxImageList.TransparentColor = Color.Transparent;
            this.uxImageList.Images.SetKeyName(0, "CATInterface.png");
            this.uxImageList.Images.SetKeyName(1, "scm_framework.gif");
            this.uxImageList.Images.SetKeyName(2, "gear_1.png");
            this.uxImageList.Images.SetKeyName(3, "I_PLMEmpty.gif");
            this.uxImageList.Images.SetKeyName(4, "dll.png");
            // 
            // ObjectBrowserTreeView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxTreeView);
            this.Name = "ObjectBrowserTreeView";
            this.Size = new Size(400, 490);
            this.ResumeLayout(false);
        }
    }
}
