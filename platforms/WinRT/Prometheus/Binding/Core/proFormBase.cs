using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Prometheus.TypeUtility;
using System.Linq;

namespace Prometheus.Binding.Core
{
    /// <summary>
    /// This class syncs up changes between V (Vital / View) and VM (ViewModel) of the MVVM design pattern. You can use multiple instances of 
    /// this class on the same page, but it's strongly recommended to reuse at lease one instance on multiple pages.
    /// </summary>
    /// <remarks>
    /// Implementation itself doesn't know about its attached proprty jBinding or its companion jBindingGroup. It also cannot access 
    /// the methods of <see cref="jBindingBase"/> which are instanced to specific element, this class is usefull only to work with 
    /// dictionaries.
    /// </remarks>
    public class proFormBase : ContentControl
    {
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        { }

        /// <summary>
        /// The matches are copied to an array before removal because BoundControls cannot be
        /// changed while it is being enumerated.
        /// </summary>
        internal void KillAllBindings()
        {
            // GetjBindingByParentIsThis can't be used as it's not 100% same functionality
            var ary = jBindingBase.BoundControls.Where(b => b.Key.ProFormBase == this).ToArray();
            foreach (var pair in ary)
                jBindingBase.BoundControls.Remove(pair.Key);
        }

        /// <summary>
        /// Gets all jBindings, which are bound to this instance of jForm and target this jForm as parent.
        /// This method actually brings jFromBase object back from jBindingBase.ProFormBase.
        /// </summary>
        public IEnumerable<jBindingBase> GetjBindingByParentIsThis()
        {
            // Results are snapshotted so callers can update or unbind bindings while iterating
            // without touching the shared BoundControls.
            jBindingBase[] bindings = (from bc in jBindingBase.BoundControls
                                         where bc.Key.ProFormBase == this
                                         select bc.Key).ToArray();
            return bindings;
        }

        /// <summary>
        /// Gets all jBindings, which are bound to this instance of jForm and target this jForm as parent
        /// and are groupped by same <paramref name="bindingGroupName"/>.
        /// </summary>
        /// <param name="bindingGroupName">The name of binding group name.</param>
        public IEnumerable<jBindingBase> GetjBindingByParentIsThisAndBindingGroup(string bindingGroupName)
        {
            // A null group name matches only bindings whose BindingGroup is also null, not all
            // bindings.
            jBindingBase[] bindings = (from bc in jBindingBase.BoundControls
                                         where bc.Key.ProFormBase == this && bc.Key.BindingGroup == bindingGroupName
                                         select bc.Key).ToArray();
            return bindings;
        }

        /// <summary>
        /// Sets the binding.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="bindingBase">The binding base.</param>
        internal static void SetjBinding(FrameworkElement element, jBindingBase bindingBase)
        {
            // The binding attaches itself; the form only forwards the element.
            bindingBase.Follow(element);
        }

        /// <summary>
        /// Gets the binding.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        internal static jBindingBase GetjBinding(FrameworkElement element)
        {
            // When several bindings share the element only the first match is returned; with none,
            // Key of the default pair is null.
            return jBindingBase.BoundControls.FirstOrDefault(b => b.Value == element).Key;
        }

        // Notification Section        

        /// <summary>
        /// Causes all <see cref="jBinding"/> instances which are bound to controls in the form to query 
        /// their properties and update TargetType of jui controls.
        /// </summary>
        public void UpdateTarget()
        {
            // Every binding whose form is this instance is refreshed, whatever its group.
            foreach (jBindingBase jBinding in GetjBindingByParentIsThis())
            {
                jBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Causes all <see cref="jBinding"/> instances which are bound to controls in the form to query their 
        /// properties and update TargetType of jui controls.
        /// </summary>
        /// <param name="bindingGroupName">Name of the binding group.</param>
        public void UpdateTarget(string bindingGroupName)
        {
            foreach (jBindingBase jBinding in GetjBindingByParentIsThisAndBindingGroup(bindingGroupName))
            {
                jBinding.UpdateTarget();
            }
        }

        /// <summary>
        /// Gets the bindings by element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static jBindingBase[] GetBindingsByElement(UIElement element)
        {
            // Unlike GetjBinding, this returns every binding attached to the element, in
            // BoundControls order, or an empty array.
            jBindingBase[] bindings = (from bc in jBindingBase.BoundControls
                                         where bc.Value == element
                                         select bc.Key).ToArray();
            return bindings;
        }
    }
}
