/*
 * A behaviour that keeps a ListView's first selected item in view. It scrolls whenever the
 * selection changes and whenever the list's visibility changes, so an item selected while hidden
 * is brought into view once the list is shown again. The handlers are added on attach and removed
 * on detach. A separate helper scrolls to the last item in the list instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace SnsPro.Utils
{
    public class ScrollToSelectedListBoxItemBehaviour : Behavior<ListView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SelectionChanged += AssociatedObjectOnSelectionChanged;
            AssociatedObject.IsVisibleChanged += AssociatedObjectOnIsVisibleChanged;
        }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollIntoLastItem(sender);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= AssociatedObjectOnSelectionChanged;
            AssociatedObject.IsVisibleChanged -= AssociatedObjectOnIsVisibleChanged;

            base.OnDetaching();
        }

        static void AssociatedObjectOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ScrollIntoFirstSelectedItem(sender);
        }

        static void AssociatedObjectOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ScrollIntoFirstSelectedItem(sender);
        }

        /// <summary>
        /// Uses the first entry of SelectedItems, which need not be the topmost selected row. An
        /// empty selection leaves the scroll position unchanged.
        /// </summary>
        static void ScrollIntoFirstSelectedItem(object sender)
        {
            var listBox = sender as ListView;
            if (listBox == null)
                return;

            var list = listBox.SelectedItems;

            if (list.Count > 0)
                listBox.ScrollIntoView(list[0]);
        }

        /// <summary>
        /// Scrolls to the final entry of Items and does nothing when the list is empty.
        /// </summary>
        static void ScrollIntoLastItem(object sender)
        {
            var listBox = sender as ListView;
            if (listBox == null)
                return;

            var list = listBox.Items;

            if (list.Count > 0)
                listBox.ScrollIntoView(list[list.Count -1]);
        }
    }
}
