/*
 * Turns a bound ColumnConfig into a WPF GridView with one column per configured entry, each
 * showing the item property named by DataField under its Header text. A value that is not a
 * ColumnConfig leaves the target property as it is, and converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace SnsPro.Helper
{
    public class ConfigToDynamicGridViewConverter : IValueConverter
    {
        public class ColumnConfig
        {
            public IEnumerable<Column> Columns { get; set; }
        }

        public class Column
        {
            public string Header { get; set; }
            public string DataField { get; set; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var config = value as ColumnConfig;
            // A null value or any other type skips building and returns Binding.DoNothing, so the
            // target keeps its current view.
            if (config != null)
            {
                var gridView = new GridView();
                foreach (var column in config.Columns)
                {
                    // The path resolves against each row item, so DataField "Name" shows every
                    // row's Name property.
                    var binding = new Binding(column.DataField);
                    gridView.Columns.Add(
                      new GridViewColumn { Header = column.Header, DisplayMemberBinding = binding });
                }

                return gridView;
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
