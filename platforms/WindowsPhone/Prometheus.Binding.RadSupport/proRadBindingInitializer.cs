using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Prometheus.Binding.Core;
using Prometheus.TypeUtility;
using Telerik.Windows.Controls;

namespace Prometheus.Binding.RadSupport {
	/// <summary>
	/// Extends the binding initialization to support telerik controls
	/// </summary>
	public static class proRadBindingInitializer {
		/// <summary>
		/// Initialize the RadPrometheus Extension
		/// </summary>
		public static void Initialize() {
			// Default paths are registered before the init hooks, matching the order in which a
			// binding resolves its path and then attaches its handlers. Every registration passes
			// true as the second argument.
			RegisterDefaultProperties();
			RegisterBindingInitialization();
		}

		/// <summary>
		/// Registers the default properties for specified telerik controls
		/// </summary>
		private static void RegisterDefaultProperties() {
			// Each entry names the property a binding uses when no path is given. The name must
			// match a real property on the control, since it is passed as a string and not checked
			// here.
			jBindingBase.RegisterDefaultElementPropertyPath<RadDatePicker>("Value", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadAutoCompleteBox>("Text", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadBusyIndicator>("IsRunning", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadCalendar>("SelectedValue", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadDateSelector>("SelectedValue", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadDataBoundListBox>("SelectedValue", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadListPicker>("SelectedItem", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadNumericUpDown>("Value", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadRating>("Value", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadTextBox>("Text", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadTimePicker>("Value", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadTimeSelector>("SelectedValue", true);
			jBindingBase.RegisterDefaultElementPropertyPath<RadToggleSwitch>("IsChecked", true);
		}

		/// <summary>
		/// Registers the specialized binding inits
		/// </summary>
		private static void RegisterBindingInitialization() {
			jBindingBase.RegisterControlForBindingInitialization<RadToggleSwitch>(RadToggleSwitchBindingInit, true);
			jBindingBase.RegisterControlForBindingInitialization<RadTextBox>(RadTextBoxBindingInit, true);
			jBindingBase.RegisterControlForBindingInitialization<RadRating>(RadRatingBindingInit, true);
			// RadSelector is wired through the same SelectorOnSelectionChanged handler, so its
			// write-back follows the SelectedValue rule in that handler.
			jBindingBase.RegisterControlForBindingInitialization<RadSelector>(RadSelectorBindingInit, true);
			jBindingBase.RegisterControlForBindingInitialization<RadDateSelector>(RadDateSelectorBindingInit, true);
			jBindingBase.RegisterControlForBindingInitialization<RadAutoCompleteBox>(RadAutoCompleteBindingInit, true);
			jBindingBase.RegisterControlForBindingInitialization<RadDatePicker>(RadDatePickerBindingInit, true);
			jBindingBase.RegisterControlForBindingInitialization<RadCalendar>(RadCalendarBindingInit, true);
			jBindingBase.RegisterControlForBindingInitialization<PasswordBox>(PasswordBoxBindingInit, true);
			// Selector is the base for many list controls, so this entry covers any selector
			// without a more specific registration, including standard ones. It shares
			// SelectorOnSelectionChanged with the RadSelector entry above.
			jBindingBase.RegisterControlForBindingInitialization<Selector>(SelectorBindingInit, true);
		}

		/// <summary>
		/// No registration in this class subscribes this handler or PasswordBoxOnPasswordChanged's
		/// counterpart for RadCalendar. The calendar is hooked through SelectedValueChanged
		/// instead.
		/// </summary>
		private static void RadCalendarOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs) {
			UpdateRelatedBindings(sender);
		}

		private static void PasswordBoxOnPasswordChanged(object sender, RoutedEventArgs routedEventArgs) {
			UpdateRelatedBindings(sender);
		}

		#region Eventhandling

		private static void ToggleSwitchOnCheckedChanged(object sender, CheckedChangedEventArgs checkedChangedEventArgs) {
			UpdateRelatedBindings(sender);
		}

		private static void RadTextBoxOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs) {
			UpdateRelatedBindings(sender);
		}

		private static void RadRatingOnValueChanged(object sender, ValueChangedEventArgs<object> valueChangedEventArgs) {
			UpdateRelatedBindings(sender);
		}

		/// <summary>
		/// The selector reports DateTime values, and the handler ignores the arguments and reads
		/// the control's current value through its bindings.
		/// </summary>
		private static void DateSelectorOnSelectedValueChanged(object sender, ValueChangedEventArgs<DateTime> args) {
			UpdateRelatedBindings(sender);
		}

		private static void RadCalendarOnSelectedValueChanged(object sender, ValueChangedEventArgs<object> e) {
			UpdateRelatedBindings(sender);
		}

		private static void AutoCompleteBoxOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			UpdateRelatedBindings(sender);
		}

		private static void RadDatePickerOnValueChanged(object sender, ValueChangedEventArgs<object> args) {
			UpdateRelatedBindings(sender);
		}
		#endregion

		/// <summary>
		/// Trigger updating source by the binding of the element that invoked
		/// </summary>
		/// <param name="sender">Element that invokes the update</param>
		private static void UpdateRelatedBindings(object sender) {
			// The sender is cast to UIElement, so only controls raising events as themselves are
			// valid here. Every binding attached to the element is refreshed, not just the one
			// that registered the handler. With no bindings the loop does nothing.
			jBindingBase[] bindings = proForm.GetBindingsByElement((UIElement)sender);
			foreach (jBindingBase binding in bindings)
				binding.UpdateSource();
		}

		/// <summary>
		/// Binds the CheckedChanged event to update source
		/// </summary>
		/// <param name="element">Binding element</param>
		/// <param name="isInitializing">Is initialization active</param>
		/// <param name="binding">Processed binding</param>
		private static void RadToggleSwitchBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			// The cast throws if a registration pairs this init with another control type. The
			// same holds for every init method below.
			var toggleSwitch = (RadToggleSwitch)element;
			// Called with true when a binding is set up and with false when it is torn down.
			// Removing the same static handler keeps one subscription per element, so repeated
			// init and teardown pairs do not stack handlers.
			if (isInitializing)
				toggleSwitch.CheckedChanged += ToggleSwitchOnCheckedChanged;
			else
				toggleSwitch.CheckedChanged -= ToggleSwitchOnCheckedChanged;
		}

		private static void RadTextBoxBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var textBox = (RadTextBox)element;
			if (isInitializing)
				textBox.TextChanged += RadTextBoxOnTextChanged;
			else
				textBox.TextChanged -= RadTextBoxOnTextChanged;
		}

		private static void RadRatingBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var radRating = (RadRating)element;
			if (isInitializing)
				radRating.ValueChanged += RadRatingOnValueChanged;
			else
				radRating.ValueChanged -= RadRatingOnValueChanged;
		}

		private static void RadDateSelectorBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var dateSelector = (RadDateSelector)element;
			if (isInitializing)
				dateSelector.SelectedValueChanged += DateSelectorOnSelectedValueChanged;
			else
				dateSelector.SelectedValueChanged -= DateSelectorOnSelectedValueChanged;
		}

		private static void RadSelectorBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var selector = (Selector)element;
			if (isInitializing)
				selector.SelectionChanged += SelectorOnSelectionChanged;
			else
				selector.SelectionChanged -= SelectorOnSelectionChanged;
		}

		/// <summary>
		/// Binds the PropertyChanged event to update source
		/// </summary>
		/// <param name="element">Binding element</param>
		/// <param name="isInitializing">Is initialization active</param>
		/// <param name="binding">Processed binding</param>
		private static void RadAutoCompleteBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var box = (RadAutoCompleteBox)element;
			// PropertyChanged fires for any property of the box, not just Text, so every property
			// change pushes the value back to the data.
			if (isInitializing)
				box.PropertyChanged += AutoCompleteBoxOnPropertyChanged;
			else
				box.PropertyChanged -= AutoCompleteBoxOnPropertyChanged;
		}

		/// <summary>
		/// Binds the ValueChanged event to update source
		/// </summary>
		/// <param name="element">Binding element</param>
		/// <param name="isInitializing">Is initialization active</param>
		/// <param name="binding">Processed binding</param>
		private static void RadDatePickerBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var datePicker = (RadDatePicker)element;
			if (isInitializing)
				datePicker.ValueChanged += RadDatePickerOnValueChanged;
			else
				datePicker.ValueChanged -= RadDatePickerOnValueChanged;
		}

		/// <summary>
		/// Binds the SelectedValueChanged event to update source
		/// </summary>
		/// <param name="element">Binding element</param>
		/// <param name="isInitializing">Is initialization active</param>
		/// <param name="binding">Processed binding</param>
		private static void RadCalendarBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var calendar = (RadCalendar)element;
			if (isInitializing)
				calendar.SelectedValueChanged += RadCalendarOnSelectedValueChanged;
			else
				calendar.SelectedValueChanged -= RadCalendarOnSelectedValueChanged;
		}

		/// <summary>
		/// Binds the PasswordChanged event to update source
		/// </summary>
		/// <param name="element">Binding element</param>
		/// <param name="isInitializing">Is initialization active</param>
		/// <param name="binding">Processed binding</param>
		private static void PasswordBoxBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var passwordBox = (PasswordBox)element;
			// PasswordBox exposes Password as a plain property, so edits reach the data only
			// through this PasswordChanged hook.
			if (isInitializing)
				passwordBox.PasswordChanged += PasswordBoxOnPasswordChanged;
			else
				passwordBox.PasswordChanged -= PasswordBoxOnPasswordChanged;
		}

		/// <summary>
		/// Binds the SelectionChanged event to update source
		/// </summary>
		/// <param name="element">Binding element</param>
		/// <param name="isInitializing">Is initialization active</param>
		/// <param name="binding">Processed binding</param>
		private static void SelectorBindingInit(UIElement element, bool isInitializing, jBindingBase binding) {
			var selector = (Selector)element;
			if (isInitializing)
				selector.SelectionChanged += SelectorOnSelectionChanged;
			else
				selector.SelectionChanged -= SelectorOnSelectionChanged;
		}

		/// <summary>
		/// Handles the SelectionChanged event of a selector to update the source of related selectors
		/// </summary>
		/// <param name="sender">Selector</param>
		/// <param name="e">SelectionChanged arguments</param>
		private static void SelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e) {
			try {
				var selector = (Selector)sender;
				// Reads the selected item's SelectedValuePath member as the value, since a
				// Selector raises the change before callers can rely on SelectedValue being
				// current. When nothing was added (selection cleared), indexing AddedItems throws
				// and the handler returns without touching any binding, so clearing a selection
				// never writes back.
				object value = e.AddedItems[0].GetProperty(selector.SelectedValuePath);
				jBindingBase[] bindings = proForm.GetBindingsByElement(selector);
				foreach (jBindingBase binding in bindings) {
					// Bindings on SelectedValue receive the value read above directly. Any other
					// path, such as SelectedItem, pulls the control's current property through
					// UpdateSource. Renaming the registered default path would silently route it
					// to the second branch.
					if (binding.Path == "SelectedValue")
						binding.ProcessValueToData(value);
					else
						binding.UpdateSource();
				}
			} catch (IndexOutOfRangeException ) {
			} catch (ArgumentOutOfRangeException ) {
			}


		}
	}
}
