/*
 * Frames wrapped content with a border that marks a validation result, and hands that result to a
 * tooltip placed to the right. SetError colours the border red for Error, orange for any other
 * type, and transparent for null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Prometheus.Binding.Validation.Rules;

namespace Prometheus.Binding.Validation
{
	
	/// <summary>
	/// Контрол выводит ошибки валидации связанные с котнтролами,
	/// просто обернувшие его в этот контрол.
	/// 
	/// Должен находиться в более внутреннем положении
	/// чем <see cref="proValidationForm"/>.
	/// </summary>
	public class proErrorBorder : ContentControl, IErrorBorder
	{

		/// <summary>
		/// The metadata default is a single ToolTip instance shared by all controls, so the
		/// constructor gives each control its own.
		/// </summary>
		public static readonly DependencyProperty ToolTipProperty = DependencyProperty.Register("ToolTip",
			typeof (ToolTip), typeof (proErrorBorder), new PropertyMetadata(new ToolTip{Placement = PlacementMode.Right, }));

		private static readonly Brush
			ErrorBorderBrush = new SolidColorBrush(Colors.Red),
			WarningBorderBrush = new SolidColorBrush(Colors.Orange),
			DefaultBorderBrush = new SolidColorBrush(Colors.Transparent);

		public proErrorBorder()
		{
			DefaultStyleKey = typeof(proErrorBorder);
			ToolTip = new ToolTip
			{
				Placement = PlacementMode.Right,
			};

		}

		public ToolTip ToolTip
		{
			get { return (ToolTip)GetValue(ToolTipProperty); }
			set { SetValue(ToolTipProperty, value); }
		}
		public void SetError(proValidationException firstError)
		{
			// Set before the null check, so a null error also clears what the tooltip shows.
			this.ToolTip.DataContext = firstError;

			if(firstError == null)
				this.BorderBrush = DefaultBorderBrush;
			else
			{
				this.BorderBrush = firstError.Type == proValidationResultType.Error ? ErrorBorderBrush : WarningBorderBrush;
			}
		}
	}

}
