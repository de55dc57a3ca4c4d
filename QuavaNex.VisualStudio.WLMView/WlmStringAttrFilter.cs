/*
 * Builds a WPF expander holding one checkbox per value of the filter's attribute, and turns the
 * checked boxes into the selection list that Contains tests objects against. GetExpander has to
 * run first, because the select-all and select-none handlers and GetValues all work on the
 * _expander it stores. Each checkbox change rereads every box through GetValues, stores the result
 * in SelectedValues and raises Changed. Expanding marks this filter as active in
 * FilterUserControl. Collapsing rebuilds the italic header from the selection of the filter that
 * FilterUserControl.Filters holds under the expander's tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView.Properties;

using ElveLia;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Filters tasks and bugs by the values of one string attribute, chosen through checkboxes in
    /// an expander. A null selection means no filtering.
    /// </summary>
    public sealed class WlmStringAttrFilter : WlmFilter
    {
        /// <summary>
        /// Null until a box changes, and null again whenever every box is checked; otherwise it
        /// holds the checked values. An empty list makes Contains reject every task and bug, since
        /// the loop never sets contained.
        /// </summary>
        private List<string> _selectedValues;

        /// <summary>
        /// Backing delegate for the custom event accessors below; only cb_Mod raises it.
        /// </summary>
        private RoutedEventHandler _changed;

        public event RoutedEventHandler Changed
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }

        
        public WlmStringAttrFilter (WlmFilterName name) : base (name)
        {}

        private List<string> SelectedValues { get { return _selectedValues; } set { _selectedValues = value; } }

        public bool Contains(WlmObject obj)
        {
            // Objects other than tasks and bugs never pass this filter.
            if (!(obj is WlmTask || obj is WlmBug)) //only task are filtered in this way for the moment
                return false;

            if (_selectedValues == null)
                return true;

            string att = obj.GetAttributeValue (Name.InternalName);
            bool contained = false;
            // A value matches its own entry, a null attribute matches the "-" entry, and an empty
            // attribute matches the EmptyVal entry. For example, the selection ["-"] passes a bug
            // whose attribute value is null. The loop keeps going after a match, but the result
            // stays true.
            foreach (string s in _selectedValues)
                contained = contained || s.Equals(att) || (null == att && "-".Equals(s)) || ("".Equals(att) && WlmObjectManager.EmptyVal.Equals(s));

            return contained;
        }
        
        private Expander _expander;
       
        public Expander GetExpander ()
        {
            // The two out values are used only to build the checkbox labels and their order.
            Hashtable valueCounts;
            int globalCount;
            WlmObjectManager.Instance.GetAttributeValues(Name.InternalName, out valueCounts, out globalCount);
            // Each call replaces _expander, so later select-all, select-none and GetValues calls
            // act only on the newest expander, while older ones keep their handlers.
            _expander = new Expander ();
            var panel = new StackPanel();
            panel.Orientation = Orientation.Vertical;

            string header = "";
            if (SelectedValues != null)
            {

                // For example, the selection ["Open", "Closed"] gives the header "State : Open
                // Closed " with a trailing space, where State stands for the display name.
                foreach (string s in SelectedValues)
                    header = header + s + " ";

                _expander.Header = Name.DisplayName + " : " + header;
                _expander.FontStyle = FontStyles.Oblique;
            }
            else
            {
                _expander.FontStyle = FontStyles.Normal;
                _expander.Header = Name.DisplayName;
            }
                
            _expander.Tag = Name;
            _expander.Content = panel;
            _expander.Expanded += expander_Expanded;
            _expander.Collapsed += expander_Collapsed;
           
            // The keys are sorted with the default comparer, and the foreach cast requires every
            // key to be a string.
            var sortedValues = new ArrayList(valueCounts.Keys);
            sortedValues.Sort();
            foreach (string key in sortedValues)
            {
                var cb = new CheckBox();
                cb.Margin = new Thickness (15, 0, 0, 0);
                // The checkbox label embeds the value and its counts, for example "Open (3/12)".
                // GetValues recovers the value by cutting before the last " (".
                cb.Content = key + " (" + valueCounts[key] + "/" + globalCount +")";
                // With no selection every box starts checked, which matches the no-filtering
                // state.
                cb.IsChecked = (null == SelectedValues || SelectedValues.Contains (key));
                // Checked and Unchecked both go to cb_Mod, so any toggle recomputes the whole
                // selection.
                cb.Checked += cb_Mod;
                cb.Unchecked += cb_Mod;
                panel.Children.Add (cb);
            }

            //context menu
            var contextMenu = new ContextMenu();
            var selectAllItem = new MenuItem();
            selectAllItem.Header = WLMView_Resources.Select_all;
            selectAllItem.Click += selectAllItem_Click;
            contextMenu.Items.Add (selectAllItem);
            var selectNoneItem = new MenuItem();
            selectNoneItem.Header = WLMView_Resources.Select_none;
            selectNoneItem.Click += selectNoneItem_Click;
            contextMenu.Items.Add (selectNoneItem);
            _expander.ContextMenu = contextMenu;

            return _expander;
        }

        private void selectNoneItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetAllCbTo (false);
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        private void selectAllItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetAllCbTo (true);
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        private void SetAllCbTo(bool value)
        {
            // Setting IsExpanded raises Expanded, which makes this filter active first. Each box
            // whose state then changes fires cb_Mod, so Changed is raised once per changed box.
            _expander.IsExpanded = true;
            var stackPanel = _expander.Content as StackPanel;
            if (stackPanel == null)
                return;

            // The cast to CheckBox holds because GetExpander puts only checkboxes in this panel.
            foreach (CheckBox cb in stackPanel.Children)
            {
                cb.IsChecked = value;
            }
        }

        private void cb_Mod(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectedValues = GetValues (Name.InternalName);

                // Listeners get null sender and args; they must re-query the filter rather than
                // read the event.
                if (null != _changed)
                    _changed (null, null);
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        private List<string> GetValues(string filterName)
        {
            var value = new List<string>();
            // A missing expander or a tag naming another attribute returns null, which means no
            // filtering. cb_Mod passes Name.InternalName, and the tag was set to Name, so the
            // check matches in that path.
            if (_expander != null && filterName.Equals(((WlmFilterName)_expander.Tag).InternalName))
            {
                var stackPanel = _expander.Content as StackPanel;
                if (stackPanel == null)
                    return value;

                bool all = true;
                foreach (UIElement uiElement in stackPanel.Children)
                {
                    var cb = uiElement as CheckBox;
                    if (cb == null)
                        continue;

                    // IsChecked is nullable, and an indeterminate box counts as unchecked.
                    bool isChecked = cb.IsChecked.HasValue && (bool) cb.IsChecked;
                    if (isChecked)
                    {
                        string s = (string) cb.Content;
                        // Example: "Open (3/12)" has its last " (" at index 4, which gives "Open".
                        // Cutting at the last occurrence keeps values that themselves contain " ("
                        // whole.
                        s = s.Substring (0, s.LastIndexOf (" (", StringComparison.Ordinal));
                        value.Add (s);
                    }
                    all = all && isChecked;
                }

                // When every box is checked, null is returned, which Contains treats as "no
                // filtering", so new values appearing later are not excluded.
                if (all)
                    return null; //no need to filter this attribute
 
                return value;
            }
           
            return null;
        }


        private void expander_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                var expander = sender as Expander;
                if (null != expander)
                {
                    string text = "";
                    // A filter of another type, or one with no selection, leaves the header as
                    // expander_Expanded set it: the plain display name in normal style.
                    var filter = (WlmFilter)FilterUserControl.Filters[expander.Tag];
                    var stringFilter = filter as WlmStringAttrFilter;

                    if (stringFilter != null && stringFilter.SelectedValues != null)
                    {
                        foreach (string s in stringFilter.SelectedValues)
                            text = text + s + " ";
                        expander.Header = filter.Name.DisplayName + " : " + text;
                        expander.FontStyle = FontStyles.Oblique;
                    }
                    // The active filter is cleared when its own expander collapses, after the
                    // header has been rebuilt from the selection of the expander's own filter.
                    if (expander.Tag.Equals(FilterUserControl.ActiveFilter))
                        FilterUserControl.ActiveFilter = null;
                }
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        private void expander_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                var expander = sender as Expander;
                if (null != expander)
                {
                    // While expanded the header shows only the display name; the selected values
                    // appear in it only after collapsing.
                    FilterUserControl.ActiveFilter = (WlmFilterName) expander.Tag;
                    expander.FontStyle = FontStyles.Normal;
                    expander.Header = ((WlmFilterName) expander.Tag).DisplayName;
                }
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        public FilterType Type
        {
            get { return FilterType.StringFilter; }
        }
    }
}
