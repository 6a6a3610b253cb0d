using System;
using System.Linq;
using System.Windows;
using Prometheus.Binding.Core;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// This form provide no control to value. It just provide 
    /// UpdateTarget functionality to all controls binded to the ContentControl.
    /// It also managed binding visitor provideing visitor pattern for 
    /// jBinding types
    /// </summary>
    public class proReadOnlyForm : proFormBase
    {
        #region Internal Methods

        /// <summary>
        /// A collection is never registered itself. Each child is attached directly to the same
        /// element.
        /// </summary>
        internal static void SetjBinding(FrameworkElement element, jBindingBase bindingBase)
        {
            var collection = bindingBase as jBindingCollection;
            if (collection != null)
            {
                foreach (var subBinding in collection.Bindings)
                {
                    // Only one level of nesting is allowed. A collection inside a collection
                    // throws.
                    if (subBinding is jBindingCollection)
                        throw new InvalidOperationException("jBindingCollection can not contain another collection of type jBindingBase");

                    proFormBase.SetjBinding(element, subBinding);
                }
            }
            else
            {
                proFormBase.SetjBinding(element, bindingBase);
            }
        }

        /// <summary>
        /// Returns null when the element has no binding, and only the first binding when it has
        /// several.
        /// </summary>
        internal static jBindingBase GetjBinding(FrameworkElement element)
        {
            return jBindingBase.BoundControls
                .FirstOrDefault(b => b.Value == element)
                .Key;
        }

        #endregion //Internal Methods
    }
}
