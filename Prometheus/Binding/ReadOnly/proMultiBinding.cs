/*
 * Combines several child read-only bindings into one target value. Children are declared as
 * BindingWrappers content, and their GetValueForTarget results go as an array to MultiConverter.
 * Bind hooks each child's FromDataProcessed before binding it, so a change in any child recomputes
 * the whole through UpdateTarget. Unbind removes those handlers before unbinding the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Prometheus.Binding.Core;
using Prometheus.TypeUtility;
using Prometheus.Binding.Validation;
using Prometheus.Binding.Validation.Rules;

namespace Prometheus.Binding.ReadOnly
{
    [System.Windows.Markup.ContentProperty("BindingWrappers")]
    public class proMultiBinding : proReadOnlyBinding
    {
        #region Constructor

        public proMultiBinding()
            : this(null)
        {
        }

        public proMultiBinding(string elementPropertyPath)
            : base(elementPropertyPath, null)
        {
            // The wrappers list starts empty, with capacity for two, and is filled from XAML
            // content through the ContentProperty attribute.
            BindingWrappers = new List<jBindingWrapper>(2);
            // Bindings projects each wrapper's Binding with a cast to proReadOnlyBinding, so a
            // wrapper holding any other binding type fails that cast.
            Bindings = new ListWrapper<proReadOnlyBinding, jBindingWrapper>(BindingWrappers, input => (proReadOnlyBinding)input.Binding);
        }

        #endregion //Constructor

        #region Public Properties

        public IMultiConverter MultiConverter { get; set; }

        public IEnumerable<proReadOnlyBinding> Bindings { get; private set; }

        public List<jBindingWrapper> BindingWrappers { get; set; }

        #endregion //Public Properties

        #region Override Properties

        /// <summary>
        /// Ensures that all child proReadOnlyBindings will  __UIElement proerty is set as well
        /// </summary>
        public override FrameworkElement UIElement
        {
            get
            {
                return base.UIElement;
            }
            // Children receive the element before this binding's own setter runs, so all of them
            // share the same UIElement.
            internal set
            {
                foreach (var b in Bindings)
                {
                    b.UIElement = value;
                }

                base.UIElement = value;
            }
        }

        #endregion //Override Properties

        #region Override Methods

        /// <summary>
        /// Calls IMultiConverter.Convert methods to get the value other controls want
        /// </summary>
        /// <returns></returns>
        public override object GetValueForTarget()
        {
            // A missing MultiConverter is reported only when a value is first needed, not when the
            // binding is declared.
            if (MultiConverter == null)
                throw new InvalidOperationException("You must provide value for MultiConverter");

            // multiCalc return object[] of all child converted values
            object[] multiCalc = Bindings.Select(b => b.GetValueForTarget()).ToArray();
            // call user impelemented MultiConverter method 
            return MultiConverter.Convert(multiCalc);
        }

        /// <summary>
        /// Impelemnetation of jBindingBase::Unbind
        /// </summary>
        internal override void Unbind()
        {
            // Handlers are detached before each child unbinds, so a child's final FromData cannot
            // trigger UpdateTarget on this binding.
            foreach (var b in Bindings)
            {
                b.FromDataProcessed -= UpdateOnChildrenDataContextChanged;
                b.Unbind();
            }

            // Once the children are unbound, this binding runs its own FromData a single time.
            FromData();
        }

        /// <summary>
        /// Impelemnetation of jBindingBase::Bind
        /// </summary>
        public override void Bind()
        {
            foreach (var b in Bindings)
            {
                // Each child's path is replaced with text that names no property. As the text
                // itself says, this keeps the child's FromData from bringing a value, so the child
                // only supplies values through GetValueForTarget.
                b.ElementPropertyPath = "The path does not exist. So binding cannot bring the value by FromData call";
                // C# events allow the same handler to be added more than once. Calling Bind twice
                // without Unbind would therefore run UpdateTarget twice for each child change.
                b.FromDataProcessed += UpdateOnChildrenDataContextChanged;
                b.Bind();
            }

            // After all children are bound, FromData runs once for the combined binding.
            FromData();
        }

        #endregion //Override Methods

        #region Private Methods

        /// <summary>
        /// The event payload is ignored, and the target is recomputed from all children.
        /// </summary>
        private void UpdateOnChildrenDataContextChanged(object o, GenericEventArgs<object> genericEventArgs)
        {
            UpdateTarget();
        }

        #endregion
    }
}
