/*
 * Shows dictionary entries from a DictionaryLibrary in a read-only, four-column grid that fills
 * its parent, and runs new searches from it. Search records the query, takes either the full list
 * or a filtered set from the library, and binds the results through a BindingSource. It then
 * raises Searched. Display starts things off with an All-mode search. A cell double-click builds
 * the next search from the cell's text and its column's Tag, so the constructor must tag every
 * column before any double-click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuavaNex.VisualStudio.Common.Business.Model;
using QuavaNex.VisualStudio.IDE.Business.Shell.Documents;
using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;
using QuavaNex.VisualStudio.IDE.Package.Shell.Resources.Dictionaries;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser.DisplayViews
{
    /// <summary>
    /// Event payload holding one entry reference, fixed at construction; a null entry is stored as
    /// given.
    /// </summary>
    public class EntryClickEventArgs : EventArgs
    {
        public DictionaryDocumentEntry Entry
        {
            get { return _entry; }
        }

        public EntryClickEventArgs(DictionaryDocumentEntry entry)
        {
            _entry = entry;
        }

        readonly DictionaryDocumentEntry _entry;
    }

    /// <summary>
    /// Windows Forms grid of dictionary entries; double-clicking a cell searches the library by
    /// that cell's value in the mode stored on its column.
    /// </summary>
    public sealed class ObjectBrowserDataGrid : UserControl, IObjectBrowserDisplayView
    {
        public event EventHandler<SearchEventArgs> Searched;

        /// <summary>
        /// Set once in the constructor and never null afterwards, since a null library throws
        /// there.
        /// </summary>
        readonly DictionaryLibrary _library;

        SearchInfo _currentSearch;

        Panel uxDataPanel;
        DataGridView uxDataGrid;
        BindingSource uxBindingSource;
        DataGridViewTextBoxColumn uxFeatureColumn;
        DataGridViewTextBoxColumn uxInterfaceColumn;
        DataGridViewTextBoxColumn uxLibraryColumn;
        DataGridViewTextBoxColumn uxFrameworkColumn;

        IContainer components = null;

        DictionaryLibrary Library
        {
            get { return _library; }
        }

        SearchInfo CurrentSearch
        {
            get { return _currentSearch; }
            set { _currentSearch = value; }
        }

        public ObjectBrowserDataGrid(DictionaryLibrary library)
        {
            // Runs before the library check so the column fields exist when their Tags are
            // assigned below.
            InitializeComponent();

            if (library == null)
                throw new ArgumentNullException("library");

            _library = library;

            // The Tag carries the search mode that a double-click on a cell in this column uses; a
            // column added without a SearchMode tag would fail the cast on double-click.
            uxFeatureColumn.Tag = SearchMode.Feature;
            uxInterfaceColumn.Tag = SearchMode.Interface;
            uxLibraryColumn.Tag = SearchMode.Library;
            uxFrameworkColumn.Tag = SearchMode.Framework;

            Dock = DockStyle.Fill;
        }

        void PopulateDataGrid(IEnumerable<EntryViewModel> entries)
        {
            if (entries == null)
                throw new ArgumentNullException("entries");

            // ToList enumerates the sequence once, so any deferred filtering from the library runs
            // here, and each call replaces the previous data source with a fresh list.
            this.uxBindingSource.DataSource = new BindingListView<EntryViewModel>(entries.ToList());
        }

        void OnSearched(SearchInfo searchInfo)
        {
            // Copying the delegate to a local means a listener unsubscribing between the null
            // check and the call cannot cause a null invocation.
            EventHandler<SearchEventArgs> handler = Searched;
            if (handler != null)
                handler(this, new SearchEventArgs(searchInfo));
        }

        void uxDataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The selected cell, not the clicked row and column in the event args, decides what is
            // searched.
            if (uxDataGrid.SelectedCells == null || uxDataGrid.SelectedCells.Count == 0)
                return;

            this.Cursor = Cursors.WaitCursor;

            // The wait cursor is reset even when the search throws.
            try
            {
                // Only the first selected cell counts; e.g. an Interface-column cell showing IFoo
                // becomes SearchInfo("IFoo", SearchMode.Interface), which restarts the grid with
                // that query.
                DataGridViewCell cell = uxDataGrid.SelectedCells[0];
                SearchInfo searchInfo = new SearchInfo(cell.Value.ToString(), (SearchMode)cell.OwningColumn.Tag);
                this.Search(searchInfo);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        #region IObjectBrowserDisplayView Members

        public void Search(SearchInfo searchInfo)
        {
            if (searchInfo == null)
                throw new ArgumentNullException("searchInfo");

            // Stored before the search runs, so it holds the new search even if filtering throws.
            CurrentSearch = searchInfo;

            IEnumerable<EntryViewModel> entries = null;

            // Matching SearchInfo.Empty lists every entry instead of filtering.
            if (searchInfo.Equals(SearchInfo.Empty))
            {
                entries = Library.ListEntries();
            }
            else
            {
                entries = Library.FilterEntries(searchInfo);
            }

            PopulateDataGrid(entries);
            // Listeners are told only after the grid shows the new results.
            OnSearched(searchInfo);
        }

        public void Display()
        {
            // Opens with a null search text in All mode, which takes the full-list branch only if
            // SearchInfo treats it as equal to Empty.
            this.Search(new SearchInfo(null, SearchMode.All));
        }

        #endregion

        /// <summary>
        /// components owns the BindingSource, which was created with it; the base call disposes the
        /// child panel and grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new Container();
            this.uxDataPanel = new Panel();
            this.uxDataGrid = new DataGridView();
            this.uxFeatureColumn = new DataGridViewTextBoxColumn();
            this.uxInterfaceColumn = new DataGridViewTextBoxColumn();
            this.uxLibraryColumn = new DataGridViewTextBoxColumn();
            this.uxFrameworkColumn = new DataGridViewTextBoxColumn();
            this.uxBindingSource = new BindingSource(this.components);
            this.uxDataPanel.SuspendLayout();
            ((ISupportInitialize)(this.uxDataGrid)).BeginInit();
            ((ISupportInitialize)(this.uxBindingSource)).BeginInit();
            this.SuspendLayout();
            //
            // uxDataPanel
            //
            this.uxDataPanel.Controls.Add(this.uxDataGrid);
            this.uxDataPanel.Dock = DockStyle.Fill;
            this.uxDataPanel.Location = new Point(0, 0);
            this.uxDataPanel.Margin = new Padding(0);
            this.uxDataPanel.Name = "uxDataPanel";
            this.uxDataPanel.Size = new Size(400, 490);
            this.uxDataPanel.TabIndex = 6;
            //
            // uxDataGrid
            //
            this.uxDataGrid.AllowUserToAddRows = false;
            this.uxDataGrid.AllowUserToDeleteRows = false;
            this.uxDataGrid.AllowUserToOrderColumns = true;
            this.uxDataGrid.AutoGenerateColumns = false;
            this.uxDataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader;
            this.uxDataGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            this.uxDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxDataGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.uxFeatureColumn,
                this.uxInterfaceColumn,
                this.uxLibraryColumn,
                this.uxFrameworkColumn});
            this.uxDataGrid.DataSource = this.uxBindingSource;
            this.uxDataGrid.Dock = DockStyle.Fill;
            this.uxDataGrid.GridColor = SystemColors.ActiveCaption;
            this.uxDataGrid.Location = new Point(0, 0);
            this.uxDataGrid.Name = "uxDataGrid";
            this.uxDataGrid.ReadOnly = true;
            this.uxDataGrid.RowHeadersVisible = false;
            this.uxDataGrid.Size = new Size(400, 490);
            this.uxDataGrid.TabIndex = 6;
            this.uxDataGrid.CellDoubleClick += new DataGridViewCellEventHandler(this.uxDataGrid_CellDoubleClick);
            //
            // uxFeatureColumn
            //
            this.uxFeatureColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.uxFeatureColumn.DataPropertyName = "FeatureName";
            this.uxFeatureColumn.HeaderText = PresentationResources.DataGrid_Feature;
            this.uxFeatureColumn.Name = "uxFeatureColumn";
            this.uxFeatureColumn.ReadOnly = true;
            //
            // uxInterfaceColumn
            //
            this.uxInterfaceColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.uxInterfaceColumn.DataPropertyName = "InterfaceName";
            this.uxInterfaceColumn.HeaderText = PresentationResources.DataGrid_Interface;
            this.uxInterfaceColumn.Name = "uxInterfaceColumn";
            this.uxInterfaceColumn.ReadOnly = true;
            //
            // uxLibraryColumn
            //
            this.uxLibraryColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.uxLibraryColumn.DataPropertyName = "LibraryName";
            this.uxLibraryColumn.HeaderText = PresentationResources.DataGrid_Library;
            this.uxLibraryColumn.Name = "uxLibraryColumn";
            this.uxLibraryColumn.ReadOnly = true;
            //
            // uxFrameworkColumn
            //
            this.uxFrameworkColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.uxFrameworkColumn.DataPropertyName = "FrameworkName";
            this.uxFrameworkColumn.HeaderText = PresentationResources.DataGrid_Framework;
            this.uxFrameworkColumn.Name = "uxFrameworkColumn";
            this.uxFrameworkColumn.ReadOnly = true;
            //
            // ObjectBrowserDataGrid
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxDataPanel);
            this.Name = "ObjectBrowserDataGrid";
            this.Size = new Size(400, 490);
            this.uxDataPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.uxDataGrid)).EndInit();
            ((ISupportInitialize)(this.uxBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
