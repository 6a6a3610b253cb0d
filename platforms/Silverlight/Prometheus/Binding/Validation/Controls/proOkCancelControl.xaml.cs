/*
 * A pair of OK and Cancel buttons with an error box: the form-related properties are forwarded to
 * errorBox, the button clicks are raised again as OkClicked and CancelClicked with this control as
 * sender, and the remaining properties read and write the buttons' content, enabled state and
 * visibility directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prometheus.Binding.Validation.Controls
{
    public partial class proOkCancelControl
    {
        public proOkCancelControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No value is kept here; getting or setting goes straight to errorBox, so its rules on
        /// when binding happens apply.
        /// </summary>
        public proForm BaseControl
        {
            get { return errorBox.BaseControl; }
            set { errorBox.BaseControl = value; }
        }

        public string BaseControlName
        {
            get { return errorBox.BaseControlName; }
            set { errorBox.BaseControlName = value; }
        }

        public string BindingGroupName
        {
            get { return errorBox.BindingGroupName; }
            set { errorBox.BindingGroupName = value; }
        }

        private void dialogOk_Clicked(object sender, RoutedEventArgs e)
        {
            InvokeOkClicked(EventArgs.Empty);
        }

        private void dialogCancel_Clicked(object sender, RoutedEventArgs e)
        {
            InvokeCancelClicked(EventArgs.Empty);
        }

        public event EventHandler OkClicked;

        /// <summary>
        /// The null check lets a click with no subscriber do nothing.
        /// </summary>
        private void InvokeOkClicked(EventArgs e)
        {
            if (OkClicked != null)
                OkClicked(this, e);
        }

        public event EventHandler CancelClicked;

        private void InvokeCancelClicked(EventArgs e)
        {
            if (CancelClicked != null)
                CancelClicked(this, e);
        }

        #region Свойства

        /// <summary>
        /// Any object can be given, as for a button's Content, such as a string or another element.
        /// </summary>
        public object OkContent
        {
            get { return okButton.Content; }
            set { okButton.Content = value; }
        }

        public object CancelContent
        {
            get { return cancelButton.Content; }
            set { cancelButton.Content = value; }
        }

        public bool OkIsEnabled
        {
            get { return okButton.IsEnabled; }
            set { okButton.IsEnabled = value; }
        }

        /// <summary>
        /// Visible maps to true and Collapsed to false; setting false collapses the button so it
        /// takes no layout space.
        /// </summary>
        public bool OkIsVisible
        {
            get { return okButton.Visibility == Visibility.Visible; }
            set { okButton.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool CancelIsVisible
        {
            get { return cancelButton.Visibility == Visibility.Visible; }
            set { cancelButton.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed; }
        }

        #endregion
    }
}
