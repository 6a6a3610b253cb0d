using System;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Markup;
using Prometheus.Binding.Core;
using Prometheus.TypeUtility;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// This is a one-way <see cref="proReadOnlyBinding"/> component which monitors property changes on backing UI element only.
    /// </summary>
    [ContentProperty(Name = "Converter")]
    public class proReadOnlyBinding : proConvertableBinding
    {
        /// <summary>
        /// Occurs when <see cref="FromData"/> is called on this instance.
        /// </summary>
        public event EventHandler<GenericEventArgs<object>> FromDataProcessed;

        /// <summary>
        /// Initializes a new instance of the <see cref="proReadOnlyBinding"/> class.
        /// </summary>
        public proReadOnlyBinding()
            : this(string.Empty, string.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="proReadOnlyBinding"/> class.
        /// </summary>
        /// <param name="elementPropertyPath">The element property path.</param>
        public proReadOnlyBinding(string elementPropertyPath)
            : this(elementPropertyPath, string.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="proReadOnlyBinding"/> class.
        /// </summary>
        /// <param name="elementPropertyPath">The element property path.</param>
        /// <param name="dataContextPropertyPath">The data context property path.</param>
        public proReadOnlyBinding(string elementPropertyPath, string dataContextPropertyPath)
            : base(elementPropertyPath, dataContextPropertyPath)
        {
        }

        /// <inheritdoc/>
        protected override void FromData()
        {
            // The target is set only after a value was obtained; a missing data context leaves the
            // element untouched rather than clearing it.
            object v;
            try
            {
                // Throws SomethingInvalidException when the element has no data context yet, which
                // is treated as "try again later".
                v = GetValueForTarget();
            }
            catch (SomethingInvalidException)
            {
                // Value still not available.
                return;
            }

            SetValueToTarget(v);
        }

        /// <summary>
        /// No need to bind data to data context as this is a readonly binding.
        /// </summary>
        protected override void ToData()
        { }

        /// <summary>
        /// Gets or sets how this binding is updated when another binding of its group processes data.
        /// </summary>
        public GroupUpdateMode UpdateGroupMode { get; set; }

        /// <summary>
        /// Sets value built by data context to binded UI element
        /// </summary>
        /// <param name="dataValue">Value for UI element property</param>
        public virtual void SetValueToTarget(object dataValue)
        {
            // Without a bound element there is nothing to set and FromDataProcessed is not raised
            // either.
            if (uiElement != null)
            {
                // A null meant for TextBox.Text becomes an empty string before conversion so the
                // cast has a non-null value to work on.
                try
                {
                    // Cast / Convert value to match element property type.
                    if (UIElement is Windows.UI.Xaml.Controls.TextBox && ElementPropertyPath == "Text" && dataValue == null)
                        dataValue = "";
                    dataValue = dataValue.CastOrConvert(TargetType);
                }
                catch (SomethingInvalidException)
                {
                    // Conversion failures surface as InvalidOperationException, the same type the
                    // property setter failure below swallows.
                    throw new System.InvalidOperationException();
                }

                // When the target is a TextBlock then it can't accept null value so we set string.Empty as an option.
                if ((UIElement is Windows.UI.Xaml.Controls.TextBlock || UIElement is Windows.UI.Xaml.Controls.TextBox) && ElementPropertyPath == "Text" && dataValue == null)
                {
                    // CastOrConvert may still hand back null, so Text on a TextBlock or TextBox
                    // gets an empty string instead.
                    dataValue = string.Empty;
                }

                // Try to set value.
                try
                {
                    // A setter failure is ignored, but the group update and event below still run
                    // with the converted value.
                    uiElement.SetProperty(ElementPropertyPath, dataValue);
                }
                catch (InvalidOperationException)
                { }

                try
                {
                    // Any failure in event handlers or group updates is wrapped so callers can
                    // tell it came from notification, not from setting the property.
                    SetTargetValueChanged(dataValue);
                }
                catch (Exception ex)
                {
                    throw new Exception("Exception occured during FromDataProcessed call. See innerException", ex);
                }
            }
        }

        /// <summary>
        /// Update targets to pure .NET types and call <see cref="FromDataProcessed"/> method.
        /// </summary>
        /// <param name="dataValue">Value to set to target.</param>
        protected void SetTargetValueChanged(object dataValue)
        {
            // Start updating variables defined by user
            InvokeTargetValueChanged(dataValue);

            // Update all other bindings which are bound to underlaying jForm s FromData but are groupped to see other bindings in group
            if (ProFormBase != null)
            {
                // Only read-only bindings in the same form and group whose UpdateGroupMode asks
                // for updates on group FromData are refreshed.
                jBindingBase[] bindings = ProFormBase.GetjBindingByParentIsThisAndBindingGroup(BindingGroup)
                    .Where(b => (b is proReadOnlyBinding) && (((proReadOnlyBinding)b).UpdateGroupMode == GroupUpdateMode.UpdateTargetWhenGroupFromData || ((proReadOnlyBinding)b).UpdateGroupMode == GroupUpdateMode.Both))
                    .ToArray();
                // The array is materialised first, so bindings added or removed by an UpdateTarget
                // call do not disturb this loop.
                foreach (jBindingBase binding in bindings)
                {
                    // Skipping this binding keeps it from refreshing itself again and recursing.
                    if (binding != this)
                        binding.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Invokes the <see cref="FromDataProcessed"/> event. Useful for derived classes.
        /// </summary>
        /// <param name="val">The value.</param>
        public void InvokeTargetValueChanged(object val)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            EventHandler<GenericEventArgs<object>> eventHandler = FromDataProcessed;
            if (eventHandler != null)
            {
                eventHandler(this, new GenericEventArgs<object>(val));
            }
        }

        /// <summary>
        /// This is value using by V in MVVM design pattern to get data from data context.
        /// Returns value final value found in <see cref="Path"/>.
        /// How does actual update go?
        /// VM properties get the update first, then User interface.
        /// </summary>
        /// <returns>
        /// Final value found in <see cref="Path"/>.
        /// </returns>
        /// <exception cref="TypeUtility.SomethingInvalidException">Thrown when any value uses an invalid value.</exception>
        public virtual object GetValueForTarget()
        {
            // With no element, or a data context lacking Path, the result is null rather than an
            // exception.
            if (uiElement != null)
            {
                // A null data context is reported as not yet available so FromData can skip the
                // update.
                if (uiElement.DataContext == null)
                    throw new SomethingInvalidException();

                // If data context has path 
                if (uiElement.DataContext.HasProperty(Path))
                {
                    // Get the value.
                    object result = uiElement.DataContext.GetProperty(Path);
                    // The value read from Path passes through this binding's converter before it
                    // is cast to TargetType.
                    result = this.Convert(result);
                    return result;
                }
            }

            return null;
        }
    }
}
