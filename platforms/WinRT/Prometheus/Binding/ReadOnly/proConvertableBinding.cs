/*
 * Adds an optional IValueConverter to a binding. Convert turns data values into the element
 * property's type and ConvertBack turns element values into the source property's type; both pass
 * ConverterParameter and the Language that Bind copies from the element. Without a converter, both
 * return the value unchanged. The ContentProperty attribute lets XAML content set the Converter.
 */
#region

using System;
using System.Reflection;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;
using Prometheus.Binding.Core;

#endregion

namespace Prometheus.Binding.ReadOnly
{
    [ContentProperty(Name = "Converter")]
    public abstract class proConvertableBinding : jBindingBase
    {
        private string _language;

        protected proConvertableBinding(string elementPropertyPath, string dataContextPropertyPath)
            : base(elementPropertyPath, dataContextPropertyPath)
        {
        }

        public string Language
        {
            get { return _language; }
            set
            {
                _language = value;
            }
        }

        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        /// <summary>
        /// Looks Path up only among the properties declared directly on the data context's runtime
        /// type. Inherited properties, dotted paths and a missing context therefore all yield
        /// object.
        /// </summary>
        protected Type SourceType
        {
            get
            {
                if (CurrentDataContext != null)
                {
                    var property = CurrentDataContext.GetType().GetTypeInfo().GetDeclaredProperty(Path);
                    if (property != null) return property.PropertyType;
                }
                return typeof (object);
            }
        }


        public string ElementPropertyType { get; set; }

        /// <summary>
        /// An explicit ElementPropertyType takes precedence and is resolved with Type.GetType,
        /// which returns null for a name it cannot find. Otherwise the property must be declared on
        /// the element's own runtime type, not on a base class, or object is used.
        /// </summary>
        protected Type TargetType
        {
            get
            {
                if (string.IsNullOrEmpty(ElementPropertyPath))
                {
                    throw new InvalidOperationException("Can not find default property for " +
                                                        UIElement.GetType().FullName);
                }
                if (!string.IsNullOrEmpty(ElementPropertyType))
                {
	                return Type.GetType(ElementPropertyType);
                }
                if (uiElement != null)
                {
                    var property = uiElement.GetType().GetTypeInfo().GetDeclaredProperty(ElementPropertyPath);
                    if (property != null)
                    {
                        return property.PropertyType;
                    }
                }
                return typeof (object);
            }
        }

        protected object Convert(object value)
        {
            if (Converter != null)
            {
                return Converter.Convert(value, TargetType, ConverterParameter, Language);
            }
            return value;
        }

        protected object ConvertBack(object value)
        {
            if (Converter != null)
                return Converter.ConvertBack(value, SourceType, ConverterParameter, Language);
            return value;
        }

        /// <summary>
        /// Language is copied before base.Bind, because base.Bind calls FromData, where a subclass
        /// may already be converting values.
        /// </summary>
        public override void Bind()
        {
            if (uiElement != null) Language = uiElement.Language;
            base.Bind();
        }
	}
}
