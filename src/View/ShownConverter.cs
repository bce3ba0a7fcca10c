using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ItemPMT_Editor.View
{
    /// <summary>
    /// A tab's visibility byte: 0 hides the tab, anything else shows it.
    /// </summary>
    public class ShownConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is byte shown && shown != 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
