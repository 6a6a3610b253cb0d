/*
 * Hooks the selection-change events of RadCalendar and Selector controls so that bindings attached
 * to them push values back to their sources when the selection changes. Initialize registers one
 * callback per control type with jBindingBase. Each callback adds its handler when isInitializing
 * is true and removes it otherwise. The handlers find the sender's bindings through
 * proForm.GetBindingsByElement.
 */
using System;
using Prometheus.Binding.Core;
using Prometheus.TypeUtility;
using Telerik.Windows.Controls;

namespace Prometheus.Binding.RadSupport
{
    public static class proRadBindingInitializer
    {
        public static void Initialize()
        {
            RegisterBindingInitialization();
        }

        private static void RegisterBindingInitialization()
        {
            // The handlers are static methods, so subscribing and unsubscribing refer to the same
            // method and target, and the removal undoes the earlier subscription.
            jBindingBase.RegisterControlForBindingInitialization<RadCalendar>((element, isInitializing, binding) =>
            {
                var calendar = (RadCalendar) element;

                if(isInitializing)
                    calendar.SelectionChanged += RadCalendarOnSelectionChanged;
                else 
                    calendar.SelectionChanged -= RadCalendarOnSelectionChanged;
            }, true);

            jBindingBase.RegisterControlForBindingInitialization<Selector>((element, isInitializing, binding) =>
            {
                var calendar = (Selector)element;

                if (isInitializing)
                    calendar.SelectionChanged += SelectorOnSelectionChanged;
                else
                    calendar.SelectionChanged -= SelectorOnSelectionChanged;
            }, true);
        }

        private static void RadCalendarOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            UpdateRelatedBindings(sender);
        }

        /// <summary>
        /// Calls UpdateSource on every binding found for the element, so each binding takes its
        /// value from the control's current state.
        /// </summary>
        private static void UpdateRelatedBindings(object sender)
        {
            var bindings = proForm.GetBindingsByElement((System.Windows.UIElement)sender);
            foreach (var binding in bindings)
            {
                binding.UpdateSource();
            }
        }

        private static void SelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var selector = (Selector)sender;
                // Only the first added item is read, at SelectedValuePath. For example, with path
                // "Id" and an added item whose Id is 5, selectedValue is 5.
                var selectedValue = TypeExpanderExtension.GetProperty(e.AddedItems[0], selector.SelectedValuePath);
                var bindings = proForm.GetBindingsByElement((System.Windows.UIElement)selector);
                foreach (var binding in bindings)
                {
                    // A binding on SelectedValue receives the value taken from the added item,
                    // while any other binding updates from the control.
                    if (binding.Path == "SelectedValue")
                        binding.ProcessValueToData(selectedValue);
                    else
                        binding.UpdateSource();
                }
            }
            catch (IndexOutOfRangeException)
            {}
        }
    }
}
