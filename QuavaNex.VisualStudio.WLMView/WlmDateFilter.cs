/*
 * Keeps tasks and bugs whose date attribute, named by the filter's InternalName, falls within
 * optional bounds chosen through two date pickers. Each change of a bound raises Changed, so
 * listeners can apply Contains again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QuavaNex.VisualStudio.WLMModel;
using ElveLia;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Filters tasks and bugs by a date attribute, between two days chosen in an expander. With no
    /// day chosen the filter lets everything through.
    /// </summary>
    public sealed class WlmDateFilter : WlmFilter
    {
        private DateTime? _from;
        private DateTime? _to;

        public event RoutedEventHandler Changed;

        public WlmDateFilter(WlmFilterName name) : base(name)
        {
        }

        public bool Contains(WlmObject obj)
        {
            // Other kinds of object are rejected even when no bound is set.
            if (!(obj is WlmTask || obj is WlmBug))
                return false;
            if (_from == null && _to == null)
                return true;

            var value = obj.GetAttributeValue(Name.InternalName);
            if (string.IsNullOrEmpty(value))
                return false;
            var date = TimeConversions.String2DateTime(value);
            // Both bounds are inclusive and either may be open. With only _from set to 1 March, a
            // 5 March value passes and a 28 February one fails.
            return (_from == null || date >= _from) && (_to == null || date <= _to);
        }

        public Expander GetExpander()
        {
            // Each call builds new pickers seeded with the current bounds. Their handlers write
            // back to the shared fields, so every expander edits the same filter.
            var from = new DatePicker { SelectedDate = _from };
            var to = new DatePicker { SelectedDate = _to };
            from.SelectedDateChanged += (sender, e) => { _from = from.SelectedDate; OnChanged(); };
            to.SelectedDateChanged += (sender, e) => { _to = to.SelectedDate; OnChanged(); };

            var panel = new StackPanel { Orientation = Orientation.Vertical, Margin = new Thickness(15, 0, 0, 0) };
            panel.Children.Add(new Label { Content = "From" });
            panel.Children.Add(from);
            panel.Children.Add(new Label { Content = "To" });
            panel.Children.Add(to);
            return new Expander { Header = Name.DisplayName, Tag = Name, Content = panel };
        }

        private void OnChanged()
        {
            if (null != Changed)
                Changed(null, null);
        }
    }
}
