using System;
using System.Collections.Generic;
using System.Linq;
using Prometheus.Binding.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;
using Prometheus.TypeUtility;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// This component is not actualy <see cref="proReadOnlyBinding"/>, but rather uses its features. More specifically it binds multiple properties on single element
    /// and passes their types to <see cref="IMultiConverter"/>.
    /// </summary>
    [ContentProperty(Name = "BindingWrappers")]
    public class proMultiBinding : proReadOnlyBinding
    {
        /// <summary>
        /// Holds the converter that combines the values of all child bindings into one target
        /// value.
        /// </summary>
        private IMultiConverter _converter;
        private IEnumerable<proReadOnlyBinding> _jBindings;

        /// <summary>
        /// Initializes a new instance of the <see cref="proMultiBinding"/> class.
        /// </summary>
        public proMultiBinding()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="proMultiBinding"/> class.
        /// </summary>
        /// <param name="elementPropertyPath">The path to element property where the value is passed.</param>
        public proMultiBinding(string elementPropertyPath)
            : base(elementPropertyPath, null)
        {
            // BindingWrappers is the list XAML fills; Bindings is a view over it, so both always
            // show the same items.
            BindingWrappers = new List<jBindingWrapper>(2);
            // Each wrapper's Binding is cast to proReadOnlyBinding, so a wrapper holding another
            // binding type fails when Bindings is enumerated.
            Bindings = new ListWrapper<proReadOnlyBinding, jBindingWrapper>(BindingWrappers, input => (proReadOnlyBinding)input.Binding);
        }

        /// <summary>
        /// Gets or sets the multi converter.
        /// </summary>
        /// <value>The multi converter.</value>
        public IMultiConverter MultiConverter
        {
            get { return _converter; }
            set { _converter = value; }
        }

        /// <summary>
        /// This collection wraps the BindingWrappers collections and elements of type <see cref="proReadOnlyBinding"/>.
        /// </summary>
        public IEnumerable<proReadOnlyBinding> Bindings
        {
            get { return _jBindings; }
            private set { _jBindings = value; }
        }

        /// <summary>
        /// You set this collection from XAML. It's a key-value pair binding &lt;-&gt; property path to use for binding source property path on DataContext.
        /// </summary>
        public List<jBindingWrapper> BindingWrappers { get; set; }

        /// <summary>
        /// Gets or sets the target element.
        /// </summary>
        /// <value>The jui element.</value>
        /// <exception cref="System.ArgumentNullException">value</exception>
        /// <exception cref="System.InvalidOperationException">Cannot change controls while the binding is bound.</exception>
        public override FrameworkElement UIElement
        {
            get { return base.UIElement; }
            internal set
            {
                // Children receive the element before the base, so they are attached to the same
                // control this binding targets.
                foreach (var binding in Bindings)
                    binding.UIElement = value;
                base.UIElement = value;
            }
        }

        /// <summary>
        /// This is value using by V in MVVM design pattern to get data from data context.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">Thrown when <see cref="IMultiConverter"/> is not set.</exception>
        public override object GetValueForTarget()
        {
            // Unlike a plain read-only binding this always needs a converter, so binding without
            // one fails on the first FromData.
            if (MultiConverter == null)
                throw new InvalidOperationException("You must provide value for " + nameof(MultiConverter));

            // Values are passed to the converter in the same order as BindingWrappers; a child
            // with no data context throws SomethingInvalidException, which FromData catches.
            object[] values = Bindings.Select(b => b.GetValueForTarget()).ToArray();
            return MultiConverter.Convert(values);
        }

        internal override void Unbind()
        {
            // Handlers are detached before each child is unbound so no late child notification
            // triggers an update on this binding.
            foreach (var binding in Bindings)
            {
                binding.FromDataProcessed -= UpdateOnChildrenDataContextChanged;
                binding.Unbind();
            }
            // A final FromData runs after all children are unbound.
            FromData();
        }

        /// <inheritdoc />
        public override void Bind()
        {
            // Children are given a path that matches no element property so their own FromData
            // cannot write to the shared control; only the combined value is set.
            foreach (var binding in Bindings)
            {
                // This is internal binding so we disreguard the property set by user and we use irrelevant path.
                binding.ElementPropertyPath = "The path does not exist. So binding cannot bring the value by FromData call";
                // Subscribing before Bind means the FromData run during the child's Bind already
                // triggers a refresh of the combined value.
                binding.FromDataProcessed += UpdateOnChildrenDataContextChanged;
                binding.Bind();
            }
            // One combined pass after all children are bound sets the initial target value.
            FromData();
        }

        /// <summary>
        /// Any child reaching its target recomputes the whole combined value.
        /// </summary>
        private void UpdateOnChildrenDataContextChanged(object o, GenericEventArgs<object> genericEventArgs)
        {
            UpdateTarget();
        }
    }
}
