/*
 * Adds IValueConverter support to the binding. Convert passes data values toward the element, and
 * ConvertBack passes element values toward the data. Each call receives a target type found by
 * reflection, ConverterParameter, and a culture taken from the element's Language when Bind runs.
 * Without a Converter, both return the value unchanged.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using Prometheus.Binding.Core;
using Prometheus.TypeUtility;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Lets XAML element content set Converter.
    /// </summary>
    [ContentProperty("Converter")]
    public abstract class proConvertableBinding : jBindingBase
    {
        private CultureInfo _culture;


        protected proConvertableBinding(string elementPropertyPath, string dataContextPropertyPath)
            : base(elementPropertyPath, dataContextPropertyPath)
        {
        }

        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        protected Type SourceType
        {
            get
            {
                // Path is looked up as a single property name on the context's type, so a dotted
                // or missing path falls back to object.
                if (CurrentDataContext != null)
                {
                    PropertyInfo sourceTypeProperty = CurrentDataContext.GetType().GetProperty(Path);
                    if (sourceTypeProperty != null)
                        return sourceTypeProperty.PropertyType;
                }
                return typeof(object);
            }
        }

        public string ElementPropertyType { get; set; }

        protected Type TargetType
        {
            get
            {
                if (string.IsNullOrEmpty(ElementPropertyPath))
                {
                    throw new InvalidOperationException("Can not find default property for " + UIElement.GetType().FullName);
                }
                // An explicit ElementPropertyType wins and is resolved with Type.GetType, which
                // needs an assembly-qualified name for types outside the core library and the
                // calling assembly. Otherwise the element property's declared type is used.
                if (!string.IsNullOrEmpty(ElementPropertyType)) return Type.GetType(ElementPropertyType);
                if (uiElement != null)
                {
                    PropertyInfo targetTypeProperty = uiElement.GetType().GetProperty(ElementPropertyPath);
                    if (targetTypeProperty != null)
                        return targetTypeProperty.PropertyType;
                }
                return typeof(object);
            }
        }


        public CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                _culture = value;
            }
        }

        protected object Convert(object value)
        {
            if (Converter != null)
            {
                return Converter.Convert(value, TargetType, ConverterParameter, Culture);
            }
            return value;
        }

        protected object ConvertBack(object value)
        {
            if (Converter != null)
                return Converter.ConvertBack(value, SourceType, ConverterParameter, Culture);
            return value;
        }


        public override void Bind()
        {
            // The culture is refreshed from the element before base.Bind runs FromData, so the
            // first conversion already uses it.
            if (uiElement!=null)
                _culture = new CultureInfo(uiElement.Language.IetfLanguageTag);
            base.Bind();
        }
    }
}
