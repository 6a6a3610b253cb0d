/*
 * Maps true to Visible and false to Collapsed. ConvertBack gives true only for Visible, so Hidden
 * also converts back to false. A null or non-bool input throws on the cast.
 */
using System.Windows;
using System.Windows.Markup;
using System;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    public class proBoolToVisibilityConverter : proChainConverter
    {
        #region Public Overrides

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Visibility)value) == Visibility.Visible;
        }

        #endregion //Public Overrides
    }
}
