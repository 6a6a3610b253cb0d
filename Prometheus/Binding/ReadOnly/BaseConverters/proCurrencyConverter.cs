/*
 * Formats a decimal as currency text in the binding's culture and parses such text back into a
 * decimal. Values of other types, and strings that fail to parse, pass through unchanged. Because
 * ThisType is decimal, an enclosing chain asks its inner converter for a decimal.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    public class proCurrencyConverter : proChainConverter
    {
        #region Overriden Public Properties

        public override Type ThisType
        {
            get { return typeof(decimal); }
        }

        #endregion //Overriden Public Properties

        #region Override Public Methods

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is decimal)
            {
                // Example: 12.5 with en-US culture gives "$12.50".
                return ((decimal)value).ToString("c", culture);
            }
            return value;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = value as string;
            if (stringValue != null)
            {
                decimal result;
                // Currency style accepts the culture's symbol, group separators and parentheses
                // for negatives, and AllowExponent also admits forms like "1E3". For example,
                // "$1,234.50" in en-US parses to 1234.50.
                if (decimal.TryParse(stringValue,
                    System.Globalization.NumberStyles.Currency | System.Globalization.NumberStyles.AllowExponent,
                    culture,
                    out result))
                {
                    return result;
                }
            }
            return value;
        }

        #endregion //Override Public Methods
    }
}
