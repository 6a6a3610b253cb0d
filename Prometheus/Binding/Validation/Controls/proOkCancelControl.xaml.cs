/*
 * A dialog footer with OK and Cancel buttons and an embedded error block named errorBox.
 * BaseControl, BaseControlName and BindingGroupName pass straight through to errorBox, so the
 * footer shows the first validation error of the chosen form. Button clicks are raised again as
 * the OkClicked and CancelClicked events with empty arguments. The remaining properties read and
 * write the buttons' content, enabled state and visibility directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Prometheus.Binding.Validation.Controls;

namespace Prometheus.Binding.Validation.Controls
{
    /// <summary>
    /// Interaction logic for proOkCancelControl.xaml
    /// </summary>
    public partial class proOkCancelControl : UserControl
    {
        public proOkCancelControl()
        {
            InitializeComponent();
        }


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

        private void InvokeOkClicked(EventArgs e)
        {
            // The handler list is copied before the null check, so a handler removed between the
            // check and the call cannot cause a null invocation.
            var okClicked = OkClicked;
            if (okClicked == null) return;
            okClicked(this, e);
        }

        public event EventHandler CancelClicked;

        private void InvokeCancelClicked(EventArgs e)
        {
            var cancelClicked = CancelClicked;
            if (cancelClicked == null) return;
            cancelClicked(this, e);
        }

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

        /// <summary>
        /// Only the enabled state can be set for OK. Cancel has no matching property here.
        /// </summary>
        public bool OkIsEnabled
        {
            get { return okButton.IsEnabled; }
            set { okButton.IsEnabled = value; }
        }

        /// <summary>
        /// False collapses the button so it takes no layout space. The getter reports false for
        /// both Hidden and Collapsed.
        /// </summary>
        public bool OkIsVisible
        {
            get { return okButton.Visibility == Visibility.Visible; }
            set { okButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool CancelIsVisible
        {
            get { return cancelButton.Visibility == Visibility.Visible; }
            set { cancelButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
