/*
 * Shows the first validation error of a proValidationForm, filtered by BindingGroupName, in the
 * txt text block. On load it picks the form it watches: BaseControl first, then the element named
 * by BaseControlName, then the nearest ancestor proValidationForm. It subscribes to that form's
 * FirstErrorChanged and refreshes the text on each change. Before load the two setters only store
 * the new target. After load they unbind from the current form and bind to the new one. Unload
 * unsubscribes and clears the text.
 */
using Prometheus.Binding.Validation.Controls;
using Prometheus.UIUtility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Prometheus.TypeUtility;
namespace Prometheus.Binding.Validation.Controls
{
    /// <summary>
    /// Interaction logic for proErrorBlock.xaml
    /// </summary>
    public partial class proErrorBlock : UserControl
    {
        public string BindingGroupName { get; set; }
        /// <summary>
        /// Holds the form assigned through BaseControl. It stays null when the assigned proForm is
        /// not a proValidationForm.
        /// </summary>
        private proValidationForm _baseControl;
        /// <summary>
        /// The form currently subscribed to. Unbinding always uses this field, whichever property
        /// chose the form.
        /// </summary>
        private proValidationForm _boundControl;
        private string _baseControlName;

        public proErrorBlock()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += (sender, e) => UnbindToBaseControl(_boundControl);
        }

        /// <summary>
        /// Set on first load. From then on, changes to BaseControlName and BaseControl rebind at
        /// once instead of waiting for OnLoaded.
        /// </summary>
        private bool _isLoaded;
        public string BaseControlName
        {
            get { return _baseControlName; }
            set
            {
                if (_isLoaded)
                    UnbindToBaseControl(_boundControl);

                _baseControlName = value;

                // After load, a name that finds no proValidationForm leaves the block unbound. The
                // ancestor fallback runs only in OnLoaded.
                if (_isLoaded)
                    BindToBaseControl(FindName(_baseControlName) as proValidationForm);
            }
        }

        public proForm BaseControl
        {
            get { return (proForm)_baseControl; }
            set
            {
                if (_isLoaded)
                    UnbindToBaseControl(_boundControl);

                _baseControl = value as proValidationForm;

                if (_isLoaded)
                    BindToBaseControl(_baseControl);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _isLoaded = true;
            proValidationForm baseControl = null;

            if (!string.IsNullOrEmpty(BaseControlName))
                baseControl = (proValidationForm)FindName(BaseControlName);

            // An explicitly assigned BaseControl overrides a form found by name.
            if (BaseControl != null)
                baseControl = BaseControl;

            if (baseControl == null)
                baseControl = UIHelper.FindAncestor<proValidationForm>(this);

            BindToBaseControl(baseControl);
        }


        private void BindToBaseControl(proValidationForm baseControl)
        {
            // Recorded even when null, so a later unbind has nothing stale to detach.
            _boundControl = baseControl;
            if (baseControl != null)
            {
                baseControl.FirstErrorChanged += FirstErrorChanged;
                // Shows the current error at once, without waiting for the next FirstErrorChanged.
                UpdateError(baseControl);
            }

        }

        private void UnbindToBaseControl(proValidationForm baseControl)
        {
            if (baseControl != null)
            {
                baseControl.FirstErrorChanged -= FirstErrorChanged;
                // Clearing the text stops the block from showing an error from a form it no longer
                // watches.
                txt.Text = null;
            }
        }

        private void FirstErrorChanged(object sender, EventArgs e)
        {
            UpdateError((proValidationForm)sender);
        }

        private void UpdateError(proValidationForm sender)
        {
            txt.Text = sender.GetFirstError(BindingGroupName);
        }
    }
}
