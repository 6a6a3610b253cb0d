/*
 * Turns a byte array into an image source through TypeExpanderExtension.ConvertToImageSource. Any
 * other value, including null, yields null. Converting back throws NotSupportedException, so the
 * converter serves only one-way bindings.
 */
using System.Windows;
using System.Windows.Markup;
using System;
using Prometheus.TypeUtility;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    public class proImageSourceConverter : proChainConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var byteValue = value as byte[];

            if (byteValue != null) return TypeExpanderExtension.ConvertToImageSource(byteValue);

            return null;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
