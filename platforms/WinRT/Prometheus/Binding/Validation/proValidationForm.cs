using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Prometheus.Binding.Core;
using Prometheus.Binding.ReadOnly;
using Prometheus.Binding.Validation.Rules;
using System.Linq;

namespace Prometheus.Binding.Validation
{
    /// <summary>
    /// This form provides definitions for attached properties of components which support 2-way binding. Use this form
    /// when you want to set values on data context instance in addition to reading data from data context.
    /// How does actual validation go?
    /// 1) User interface properties validate first,
    /// 2) ViewModel properties validate next.
    /// </summary>
    public class proValidationForm : proReadOnlyForm
    {
        /// <summary>
        /// Setting CustomError raises FirstErrorChanged through CustomError_Changed so listeners
        /// see the new error immediately.
        /// </summary>
        public static readonly DependencyProperty CustomErrorProperty =
            DependencyProperty.Register("CustomError", typeof(string), typeof(proValidationForm), new PropertyMetadata(null, CustomError_Changed));

        /// <summary>
        /// Gets or sets the custom error. When specified it's always appllied.
        /// </summary>
        /// <value>The custom error.</value>
        public string CustomError
        {
            get { return (string)this.GetValue(CustomErrorProperty); }
            set { this.SetValue(CustomErrorProperty, value); }
        }

        private static void CustomError_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only forms of this type react; the callback is registered for this owner type alone.
            proValidationForm form = d as proValidationForm;
            if (form != null)
                form.InvokeErrorsChanged(form, EventArgs.Empty);
        }

        /// <summary>
        /// This is pure CLR implementation of attached property
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid { get { return string.IsNullOrEmpty(GetFirstError()); } }

        /// <summary>
        /// This is pure CLR implementation of attached property
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has a ny error messages; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors
        {
            get { return !IsValid; }
        }

        /// <summary>
        /// Gets first error in this form. In the specified order either all bindings with <see cref="proValidation.BackingObjects"/> or CustomErrors.
        /// </summary>
        public string GetFirstError()
        {
            return GetFirstError(null);
        }

        /// <summary>
        /// Gets first error with <see cref="string"/> type property in this form. In the specified order either all bindings with <see cref="proValidation.BackingObjects"/>
        /// or CustomErrors. Can filter by binding group name.
        /// </summary>
        /// <param name="bindingGroupName">Name of the binding group.</param>
        public string GetFirstError(string bindingGroupName)
        {
            // A non-empty CustomError always wins, whatever the group filter, so IsValid stays
            // false until it is cleared.
            if (!string.IsNullOrEmpty(CustomError)) return CustomError;

            // Null means the whole form; any other value, including empty, filters by group name.
            IEnumerable<jBindingBase> bindings = (bindingGroupName == null) ? GetjBindingByParentIsThis() : GetjBindingByParentIsThisAndBindingGroup(bindingGroupName);
            // Only results typed Error count; a binding whose first result is another type does
            // not make the form invalid, even if later bindings are checked.
            jBindingBase jBinding = bindings.Where(b => b is proValidationBinding).FirstOrDefault(b => ((proValidationBinding)b).FirstError != null && ((proValidationBinding)b).FirstError.Type == proValidationResultType.Error);
            if (jBinding == null) return null;
            return ((proValidationBinding)jBinding).FirstError.Message;
        }

        /// <summary>
        /// Tracks which bindings this form already listens to, so each FirstErrorChanged is
        /// subscribed at most once.
        /// </summary>
        private readonly List<proValidationBinding> _bountElements = new List<proValidationBinding>(10);

        /// <summary>
        /// Keeps track of the elements with <see cref="proValidationBinding.FirstError"/> != null
        /// </summary>
        public event EventHandler FirstErrorChanged;

        public void InvokeFirstErrorChanged(EventArgs e)
        {
            // Copying the delegate first avoids a null call if the last handler is removed after
            // the check.
            EventHandler eventHandler = FirstErrorChanged;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// All sources of error change, from bindings or CustomError, end up in FirstErrorChanged
        /// with empty arguments.
        /// </summary>
        protected virtual void InvokeErrorsChanged(object sender, EventArgs eventArgs)
        {
            this.InvokeFirstErrorChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Binds to element error.
        /// </summary>
        /// <param name="binding">The jBinding.</param>
        internal void BindToElementError(proValidationBinding binding)
        {
            if (binding != null)
            {
                // A duplicate call would otherwise add a second handler and raise
                // FirstErrorChanged twice per change.
                if (!_bountElements.Contains(binding))
                {
                    _bountElements.Add(binding);
                    binding.FirstErrorChanged += this.InvokeErrorsChanged;
                }
            }
        }

        /// <summary>
        /// Unbinds from element error.
        /// </summary>
        /// <param name="binding">The jBinding.</param>
        internal void UnBindToElementError(proValidationBinding binding)
        {
            if (binding != null)
            {
                // Unsubscribing only for tracked bindings keeps the list and the handlers in step.
                if (_bountElements.Contains(binding))
                {
                    _bountElements.Remove(binding);
                    binding.FirstErrorChanged -= this.InvokeErrorsChanged;
                }
            }
        }

        /// <summary>
        /// Performs validation of bound data
        /// </summary>
        public void Validate()
        {
            foreach (jBindingBase binding in GetjBindingByParentIsThis())
            {
                ValidateElement(binding);
            }
        }

        /// <summary>
        /// Performs validation of bound data
        /// </summary>
        /// <param name="bindingGroupName">Name of the binding group.</param>
        public void Validate(string bindingGroupName)
        {
            foreach (jBindingBase binding in GetjBindingByParentIsThisAndBindingGroup(bindingGroupName))
            {
                ValidateElement(binding);
            }
        }

        /// <summary>
        /// Validates the element.
        /// </summary>
        /// <param name="binding">The binding.</param>
        private void ValidateElement(jBindingBase binding)
        {
            // Bindings without validation are skipped silently, so Validate works on forms with
            // mixed binding types.
            proValidationBinding proValidationBinding = binding as proValidationBinding;
            if (proValidationBinding != null)
                proValidationBinding.Validate();
        }
    }
}
