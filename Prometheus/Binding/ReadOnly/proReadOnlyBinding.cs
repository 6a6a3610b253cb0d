/*
 * Carries values one way, from the DataContext into the element. ToData does nothing, so element
 * edits are never written back. FromData reads Path from the element's DataContext and passes it
 * through the converter. It then casts the value to the target property type, sets it, and raises
 * FromDataProcessed. Finally it refreshes other bindings of the same form and BindingGroup whose
 * UpdateGroupMode asks for that.
 */
using System;
using Prometheus.Binding.Core;
using Prometheus.TypeUtility;
using Prometheus.UIUtility;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Prometheus.Binding.ReadOnly
{
    [ContentProperty("Converter")]
    public class proReadOnlyBinding : proConvertableBinding
    {
        /// <summary>
        /// Empty paths let the element type choose ElementPropertyPath when UIElement is assigned.
        /// </summary>
        public proReadOnlyBinding()
            : this(string.Empty, string.Empty)
        {
        }

        public proReadOnlyBinding(string elementPropertyPath)
            : this(elementPropertyPath, string.Empty)
        {
        }

        public proReadOnlyBinding(string elementPropertyPath, string dataContextPropertyPath)
            : base(elementPropertyPath, dataContextPropertyPath)
        {
        }

        protected override void FromData()
        {
            object dataValue;
            try
            {
                // A missing DataContext arrives here as SomethingInvalidException and leaves the
                // element unchanged.
                dataValue = GetValueForTarget();
            }
            catch (SomethingInvalidException)
            {
                return;
            }
            SetValueToTarget(dataValue);
        }

        protected override void ToData()
        {

        }

        public GroupUpdateMode UpdateGroupMode { get; set; }

        public virtual void SetValueToTarget(object dataValue)
        {
            if (uiElement != null)
            {
                try
                {
                    // A null for TextBox Text becomes an empty string before conversion. Any null
                    // left after conversion becomes an empty string for TextBlock and TextBox
                    // Text.
                    if (UIElement is TextBox && ElementPropertyPath == "Text" && dataValue == null)
                        dataValue = string.Empty;
                    dataValue = dataValue.CastOrConvert(TargetType);
                }

                catch (SomethingInvalidException)
                {
                    throw new InvalidOperationException();
                }
                if ((UIElement is TextBlock || UIElement is TextBox) && ElementPropertyPath == "Text" && dataValue == null)
                {
                    dataValue = string.Empty;
                }
                try
                {
                    // An InvalidOperationException from setting the property is swallowed. The
                    // event and the group refresh below still run with the value.
                    uiElement.SetProperty(ElementPropertyPath, dataValue);
                }
                catch (System.InvalidOperationException)
                {
                }
                try
                {
                    // Exceptions from FromDataProcessed handlers or from group refreshes come back
                    // wrapped in a plain Exception.
                    SetTargetValueChanged(dataValue);
                }
                catch (Exception e)
                {
                    throw new Exception("Exception occured during FromDataProcessed call. See innerException", e);
                }
            }
        }

        protected void SetTargetValueChanged(object dataValue)
        {
            InvokeTargetValueChanged(dataValue);
            if (ProFormBase != null)
            {
                // Other bindings in the same form and BindingGroup are refreshed only if they are
                // proReadOnlyBinding with UpdateTargetWhenGroupFromData or Both. The array
                // snapshot fixes the set before any refresh runs, and the current binding is
                // skipped.
                var bindings = ProFormBase.GetjBindingByParentIsThisAndBindingGroup(BindingGroup)
                    .Where(b => b is proReadOnlyBinding
                        && (((proReadOnlyBinding)b).UpdateGroupMode == GroupUpdateMode.UpdateTargetWhenGroupFromData
                        || ((proReadOnlyBinding)b).UpdateGroupMode == GroupUpdateMode.Both)).ToArray();
                foreach (var binding in bindings)
                {
                    if (!ReferenceEquals(binding, this))
                        binding.UpdateTarget();
                }
            }
        }

        public event EventHandler<GenericEventArgs<object>> FromDataProcessed;

        public void InvokeTargetValueChanged(object val)
        {
            var h = FromDataProcessed;
            if (h != null) h(this, new GenericEventArgs<object>(val));
        }

        public virtual object GetValueForTarget()
        {
            // No element gives null, and a null DataContext throws so FromData can skip. A
            // DataContext without the Path property also gives null, which SetValueToTarget then
            // writes. The value is read from uiElement.DataContext directly, not from
            // CurrentDataContext.
            if (uiElement != null)
            {
                if (uiElement.DataContext == null)
                    throw new SomethingInvalidException();
                if (uiElement.DataContext.HasProperty(Path))
                {
                    return Convert(uiElement.DataContext.GetProperty(Path));
                }
            }
            return null;
        }
    }
}
