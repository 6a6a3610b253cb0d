using System;
using System.Windows.Markup;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    /// <summary>
    /// Yields true for a null value and false for anything else. It cannot convert back, so it is
    /// one-way.
    /// </summary>
    public class proNullToTrueConverter : proChainConverter
    {
        #region Overriden Public Methods

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion //Overriden Public Methods
    }
}
