/*
 * Lets converters nest: the inner Converter, set as XAML content, runs first toward the target and
 * last on the way back, so a chain acts as one IValueConverter. A converter can name the type it
 * works on through ThisType.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    [ContentProperty("Converter")]
    public abstract class proChainConverter : IValueConverter
    {
        #region Public Properties

        public virtual Type ThisType
        {
            get { return null; }
        }

        public IValueConverter Converter { get; set; }

        #endregion //Public Properties

        #region IValueConverter Implemantation

        /// <summary>
        /// WPF calls this explicit member. The inner converter is asked to produce this converter's
        /// ThisType, or the binding's target type when ThisType is null, and the result is then
        /// passed to the subclass Convert.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (Converter != null)
                value = Converter.Convert(value, ThisType == null ? targetType : ThisType, parameter, culture);

            return Convert(value, targetType, parameter, culture);
        }

        public abstract object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (Converter == null) return ConvertBack(value, targetType, parameter, culture);
            Type type = null;
            var pc = Converter as proChainConverter;
            if (pc != null) type = pc.ThisType;
            // This converter converts back into the type its inner converter reports. Example:
            // with a proCurrencyConverter inside, the target type here is decimal, and the inner
            // converter then reverses to the original targetType.
            object convertedForThisConverter = ConvertBack(value, type == null ? targetType : type, parameter, culture);
            return Converter.ConvertBack(convertedForThisConverter, targetType, parameter, culture);
        }

        public abstract object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        #endregion //IValueConverter Implemantation

        #region Mark as abstract to avoid instancing

        protected proChainConverter()
        {
        }

        #endregion //Mark as abstract to avoid instancing
    }
}
