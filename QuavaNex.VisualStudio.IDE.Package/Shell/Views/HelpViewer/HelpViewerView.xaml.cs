/*
 * Lets the user sort the help list by clicking column headers and open an entry by double-clicking
 * the list. A header click picks a direction, sorts the list's default collection view by the
 * header's text, and swaps header templates to show the arrow. Two fields remember the last sorted
 * header and direction between clicks. A double-click hands off to the view model from
 * DataContext.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;
using QuavaNex.VisualStudio.IDE.Package.Shell.CustomControls;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell.Events;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.HelpViewer
{
    /// <summary>
    /// Interaction logic for HelpViewerView.xaml
    /// </summary>
    public partial class HelpViewerView : UserControl
    {
        /// <summary>
        /// These remember the most recent sort, so the next click knows whether to reverse the
        /// order and which header's arrow to reset.
        /// </summary>
        GridViewColumnHeader _lastHeaderClicked = null;
        ListSortDirection _lastDirection = ListSortDirection.Ascending;

        public HelpViewerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sorting goes through the default collection view, so the items are reordered only in the
        /// view. Clearing first keeps a single sort key.
        /// </summary>
        void Sort(string propertyName, ListSortDirection direction)
        {
            System.ComponentModel.ICollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(ListView.ItemsSource);
            System.ComponentModel.SortDescription sort = new System.ComponentModel.SortDescription(propertyName, direction);

            dataView.SortDescriptions.Clear();
            dataView.SortDescriptions.Add(sort);
            dataView.Refresh();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null)
            {
                // The padding header fills the space right of the last column and has no Column,
                // so clicks there are ignored.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;

                    // Example: the first click on a header sorts ascending, the second descending,
                    // the third ascending again. Clicking a different header restarts at
                    // ascending.
                    if (headerClicked != _lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        direction = (_lastDirection == ListSortDirection.Ascending)
                          ? ListSortDirection.Descending
                          : ListSortDirection.Ascending;
                    }

                    // The header text is used as the sort property name, so each header must match
                    // a property name of the items.
                    String header = headerClicked.Column.Header as string;
                    Sort(header, direction);

                    if (direction == ListSortDirection.Ascending)
                    {
                        headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                    }

                    // Remove arrow from previously sorted header
                    if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                    {
                        _lastHeaderClicked.Column.HeaderTemplate = Resources["HeaderTemplateNeutral"] as DataTemplate;
                    }

                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        private void ListView_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // The cast requires DataContext to be a HelpViewerViewModel when the list is
            // double-clicked.
            HelpViewerViewModel helpViewerViewModel = (HelpViewerViewModel)this.DataContext;
            helpViewerViewModel.DisplayInBrowser();
        }
    }
}
