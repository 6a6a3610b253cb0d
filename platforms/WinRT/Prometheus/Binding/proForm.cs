using Windows.UI.Xaml;
using Prometheus.Binding.Core;
using Prometheus.Binding.ReadOnly;
using Prometheus.Binding.Validation;

namespace Prometheus.Binding
{
    /// <summary>
    /// Provides attached properties for components which can be bound to controls which properties 
    /// you want to synchronize.
    /// </summary>
    public class proForm : proValidationForm
    {
        /// <summary>
        /// Sets jBinding an element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="bindingBase">The binding.</param>
        public static void SetjBinding(FrameworkElement element, jBindingBase bindingBase)
        {
            // Forwarding through proReadOnlyForm lets a jBindingCollection be split into its
            // contained bindings before they are attached.
            proReadOnlyForm.SetjBinding(element, bindingBase);
        }

        /// <summary>
        /// Gets jBinding for an element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static jBindingBase GetjBinding(FrameworkElement element)
        {
            // Returns only the first binding found for the element; use GetBindingsByElement to
            // get all of them.
            return proReadOnlyForm.GetjBinding(element);
        }

        /// <summary>
        /// Gets bindings by element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static jBindingBase[] GetBindingsByElement(UIElement element)
        {
            // Attached property accessors live on this class, so lookups are repeated here for
            // XAML and code that uses proForm.
            return proFormBase.GetBindingsByElement(element);
        }
    }
}
