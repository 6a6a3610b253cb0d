/*
 * Attaches bindings to an element for one-way forms, splitting a jBindingCollection into its
 * contained bindings so each one is handed to proFormBase.SetjBinding for the same element; the
 * lookup returns the first binding registered for an element.
 */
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
        internal new static void SetjBinding(FrameworkElement element, jBindingBase bindingBase)
        {
            // Nested collections are rejected, so expansion goes only one level deep.
            if (bindingBase is jBindingCollection)
            {
                jBindingCollection collection = (jBindingCollection)bindingBase;

                foreach (var binding in collection.Bindings)
                {
                    // This is not supported.
                    if (binding is jBindingCollection)
                        throw new InvalidOperationException("jBindingCollection can not contain another collection of type jBindingBase");

                    proFormBase.SetjBinding(element, binding);
                }
            }
            else
            {
                proFormBase.SetjBinding(element, bindingBase);
            }
        }

        internal new static jBindingBase GetjBinding(FrameworkElement element)
        {
            // When no binding targets the element, FirstOrDefault yields a default pair whose Key
            // is null, so null is returned.
            return jBindingBase.BoundControls.FirstOrDefault(b => b.Value == element).Key;
        }
    }
}
