/*
 * A multi-value converter that folds several bound booleans into a single three-state check value
 * and spreads one check value back to every source. A header check box can use it to show whether
 * all, none or some of its rows are checked, and setting the header then sets every row.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SnsPro.Utils
{
    public class CheckBoxConverter : IMultiValueConverter
    {
        /// <summary>
        /// The array is searched with object equality, so only boxed bools count, and anything else
        /// is ignored. For example, [true, false, true] gives null, the indeterminate state; [true,
        /// true] gives true; and an empty array or [false] gives false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool containsTrue = values.Contains(true);
            bool containsFalse = values.Contains(false);

            if (containsTrue && containsFalse) return null;
            if (containsTrue) return true;
            return false;
        }

        /// <summary>
        /// Every target gets the same value, one entry per target type. The value must be a boxed
        /// bool, because the cast on the next line is not guarded.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            int count = targetTypes.Length;
            object[] targetValues = new object[count];
            if ((bool)value)
            {
                for (int index = 0; index < count; index++)
                {
                    targetValues[index] = true;
                }
            }
            else
            {
                for (int index = 0; index < count; index++)
                {
                    targetValues[index] = false;
                }
            }
            return targetValues;
        }
    }
}
