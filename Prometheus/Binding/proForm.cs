using System.Linq;
using System.Windows;
using Prometheus.Binding.Core;
using Prometheus.Binding.ReadOnly;
using Prometheus.Binding.Validation;

namespace Prometheus.Binding
{
    /// <summary>
    /// This form provide full controll to value. It an use the value gotten from the source 
    /// (e.g. textbox) to update the target according to "UpdateTarget" logic. It can also provide 
    /// ToData() method. Source automaticaly uses FromData method to update its value according 
    /// to Source logic
    /// It also managed binding visitor provideing visitor pattern for 
    /// jBinding types
    /// </summary>
    public class proForm : proValidationForm
    {
        #region Dependency Properties

        /// <summary>
        /// Setting proForm.jBinding in XAML runs the changed callback. That callback registers
        /// the binding through the read-only form, so collections are expanded per child.
        /// </summary>
        public static readonly DependencyProperty jBindingProperty = DependencyProperty.RegisterAttached(
            "jBinding",
            typeof(jBindingBase),
            typeof(proForm), new PropertyMetadata(null, jBindingChanged));

        private static void jBindingChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The target must be a FrameworkElement. A binding on any other DependencyObject fails
            // this cast.
            SetjBinding((FrameworkElement)dependencyObject, (jBindingBase)dependencyPropertyChangedEventArgs.NewValue);
        }

        #endregion //Dependency Properties


        #region Attached Properties
        
        /// <summary>
        /// The Set/Get pair named after the property lets XAML use it as an attached property.
        /// </summary>
        public static void SetjBinding(FrameworkElement element, jBindingBase bindingBase)
        {
            proReadOnlyForm.SetjBinding(element, bindingBase);
        }

        /// <summary>
        /// The value is looked up in BoundControls, not read from the dependency property.
        /// </summary>
        public static jBindingBase GetjBinding(FrameworkElement element)
        {
            return proReadOnlyForm.GetjBinding(element);
        }

        #endregion //Attached Properties


        #region Public Static Methods


        public static jBindingBase[] GetBindingsByElement(UIElement element)
        {
            return proFormBase.GetBindingsByElement(element);
        }


        #endregion //Public Static Methods
    }
}
