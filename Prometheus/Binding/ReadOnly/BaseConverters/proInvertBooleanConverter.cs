using System;
using System.Windows.Markup;
using System.Windows.Data;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    /// <summary>
    /// Negates a boolean in both directions, so ConvertBack undoes Convert. A null or non-bool
    /// value throws on the cast, so the source must supply a bool.
    /// </summary>
    public class proInvertBooleanConverter : proChainConverter
    {
        #region Override Methods

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !((bool)value);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !((bool)value);
        }

        #endregion //Override Methods
    }
}
