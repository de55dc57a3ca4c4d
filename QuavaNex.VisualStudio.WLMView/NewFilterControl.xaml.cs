/*
 * Builds the left panel of NewFilterForm as three expanders, Dates, Numeric and Others, each
 * listing attribute names as checkboxes. A box starts checked when its attribute's internal name
 * matches a filter already in use. CheckedItems walks back through the expanders and collects the
 * WlmFilterName stored in each checked box's Tag, and NewFilterForm reads it when OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using QuavaNex.VisualStudio.WLMModel;
namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// The left panel in the NewFilterForm displaying all current WLMVIew attributes in wlm database and user defined filters.
    /// Userdefined filters can be unselected directly from this panel.
    /// </summary>
    public partial class NewFilterControl
    {
        private readonly StackPanel _stackPanel;

        public NewFilterControl(List<WlmFilterName> dateFilters, List<WlmFilterName> stringFilters, List<WlmFilterName> numFilters, System.Collections.Hashtable usedFilters)
        {
            InitializeComponent();
            _stackPanel = new StackPanel();
            _scrollViewer.ClipToBounds = true;
            _scrollViewer.Content = _stackPanel;

            var separator = new Separator
            {
                Height = 15,
                Width = 1000,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            };
            _stackPanel.Children.Add(separator);
            _stackPanel.Children.Add(getExpander("Dates", dateFilters, usedFilters));
            _stackPanel.Children.Add(getExpander("Numeric", numFilters, usedFilters));
            _stackPanel.Children.Add(getExpander("Others", stringFilters, usedFilters));
        }

        /// <summary>
        /// Sorts the caller's list in place, so the passed list is reordered as a side effect.
        /// </summary>
        Expander getExpander(string name, List<WlmFilterName> attrs, System.Collections.IDictionary usedFilters)
        {
            var allExpander = new Expander { Header = name };
            var sp = new StackPanel { Orientation = System.Windows.Controls.Orientation.Vertical };
            allExpander.Content = sp;
            attrs.Sort();
            var isChecked = new System.Collections.Hashtable();
            // Matching is by InternalName, so an in-use filter shows as checked even when it is a
            // different WlmFilterName instance; every key is cast to WlmFilterName.
            foreach (WlmFilterName filter in usedFilters.Keys) isChecked[filter.InternalName] = 1;
            foreach (WlmFilterName filter in attrs)
            {
                var cb = new CheckBox { Margin = new Thickness(15, 0, 0, 0), Content = filter.DisplayName, Tag = filter, IsChecked = isChecked.ContainsKey(filter.InternalName) };
                // A name with an empty display name is shown by its internal name.
                if (string.IsNullOrEmpty(filter.DisplayName)) cb.Content = filter.InternalName;
                sp.Children.Add(cb);
            }
            return allExpander;
        }

        /// <summary>
        /// Items come in expander order and then in sorted order; children other than expanders,
        /// such as the separator, are skipped, and a null IsChecked counts as unchecked.
        /// </summary>
        public System.Collections.Generic.IEnumerable<WlmFilterName> CheckedItems
        {
            get
            {
                var checkedItems = new List<WlmFilterName>();
                foreach (UIElement child in _stackPanel.Children)
                {
                    var exp = child as Expander;
                    if (null == exp) continue;
                    var sp = exp.Content as StackPanel;
                    if (null == sp) continue;
                    foreach (UIElement panelChild in sp.Children)
                    {
                        var cb = panelChild as CheckBox;
                        if (null == cb) continue;
                        if (cb.IsChecked.HasValue && cb.IsChecked.Value) checkedItems.Add(cb.Tag as WlmFilterName);
                    }
                }
                return checkedItems;
            }
        }
    }
}
