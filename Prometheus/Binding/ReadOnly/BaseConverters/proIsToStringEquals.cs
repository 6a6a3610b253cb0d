using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using Prometheus.Binding.ReadOnly.BaseConverters;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    /// <summary>
    /// Yields true when the value matches EqualsTo, comparing by reference first and then by
    /// ToString text. For example, 5 and "5" match.
    /// </summary>
    public class proIsToStringEquals : proChainConverter
    {
        #region Public Properties

        public object EqualsTo { get; set; }

        #endregion //Public Properties

        #region Public Overrides

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is reference equality on object, so it catches both values being null or being
            // the same instance.
            if (value == EqualsTo) return true;
            // When only one side is null, "as string" turns a non-string into null, which counts
            // as empty here. So null against "" gives true, and null against "x" gives false.
            if (value == null || EqualsTo == null) return (string.IsNullOrEmpty(value as string)) == (string.IsNullOrEmpty(EqualsTo as string));
            return value.ToString() == EqualsTo.ToString();
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a bool. True yields EqualsTo and false yields null.
            if ((bool)value) return EqualsTo;
            return null;

        }

        #endregion //Public Overrides
    }
}
