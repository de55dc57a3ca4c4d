/*
 * WPF value converter for one-way binding that shows a prompt in place of a missing path and
 * passes any other value through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Converters {
    [ValueConversion(typeof(string), typeof(string))]
    public class EmptyPathConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            string path = value as string;
            // Null, an empty string and any value that is not a string all get the prompt.
            if (String.IsNullOrEmpty(path)) {
                return "Browse a valid index file.";
            } else {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
