using System;
using Windows.UI.Xaml.Markup;
using Prometheus.Binding.ReadOnly;

namespace Prometheus.Binding.Core
{
    /// <summary>
    /// This comonent allows you to bind multiple controls with shared settings. User only sets UIElement property path and <see cref="proReadOnlyBinding"/> instance wrapped in some 
    /// implementation of <see cref="IjBinding"/>.
    /// </summary>
    [ContentProperty(Name = "BindingWrappers")]
    public class jBindingCollection : proMultiBinding
    {
        /// <summary>
        /// This method must be overriden for our <see cref="FromData"/> use. Using explicit <see cref="InvalidOperationException"/> just 
        /// to show, it cannot be called.
        /// </summary>
        protected override void FromData()
        {
            // A collection only carries bindings that are attached one by one to the element, so
            // it never moves data itself.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// This method must be overriden for our <see cref="ToData"/> use. Using explicit <see cref="InvalidOperationException"/> just 
        /// to show, it cannot be called.
        /// </summary>
        protected override void ToData()
        {
            // Same as FromData: data moves through the contained bindings only.
            throw new InvalidOperationException();
        }
    }
}
