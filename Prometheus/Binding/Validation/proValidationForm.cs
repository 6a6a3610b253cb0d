/*
 * Adds validation to a form. The current error comes from CustomError, or else from the first
 * owned proValidationBinding whose FirstError has type Error. IsValid and HasErrors are recomputed
 * from that on each read. Changes to CustomError, and FirstErrorChanged from bindings registered
 * through BindToElementError, are raised again as the form's FirstErrorChanged. Bind drops
 * bindings whose element UIHelper.IsImplicitParent does not place inside this form, binds the rest
 * and then raises the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Prometheus.Binding;
using Prometheus.Binding.Core;
using Prometheus.Binding.ReadOnly;
using Prometheus.Binding.Validation;
using Prometheus.Binding.Validation.Rules;
using Prometheus.UIUtility;

namespace Prometheus.Binding.Validation
{
    /// <summary>
    /// This type of binding provides validation logic
    /// </summary>
    public class proValidationForm : proReadOnlyForm
    {
        #region Dependency Properties

        public static readonly DependencyProperty CustomErrorProperty = DependencyProperty.Register(
            "CustomError",
            typeof(string),
            typeof(proValidationForm), new PropertyMetadata(CustomError_Changed));

        #endregion //Dependency Properties

        #region Public Properties

        public string CustomError
        {
            get { return (string)GetValue(CustomErrorProperty); }
            set { SetValue(CustomErrorProperty, value); }
        }

        /// <summary>
        /// Any change of CustomError, including clearing it, notifies FirstErrorChanged listeners.
        /// </summary>
        private static void CustomError_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as proValidationForm;
            if (obj != null)
            {
                obj.InvokeErrorsChanged(obj, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each read rescans the registry across all groups. A first error with a null or empty
        /// Message therefore still reads as valid.
        /// </summary>
        public bool IsValid
        {
            get { return string.IsNullOrEmpty(GetFirstError()); }
        }

        public bool HasErrors
        {
            get { return !IsValid; }
        }

        

        public string GetFirstError()
        {
            return GetFirstError(null);
        }

        public string GetFirstError(string bindingGroupName)
        {
            // A non-empty CustomError takes priority over every binding error.
            if (!String.IsNullOrEmpty(CustomError)) return CustomError;
            // Only null selects all groups. An empty string is still used as a group filter.
            var bindings = bindingGroupName == null ? GetjBindingByParentIsThis() : GetjBindingByParentIsThisAndBindingGroup(bindingGroupName);
            // Other binding types are skipped, and results whose type is not Error do not count.
            // The first match follows the registry's enumeration order.
            var binding = bindings.Where(b => b is proValidationBinding)
                .FirstOrDefault(b => { var vb = (proValidationBinding)b; return vb.FirstError != null && vb.FirstError.Type == proValidationResultType.Error; });
            if (binding == null) return null;
            return ((proValidationBinding)binding).FirstError.Message;
        }

        #endregion //Public Properties

        #region Public Events

        public event EventHandler FirstErrorChanged;

        public void InvokeFirstErrorChanged(EventArgs e)
        {
            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            var handler = FirstErrorChanged;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Matches the EventHandler signature so it can be hooked straight onto a binding's
        /// FirstErrorChanged; the sender and arguments are discarded.
        /// </summary>
        protected virtual void InvokeErrorsChanged(object sender, EventArgs eventArgs)
        {
            InvokeFirstErrorChanged(EventArgs.Empty);
        }

        #endregion //Public Events

        #region Private Fields

        /// <summary>
        /// Records which bindings have been hooked, so each one is subscribed at most once and only
        /// hooked ones are unhooked.
        /// </summary>
        private readonly List<proValidationBinding> _bountElements = new List<proValidationBinding>(10);

        #endregion //Private Fields

        #region Public Methods

        public void Bind()
        {
            // The list is copied before removals so the loop does not enumerate the registry it
            // modifies.
            var toRemov = GetjBindingByParentIsThis().ToArray();

            foreach (var jBindingBase in toRemov)
            {
                if (!(UIHelper.IsImplicitParent(jBindingBase.UIElement, this, true)))
                {
                    // remove controls outside iElement
                    jBindingBase.BoundControls.Remove(jBindingBase);
                }
            }

            // The bindings are queried again after pruning, so only bindings whose element lies
            // inside this form are bound.
            foreach (var jBindingBase in GetjBindingByParentIsThis())
            {
                jBindingBase.Bind();
            }

            // The event is raised even when nothing changed, so listeners re-read the first error
            // after every Bind.
            InvokeFirstErrorChanged(EventArgs.Empty);
        }

        public void Bind(string bindingGroupName)
        {
            var toRemov = GetjBindingByParentIsThisAndBindingGroup(bindingGroupName).ToArray();

            foreach (var jBindingBase in toRemov)
            {
                if (!(UIHelper.IsImplicitParent(jBindingBase.UIElement, this, true)))
                {
                    // remove controls outside iElement
                    jBindingBase.BoundControls.Remove(jBindingBase);
                }
            }

            foreach (var jBindingBase in GetjBindingByParentIsThisAndBindingGroup(bindingGroupName))
            {
                jBindingBase.Bind();
            }

            InvokeFirstErrorChanged(EventArgs.Empty);
        }

        internal void BindToElementError(proValidationBinding binding)
        {
            if (binding != null)
            {
                // The Contains check prevents a second subscription to the same binding, and null
                // is ignored.
                if (!_bountElements.Contains(binding))
                {
                    _bountElements.Add(binding);
                    binding.FirstErrorChanged += InvokeErrorsChanged;
                }
            }
        }

        internal void UnBindToElementError(proValidationBinding binding)
        {
            if (binding != null)
            {
                if (_bountElements.Contains(binding))
                {
                    _bountElements.Remove(binding);
                    binding.FirstErrorChanged -= InvokeErrorsChanged;
                }
            }
        }

        /// <summary>
        /// Only proValidationBinding instances are validated, because ValidateElement skips all
        /// other binding types.
        /// </summary>
        public void Validate()
        {
            foreach (var jBindingBase in GetjBindingByParentIsThis())
            {
                ValidateElement(jBindingBase);
            }
        }

        public void Validate(string bindingGroupName)
        {
            foreach (var jBindingBase in GetjBindingByParentIsThisAndBindingGroup(bindingGroupName))
            {
                ValidateElement(jBindingBase);
            }
        }

        private void ValidateElement(jBindingBase binding)
        {
            var validationBase = binding as proValidationBinding;
            if (validationBase != null) validationBase.Validate();
        }

        #endregion //Public Methods
    }
}
