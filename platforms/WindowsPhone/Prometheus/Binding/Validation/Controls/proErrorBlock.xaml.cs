/*
 * Shows in the txt text block the first validation error that a proValidationForm reports for
 * BindingGroupName. The form is chosen on Loaded and kept in _boundControl. The block follows that
 * form's FirstErrorChanged events and releases it on Unloaded, or when BaseControlName or
 * BaseControl changes after loading.
 */
using System.Windows;
using System.Windows.Controls;
using Prometheus.UIUtility;

namespace Prometheus.Binding.Validation.Controls
{
	public partial class 
proErrorBlock : UserControl
	{

		public proErrorBlock()
		{
			this.InitializeComponent();
			this.Loaded += OnLoaded;
			this.Unloaded += (sender, e) => UnbindToBaseControl(_boundControl);
		}
		

		private proValidationForm _baseControl;
		/// <summary>
		/// The form currently subscribed to, and the one detached on Unloaded or on a later
		/// property change; it may be null.
		/// </summary>
		private proValidationForm _boundControl;

		private string _baseControlName;
		/// <summary>
		/// Until OnLoaded sets this, the setters only store their values and OnLoaded does the
		/// binding.
		/// </summary>
		private bool _isLoaded;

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
			
			proValidationForm form = null;
			if (!string.IsNullOrEmpty(BaseControlName))
				form = (proValidationForm)FindName(BaseControlName);
			// A directly set BaseControl overrides one found by name; with neither, the nearest
			// proValidationForm ancestor is used.
			if (BaseControl != null)
				form = BaseControl;
			if (form == null)
				form = UIHelper.FindAncestor<proValidationForm>(this);

			BindToBaseControl(form);
		}

		private void BindToBaseControl(proValidationForm baseControl)
		{
			// Stored even when null, so the next unbind has nothing to detach.
			_boundControl = baseControl;
			if(baseControl != null)
			{
				baseControl.FirstErrorChanged += FirstErrorChanged;
				// Shows the current first error at once rather than waiting for the next change.
				UpdateError(baseControl);
			}
		}

		private void UnbindToBaseControl(proValidationForm baseControl)
		{
			if(baseControl != null)
			{
				baseControl.FirstErrorChanged -= FirstErrorChanged;
				// Clears the text so an error from the released form does not stay on screen.
				this.txt.Text = null;
			}
		}

		private void FirstErrorChanged(object sender, System.EventArgs e)
		{
			UpdateError((proValidationForm)sender);
		}

		private void UpdateError(proValidationForm sender)
		{
			this.txt.Text = sender.GetFirstError(BindingGroupName);
		}

	}
	
}
