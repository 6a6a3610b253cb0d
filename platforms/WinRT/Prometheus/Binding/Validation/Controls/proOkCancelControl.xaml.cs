using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Prometheus.Binding.Validation.Controls
{
	/// <summary>
	/// Контрол, предоставляет функциональность "ОК\Отмена" и в то же время ошибки. 
	/// Он будет удобен для форм, имеющих кнопки "ОК\Отмена".
	/// </summary>
	public partial class proOkCancelControl : UserControl
	{
        /// <summary>
        /// Конструктор proOkCancelControl
        /// </summary>
        public proOkCancelControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Так же как BaseControl в proErrorBlock
        /// </summary>
        public proForm BaseControl
        {
            // These properties forward to errorBox, so they are available only after
            // InitializeComponent has run.
            get
            {
                return errorBox.BaseControl;
            }

            set
            {
                errorBox.BaseControl = value;
            }
        }

        public string BaseControlName
        {
            get
            {
                return errorBox.BaseControlName;
            }

            set
            {
                errorBox.BaseControlName = value;
            }
        }

        public string BindingGroupName
        {
            get
            {
                return errorBox.BindingGroupName;
            }

            set
            {
                errorBox.BindingGroupName = value;
            }
        }

        private void dialogOk_Clicked(object sender, RoutedEventArgs e)
		{
			InvokeOkClicked(EventArgs.Empty);
		}

		private void dialogCancel_Clicked(object sender, RoutedEventArgs e)
		{
			InvokeCancelClicked(EventArgs.Empty);
		}

		///<summary>
		///Ok button clicked
		///</summary>
		public event EventHandler OkClicked;

		/// <summary>
		/// Copying the delegate before the null check stops a handler removed on another thread
		/// from causing a null call between the check and the call.
		/// </summary>
		private void InvokeOkClicked(EventArgs e)
		{
			var temp = OkClicked;
			// With no subscriber the click is ignored.
			if (temp != null) temp(this, e);
		}

		///<summary>
		///Cancel button clicked
		///</summary>
		public event EventHandler CancelClicked;

		private void InvokeCancelClicked(EventArgs e)
		{
			var temp = CancelClicked;
			if (temp != null) temp(this, e);
		}

		/// <summary>
		/// Текст на кнопке Ok
		/// </summary>
		public object OkContent
		{
			// Content is an object, so it can hold any element as well as text.
			get { return okButton.Content; }
			set { okButton.Content = value; }
		}

		/// <summary>
		/// Текст на кнопке Cancel
		/// </summary>
		public object CancelContent
		{
			get { return cancelButton.Content; }
			set { cancelButton.Content = value; }
		}

		/// <summary>
		/// Значение "Разрешено" для дилог бокса
		/// </summary>
		public bool OkIsEnabled
		{
			// Disabling OK does not change its visibility, and hiding OK does not disable it.
			get { return okButton.IsEnabled; }
			set { okButton.IsEnabled = value; }
		}

		/// <summary>
		/// Видимостьдиалога ОК
		/// </summary>
		public bool OkIsVisible
		{
			// Collapsed reads as false here, and setting false collapses the button so it takes no
			// layout space, rather than merely hiding it.
			get { return okButton.Visibility == Visibility.Visible; }
			set { okButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		}
        
		/// <summary>
		/// Видимость диалога Cancel
		/// </summary>
		public bool CancelIsVisible
		{
			get { return cancelButton.Visibility == Visibility.Visible; }
			set { cancelButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		}
	}
}
