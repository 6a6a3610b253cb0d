using System.Windows.Markup;
using Prometheus.Binding.Core;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Служебный класс для оборачивания биндингов.
    /// Без этого Silverlight'овский XamlReader не умеет
    /// парсить вложенные установки свойств
    /// </summary>
    [ContentProperty("Binding")]
    public sealed class jBindingWrapper
    {
        private jBindingBase binding;
        /// <summary>
        /// ContentProperty lets a nested binding element in XAML become this property's value.
        /// </summary>
        public jBindingBase Binding
        {
            get { return binding; }
            set { binding = value; }
        }
    }
}
