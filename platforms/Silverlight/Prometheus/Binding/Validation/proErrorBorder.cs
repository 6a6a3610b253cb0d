/*
 * A content control whose border color reflects a validation result: SetError paints it
 * transparent for no error, red for an error and orange for any other result type, and sets the
 * error as the ToolTip's DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prometheus.Binding.Validation.Rules;

namespace Prometheus.Binding.Validation
{
    public class proErrorBorder : ContentControl, IErrorBorder
    {
        #region Static

        /// <summary>
        /// The default in metadata is one ToolTip shared by every instance, so the constructor
        /// gives each border its own.
        /// </summary>
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.Register("ToolTip",
                                        typeof(ToolTip), typeof(proErrorBorder),
                                        new PropertyMetadata(new ToolTip { Placement = System.Windows.Controls.Primitives.PlacementMode.Right })); 

        private static readonly Brush ErrorBorderBrush = new SolidColorBrush(Colors.Red);
        private static readonly Brush WarningBorderBrush = new SolidColorBrush(Colors.Orange);
        private static readonly Brush DefaultBorderBrush = new SolidColorBrush(Colors.Transparent);

        #endregion

        #region Constructor

        public proErrorBorder()
        {
            this.DefaultStyleKey = typeof(proErrorBorder);
            this.ToolTip = new ToolTip { Placement = System.Windows.Controls.Primitives.PlacementMode.Right };   
        }

        #endregion

        #region Properties

        public ToolTip ToolTip
        {
            get { return (ToolTip)GetValue(ToolTipProperty); }
            set { SetValue(ToolTipProperty, value); }
        }
       
        #endregion

        public void SetError(proValidationException firstError)
        {
            // Set before the null check so a null error also clears the tooltip's data; this
            // throws if ToolTip has been set to null.
            ToolTip.DataContext = firstError;
            if (firstError == null)
            {
                this.BorderBrush = DefaultBorderBrush;
            }
            else
            {
                this.BorderBrush = firstError.Type == proValidationResultType.Error ? ErrorBorderBrush : WarningBorderBrush;
            }
        }
    }
}
