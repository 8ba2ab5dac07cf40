/*
 * Declares an empty internal class with no members and no behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace SnsPro.Helper
{
    class ColumnHeaderHepler
    {
    }
}
