/*
 * Turns a value into text, adding AddText before or after it according to Mode. A null value
 * yields an empty string when EmptyOnNull is set, and AddText alone otherwise.
 */
using System.Windows;
using System.Windows.Markup;
using System;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    public class proAddTextConverter : proChainConverter
    {
        #region Public Properties

        public AddTextMode Mode { get; set; }

        public string AddText { get; set; }

        public bool EmptyOnNull { get; set; }

        #endregion //Public Properties

        #region Public Overrides

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return EmptyOnNull ? string.Empty : AddText;

            var result = value.ToString();
            // Example: value 5 with AddText "%" gives "5%" in Suffix mode and "%5" in Prefix mode.
            // Any other Mode returns ToString unchanged.
            switch (Mode)
            {
                case AddTextMode.Prefix:
                    result = AddText + result;
                    break;
                case AddTextMode.Suffix:
                    result = result + AddText;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Text with added characters is not parsed back, so the converter is one-way.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

        #endregion //Public Overrides
    }
}
