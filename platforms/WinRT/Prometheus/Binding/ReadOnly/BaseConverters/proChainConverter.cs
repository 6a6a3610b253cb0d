using System;
using System.Globalization;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;

namespace Prometheus.Binding.ReadOnly.BaseConverters
{
    /// <summary>
    /// Abstract converter. I've created this to handle Value &lt;-&gt; Target converters on the same level.
    /// So Value and Target is same thing.
    /// </summary>
    [ContentProperty(Name = "Converter")]
    public abstract class proChainConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets the converter to chain with.
        /// When you chain converters, Convert runs the chained converter first and then this converter,
        /// while ConvertBack runs this converter first and then the chained converter.
        /// </summary>
        /// <value>The converter.</value>
        public IValueConverter Converter { get; set; }

        /// <summary>
        /// The chained converter runs first and receives ThisType when it is set, so the inner step
        /// can produce the type this converter expects.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, string language)
        {
            if (Converter != null)
                value = Converter.Convert(value, ThisType ?? targetType, parameter, language);
            // The language argument is dropped and a null culture is passed, so implementations
            // must not rely on culture-specific formats.
            return Convert(value, targetType, parameter, null); // No support for locale defined cultures like 13,1% so far.
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, string language)
        {
            // With no chained converter this is a single step using the caller's target type.
            if (Converter == null)
                return ConvertBack(value, targetType, parameter, null); // No support for locale defined cultures like 13,1% so far.

            // We might think the ThisType property is same for both 2 way converters. In case a developer uses it wrong.
            // Type of outer converter is necessary as output boxing target.
            Type type = null;
            // The inner converter's ThisType tells what type this converter must produce on the
            // way back; for example an inner converter with ThisType double gets a double from
            // this step.
            proChainConverter chainConverter = Converter as proChainConverter;
            if (chainConverter != null)
                type = chainConverter.ThisType;

            object result = ConvertBack(value, type ?? targetType, parameter, null); // No support for locale defined cultures like 13,1% so far.
            // The chained converter runs last and receives the original target type and language.
            return Converter.ConvertBack(result, targetType, parameter, language);
        }

        /// <summary>
        /// This is the type of the value that the converter converts. If chained and set this type is respected over target type, allowing
        /// user to emulate type changing coversions.
        /// </summary>
        public virtual Type ThisType
        {
            // Null means the caller's target type is passed through unchanged when chaining.
            get
            { return null; }
        }

        /// <summary>
        /// Modifies the source data before passing it to the target for display in the UI.
        /// </summary>
        /// <param name="value">The source data being passed to the target.</param>
        /// <param name="targetType">The <see cref="System.Type"/> of data expected by target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used by user implementations.</param>
        /// <param name="culture">The <see cref="System.Globalization.CultureInfo"/> of the conversion.</param>
        /// <returns>
        /// The value to be passed to the target dependency property.
        /// </returns>
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Modifies the target data before passing it to the source object. This method is called only in <see cref="BindingMode.TwoWay"/>.
        /// </summary>
        /// <param name="value">The target data being passed to the source.</param>
        /// <param name="targetType">The <see cref="System.Type" /> of data expected by the source object.</param>
        /// <param name="parameter">An optional parameter to be used by user implementations.</param>
        /// <param name="culture">The <see cref="System.Globalization.CultureInfo"/> of the conversion.</param>
        /// <returns>
        /// The value to be passed to the source object.
        /// </returns>
        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
