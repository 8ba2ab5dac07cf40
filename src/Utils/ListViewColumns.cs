/*
 * An attached property that makes ListView grid columns share whatever width the fixed columns
 * leave free. Setting the property subscribes the list to Loaded and SizeChanged, and each of
 * those events recomputes the widths. The set of columns to stretch is found on the first pass and
 * cached in the ListView's Tag, so later passes reuse it, and Tag must not hold anything else on
 * these lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SnsPro.Utils
{
    public class ListViewColumns : DependencyObject
    {
        /// <summary>
        /// The third metadata argument is a coerce callback. It rejects anything that is not a
        /// ListView and hooks the two events. It then returns the value unchanged, so the bool
        /// itself never decides anything.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
           DependencyProperty.RegisterAttached("Stretch", typeof(bool), typeof(ListViewColumns), new UIPropertyMetadata(true, null, (o, e) =>
           {
               var lv = o as ListView;
               if (lv == null)
               {
                   throw new ArgumentException("This property may only be used on ListViews");
               }
               else
               {
                   lv.Loaded += lv_Loaded;
                   lv.SizeChanged += lv_SizeChanged;
                   return e;
               }
           }));

        public static bool GetStretch(DependencyObject obj)
        {
            return (bool)obj.GetValue(StretchProperty);
        }

        public static void SetStretch(DependencyObject obj, bool value)
        {
            obj.SetValue(StretchProperty, value);
        }

        private static void lv_Loaded(object sender, RoutedEventArgs e)
        {
            var listView = sender as ListView;
            SetColumnWidths(listView);
        }

        private static void lv_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var listView = sender as ListView;
            SetColumnWidths(listView);
        }

        /// <summary>
        /// On the first pass, columns with a negative Width are treated as fixed and add their
        /// ActualWidth to the fixed total. Every other column is stretched. On later passes the
        /// cached list decides which columns are fixed.
        /// </summary>
        private static void SetColumnWidths(ListView listView)
        {
            var columnsToStretch = listView.Tag as List<GridViewColumn>;
            double totalWidthNotToStretch = 0;
            var gridView = listView.View as GridView;

            if (gridView != null)
            {
                if (columnsToStretch == null)
                {
                    columnsToStretch = new List<GridViewColumn>();
                    foreach (var col in gridView.Columns)
                    {
                        if (col.Width < 0)
                        {
                            totalWidthNotToStretch += col.ActualWidth;
                        }
                        else
                        {
                            columnsToStretch.Add(col);
                        }
                    }
                }
                else
                {
                    foreach (var col in gridView.Columns)
                    {
                        if (!columnsToStretch.Contains(col))
                        {
                            totalWidthNotToStretch += col.ActualWidth;
                        }
                    }
                }

                // A total of 10 units is held back and shared among the stretched columns. For
                // example, with ActualWidth 410, 100 fixed and 2 stretched columns, each gets (410
                // − 100) / 2 − 5 = 150.
                double scrollOffset = 10;
                if (columnsToStretch.Count > 0)
                {
                    scrollOffset /= columnsToStretch.Count;
                }

                // Nothing is computed or cached until the list has a real width. Columns are left
                // alone when the free space is negative.
                if (listView.ActualWidth > 0)
                {
                    foreach (var col in columnsToStretch)
                    {
                        var colWidth = (listView.ActualWidth - totalWidthNotToStretch) / columnsToStretch.Count;
                        if (colWidth >= 0)
                        {
                            col.Width = colWidth - scrollOffset;
                        }
                    }

                    listView.Tag = columnsToStretch;
                }
            }
        }
    }
}
