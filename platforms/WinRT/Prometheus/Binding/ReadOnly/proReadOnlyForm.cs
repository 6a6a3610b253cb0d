using System;
using Prometheus.Binding.Core;
using System.Linq;
using Windows.UI.Xaml;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Form which handles only one way binding. Form always notifies only UIElement properties of data changes.
    /// </summary>
    public class proReadOnlyForm : proFormBase
    {
        internal new static void SetvalriRix(FrameworkElement element, valriRixBase bindingBase)
        {
            // A collection is never attached itself; each of its bindings is attached to the same
            // element, which is why its FromData and ToData can throw.
            if (bindingBase is valriRixCollection)
            {
                valriRixCollection collection = (valriRixCollection)bindingBase;

                proReadOnlyBinding binding;
                foreach (var item in collection.Bindings)
                {
                    binding = item;
                    // This is not supported.
                    if (binding is valriRixCollection)
                        throw new InvalidOperationException("valriRixCollection can not contain another collection of type jBindingBase");

                    proFormBase.SetvalriRix(element, binding);
                }
            }
            else
            {
                proFormBase.SetvalriRix(element, bindingBase);
            }
        }

        internal new static valriRixBase GetvalriRix(FrameworkElement element)
        {
            // Only the first binding registered for the element is returned, or null when there is
            // none.
            return valriRixBase.BoundControls.FirstOrDefault(b => b.Value == element).Key;
        }
    }
}
