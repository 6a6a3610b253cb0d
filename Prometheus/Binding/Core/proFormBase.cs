/*
 * Hosts forms that own jBindingBase instances, using the shared static jBindingBase.BoundControls
 * registry, whose keys are bindings and whose values are the bound elements. The instance queries
 * keep only entries whose binding's ProFormBase is this form, and can also filter by BindingGroup
 * name. Each query copies its result into an array, so callers can change the registry while they
 * loop. UpdateTarget forwards to each matching binding, and the static helpers look bindings up by
 * element or register one by having it follow an element.
 */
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
            // The matches are copied with ToArray before any removal, because removing from the
            // registry while enumerating it directly would invalidate the enumeration.
            var boundControls = jBindingBase.BoundControls
                .Where(b => b.Key.ProFormBase == this)
                .ToArray();

            foreach (var bc in boundControls)
            {
                jBindingBase.BoundControls.Remove(bc.Key);
            }
        }

        public IEnumerable<jBindingBase> GetjBindingByParentIsThis()
        {
            return jBindingBase.BoundControls
                .Where(bc => bc.Key.ProFormBase == this)
                .Select(bc => bc.Key)
                .ToArray();
        }

        /// <summary>
        /// The group name is compared with string ==, so the match is exact and case-sensitive.
        /// </summary>
        public IEnumerable<jBindingBase> GetjBindingByParentIsThisAndBindingGroup(string bindingGroupName)
        {
            return jBindingBase.BoundControls
                .Where(bc => bc.Key.ProFormBase == this && bc.Key.BindingGroup == bindingGroupName)
                .Select(bc => bc.Key)
                .ToArray();
        }

        internal static void SetjBinding(FrameworkElement element, jBindingBase bindingBase)
        {
            // Registration is left to the binding itself: Follow attaches it to the element.
            bindingBase.Follow(element);
        }

        internal static jBindingBase GetjBinding(FrameworkElement element)
        {
            return jBindingBase.BoundControls
                .FirstOrDefault(b => b.Value == element)
                .Key;
        }

        /// <summary>
        /// Refreshes every binding owned by this form, whatever its group.
        /// </summary>
        public void UpdateTarget()
        {
            foreach (var jBindingBase in GetjBindingByParentIsThis())
            {
                jBindingBase.UpdateTarget();
            }
        }

        public void UpdateTarget(string bindingGroupName)
        {
            foreach (var jBindingBase in GetjBindingByParentIsThisAndBindingGroup(bindingGroupName))
            {
                jBindingBase.UpdateTarget();
            }
        }

        /// <summary>
        /// Unlike GetjBinding, this returns every binding attached to the element.
        /// </summary>
        public static jBindingBase[] GetBindingsByElement(UIElement element)
        {
            return jBindingBase.BoundControls
                .Where(bc => bc.Value == element)
                .Select(bc => bc.Key)
                .ToArray();
        }
    }
}
