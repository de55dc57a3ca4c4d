/*
 * Builds a WPF filter panel holding a full-text search box, one expander for each string or date
 * filter, and a "New Filter" button. Redraw rebuilds the whole panel on every call but keeps the
 * typed search text, and it records every passed filter in a static table keyed by filter name.
 * Each keystroke checks the wildcard pattern as a case-insensitive regex, turns the text red if it
 * fails, and restarts a one-second timer. When the timer fires, Changed is raised once. Each
 * filter's own Changed event is wired to this control's current Changed subscribers, and the
 * static ActiveFilter decides which expander starts open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuavaNex.VisualStudio.WLMModel;
using ElveLia;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.Forms.MessageBox;
using RoutedEventHandler = System.Windows.RoutedEventHandler;
using Timer = System.Windows.Forms.Timer;

namespace QuavaNex.VisualStudio.WLMView
{
    public partial class FilterUserControl
    {
        /// <summary>
        /// True when the last edited text compiled as a regex; the timer is restarted only in that
        /// case.
        /// </summary>
        private bool _goodExpression = true;
        public event RoutedEventHandler Changed;
        public event RoutedEventHandler NewFilterCreationRequest;
        public FilterUserControl()
        {
            InitializeComponent();

            // Debounce timer: Changed fires one second after the last valid keystroke rather than
            // on every key.
            _timer = new Timer {Interval = 1000};
            _timer.Tick += _timer_Tick;
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            // Changed is raised with null sender and arguments, and the timer is then stopped so
            // each countdown fires only once.
            if (null != Changed) Changed(null, null);
            _timer.Stop();
        }

        /// <summary>
        /// Redraw the fulltext and all passed filters
        /// </summary>
        /// <param name="filterList"></param>
        public void Redraw(IEnumerable<WlmFilter> filterList)
        {
            // Every Redraw discards the previous expanders, filter table and panel and builds them
            // again from filterList.
            _expanders = new Hashtable();
            Filters = new Hashtable();

            _stackPanel = new StackPanel();
            _scrollViewer.Content = _stackPanel;
            var label = new Label {Content = "Full Text Search"};
            _stackPanel.Children.Add(label);

            // Carries the search text over from the previous text box; on the first call there is
            // none, so the text starts empty.
            var text = null == _filterTb ? "" : _filterTb.Text;
            _filterTb = new TextBox {Height = 23, HorizontalAlignment = System.Windows.HorizontalAlignment.Left, Width = 200, Text = text};
            _filterTb.TextChanged += tb_TextChanged;
            _stackPanel.Children.Add(_filterTb);

            var separator = new Separator {Height = 15, Width = 1000, HorizontalAlignment = System.Windows.HorizontalAlignment.Left};
            _stackPanel.Children.Add(separator);
            // With a null list the panel holds only the search box and separator, with no "New
            // Filter" button, and Filters stays empty.
            if (null == filterList) return;
            
            // (to be) Filters creation
            foreach (WlmFilter filter in filterList)
            {
                // Duplicate names overwrite earlier entries; filters of other types are stored
                // here but get no expander.
                Filters[filter.Name] = filter;
                var strFilter = filter as WlmStringAttrFilter;
                if (null != strFilter)
                {
                    Expander expander = strFilter.GetExpander();
                    // Removing before adding keeps repeated Redraw calls from subscribing the same
                    // handlers twice; the handlers are those attached to Changed at this moment.
                    strFilter.Changed -= Changed;
                    strFilter.Changed += Changed;
                    _expanders[filter.Name] = expander;
                    // The expander whose display name matches the static ActiveFilter is opened,
                    // so the filter the user last worked on stays visible after a redraw.
                    if (null != ActiveFilter && filter.Name.DisplayName.Equals(ActiveFilter.DisplayName)) expander.IsExpanded = true;
                    _stackPanel.Children.Add(expander);
                }
                var dateFilter = filter as WlmDateFilter;
                if (null != dateFilter)
                {
                    Expander expander = dateFilter.GetExpander();
                    dateFilter.Changed -= Changed;
                    dateFilter.Changed += Changed;
                    _expanders[filter.Name] = expander;
                    if (null != ActiveFilter && filter.Name.DisplayName.Equals(ActiveFilter.DisplayName)) expander.IsExpanded = true;
                    _stackPanel.Children.Add(expander);
                }

            }
            var btn = new System.Windows.Controls.Button
                {
                    Margin = new Thickness(0, 10, 0, 10),
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    Content = "New Filter",
                    Height = 20,
                    Width = 60,
                };
            btn.Click += btn_Click;
            _stackPanel.Children.Add(btn);
        }

        void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from the handlers is caught below and logged instead of escaping
                // the click.
                NewFilterCreationRequest(sender, e);
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The regex check runs on the wildcard-wrapped text from FullTextFilter, not on
                // the raw box text.
                string regex = Utility.Wildcard2Regex(FullTextFilter);
                _filterTb.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                // test if _filterTb.Text is a correct regex expression
                new Regex(regex, RegexOptions.IgnoreCase);
                _goodExpression = true;
            }
            catch (Exception)
            {
                _filterTb.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                _goodExpression = false;
            }
            // Stopping first means each keystroke restarts the one-second countdown; invalid text
            // leaves the timer stopped, so no Changed is raised for it.
            _timer.Stop();
            // If the user wait, start the timer
            if (_goodExpression)
                _timer.Start();
        }

        public String FullTextFilter
        {
            get
            {
                // Wraps the text in asterisks unless they are already there: "abc" gives "*abc*",
                // "*abc" gives "*abc*", and empty text gives "".
                if (null == _filterTb || string.IsNullOrEmpty(_filterTb.Text)) return "";
                string filter = _filterTb.Text;
                if (!filter.StartsWith("*")) filter = "*" + filter;
                if (!filter.EndsWith("*")) filter += "*";
                return filter;
            }
        }

        #region Fields

        private Hashtable _expanders;
        /// <summary>
        /// Static, so the table is shared by every instance and holds whatever the most recent
        /// Redraw stored.
        /// </summary>
        private static Hashtable _Filters;

        public static Hashtable Filters
        {
            get { return _Filters; }
            private set { _Filters = value; }
        }
        private readonly Timer _timer;
        private TextBox _filterTb;
        private StackPanel _stackPanel;
        /// <summary>
        /// Static, shared by all instances; Redraw compares it by DisplayName to choose the
        /// expanded filter.
        /// </summary>
        private static WlmFilterName _ActiveFilter;

        public static WlmFilterName ActiveFilter
        {
            get { return _ActiveFilter; }
            set { _ActiveFilter = value; }
        }

        #endregion

    }
}
