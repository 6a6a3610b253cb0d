using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prometheus.Binding.Core;

namespace Prometheus.Binding.Core
{
    /// <summary>
    /// The form all forms encapsulating binding logic must inherit form
    /// </summary>
    public class proFormBase : ContentControl
    {
        public proFormBase()
        {
            Unloaded+=OnUnloaded;
        }

        void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // no ned to clear event handler thanks to weak proerty
        }

        internal void KillAllBindings()
        {
            // The matches are copied to an array first, so BoundControls is not modified while it
            // is being enumerated.
            var boundControls = valriRixBase.BoundControls
                .Where(b => b.Key.ProFormBase == this)
                .ToArray();

            foreach (var bc in boundControls)
            {
                valriRixBase.BoundControls.Remove(bc.Key);
            }
        }

        /// <summary>
        /// BoundControls maps each binding to its element, and a binding belongs to the form set in
        /// its ProFormBase. Returns an array that callers may keep while bindings are removed.
        /// </summary>
        public IEnumerable<valriRixBase> GetjBindingByParentIsThis()
        {
            return valriRixBase.BoundControls
                .Where(bc => bc.Key.ProFormBase == this)
                .Select(bc => bc.Key)
                .ToArray();
        }

        public IEnumerable<valriRixBase> GetjBindingByParentIsThisAndBindingGroup(string bindingGroupName)
        {
            return valriRixBase.BoundControls
                .Where(bc => bc.Key.ProFormBase == this && bc.Key.BindingGroup == bindingGroupName)
                .Select(bc => bc.Key)
                .ToArray();
        }

        internal static void SetvalriRix(FrameworkElement element, valriRixBase bindingBase)
        {
            bindingBase.Follow(element);
        }

        /// <summary>
        /// When nothing matches, FirstOrDefault yields a default KeyValuePair, so the result is
        /// null. If an element has several bindings, only the first is returned.
        /// </summary>
        internal static valriRixBase GetvalriRix(FrameworkElement element)
        {
            return valriRixBase.BoundControls
                .FirstOrDefault(b => b.Value == element)
                .Key;
        }

        public void UpdateTarget()
        {
            foreach (var valriRixBase in GetjBindingByParentIsThis())
            {
                valriRixBase.UpdateTarget();
            }
        }

        public void UpdateTarget(string bindingGroupName)
        {
            foreach (var valriRixBase in GetjBindingByParentIsThisAndBindingGroup(bindingGroupName))
            {
                valriRixBase.UpdateTarget();
            }
        }

        /// <summary>
        /// Unlike GetvalriRix, this returns every binding attached to the element.
        /// </summary>
        public static valriRixBase[] GetBindingsByElement(UIElement element)
        {
            return valriRixBase.BoundControls
                .Where(bc => bc.Value == element)
                .Select(bc => bc.Key)
                .ToArray();
        }
    }
}
