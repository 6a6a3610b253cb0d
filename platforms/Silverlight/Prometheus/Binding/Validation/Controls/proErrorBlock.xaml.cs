/*
 * Shows the first validation error of a form in the txt element. When loaded it picks the form,
 * preferring BaseControl, then the element named by BaseControlName, then the nearest
 * proValidationForm ancestor, subscribes to its FirstErrorChanged and shows GetFirstError for
 * BindingGroupName. _boundControl records the form currently subscribed, so it can be unsubscribed
 * when either property changes after load or when the control unloads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Prometheus.Binding.Validation.Rules;
using Prometheus.UIUtility;

namespace Prometheus.Binding.Validation.Controls
{
    public partial class proErrorBlock
    {
        private proValidationForm _baseControl;
        private proValidationForm _boundControl;
        private string _baseControlName;
       
        /// <summary>
        /// Before Loaded, setting BaseControl or BaseControlName only stores the value; OnLoaded
        /// does the binding.
        /// </summary>
        private bool _isLoaded;

        public proErrorBlock()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += (sender, e) => UnbindToBaseControl(_boundControl);
        }

        /// <summary>
        /// Read on each update; changing it does not refresh the text until the next
        /// FirstErrorChanged or rebind.
        /// </summary>
        private string bindingGroupName;
        public string BindingGroupName
        {
            get { return bindingGroupName; }
            set { bindingGroupName = value; }
        }

        public string BaseControlName
        {
            get { return _baseControlName; }
            set
            {
                if (_isLoaded)
                    UnbindToBaseControl(_boundControl);
                _baseControlName = value;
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
                _baseControl = value;
                if (_isLoaded)
                    BindToBaseControl(_baseControl);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _isLoaded = true;

            proValidationForm ctrl = null;

            if (!String.IsNullOrEmpty(BaseControlName))
                ctrl = (proValidationForm)FindName(BaseControlName);

            if (BaseControl != null)
                ctrl = BaseControl;

            if (ctrl == null)
                ctrl = this.FindAncestor<proValidationForm>();

            BindToBaseControl(ctrl);
        }

        private void BindToBaseControl(proValidationForm baseControl)
        {
            // Stored even when null, so a later unbind does nothing for a missing form.
            _boundControl = baseControl;
            if (baseControl != null)
            {
                baseControl.FirstErrorChanged += FirstErrorChanged;

                UpdateError(baseControl);
            }
        }

        private void UnbindToBaseControl(proValidationForm baseControl)
        {
            if (baseControl != null)
            {
                baseControl.FirstErrorChanged -= FirstErrorChanged;

                // The old form's text is cleared; the new target, if any, writes its own.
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
