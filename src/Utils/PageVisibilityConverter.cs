using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SnsPro.Utils
{
    /// <summary>
    /// Visible when the bound page index equals the parameter (a Win_MainWindow.WINDOW_IDX),
    /// Collapsed otherwise.
    /// </summary>
    public class PageVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value == System.Convert.ToInt32(parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
