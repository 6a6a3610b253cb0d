using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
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
			jBindingBase.RegisterControlForBindingInitialization<RadCalendar>(RadBindingInitialization, true);
			// Registering on Selector rather than ComboBox also covers ListBox, TabControl and
			// other selection controls.
			jBindingBase.RegisterControlForBindingInitialization<Selector>(ComboBoxInitialization, true);
		}

		private static void RadBindingInitialization(
			UIElement element,
			bool isInitializing,
			jBindingBase binding)
		{
			var radCalendar =  (RadCalendar)element;
			// The same handler serves both setup and teardown, so every attach has to be matched
			// by a detach or the form keeps getting updates from a released calendar.
			if (isInitializing)
			{
				radCalendar.SelectionChanged += RadCalendarOnSelectionChanged;
			}
			else
			{
				radCalendar.SelectionChanged -= RadCalendarOnSelectionChanged;
			}
		}

		private static void RadCalendarOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			UpdateRelatedBindings(sender);
		}

		private static void UpdateRelatedBindings(object sender)
		{
			// Every binding on the calendar is refreshed, whichever property it targets.
			var jBindings = proForm.GetBindingsByElement((UIElement)sender);
			foreach (var jBinding in jBindings)
			{
				jBinding.UpdateSource();
			}
		}

		private static void ComboBoxInitialization(
			UIElement element,
			bool isInitializing,
			jBindingBase binding)
		{
			var cbo = (Selector)element;
			if (isInitializing)
			{
				cbo.SelectionChanged += SelectorOnSelectionChanged;
			}
			else
			{
				cbo.SelectionChanged -= SelectorOnSelectionChanged;
			}
		}

		/// <summary>
		/// This code would not be needed if WPF ComboBox implemented UpdateSource
		/// through INotifyPropertyChanged.
		/// </summary>
		private static void SelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				var cbo = (Selector)sender;
				// Only the first added item is read, so a multi-item change forwards just that one
				// value.
				var selectedValue = e.AddedItems[0].GetProperty(cbo.SelectedValuePath);
				var jBindings = proForm.GetBindingsByElement(cbo);
				foreach (var jBinding in jBindings)
				{
					// A binding on SelectedValue gets the value read from the added item directly;
					// any other binding path pulls its value from the control via UpdateSource.
					if (jBinding.Path == "SelectedValue")
					{
						jBinding.ProcessValueToData(selectedValue);
					}
					else
					{
						jBinding.UpdateSource();
					}
				}
			}
			catch (System.IndexOutOfRangeException)
			{
				// There is a bug in WPF which causes e.AddedItems[0] to try to get a value that
				// is not yet initialized. 
				// DON'T DO ANYTHING with the exception. This will only happen the first time
				// the combobox is initialized, and nothing needs to be done as a result.
			}
		}
	}
}
