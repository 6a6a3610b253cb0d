/*
 * A content control whose border colour and tooltip show a validation result. SetError picks a
 * static brush from the result type and makes the error the tooltip's DataContext. It replaces the
 * inherited ToolTip with its own dependency property, typed as ToolTip and placed to the right.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Prometheus.Binding.Validation.Rules;

namespace Prometheus.Binding.Validation
{
    public class proErrorBorder : ContentControl, IErrorBorder
    {
        static proErrorBorder()
        {
            // The default value in this metadata is a single ToolTip instance that every
            // proErrorBorder would share. The instance constructor assigns each control its own.
            ToolTipProperty = DependencyProperty.Register(
                "ToolTip", typeof(ToolTip), typeof(proErrorBorder),
                new PropertyMetadata(new ToolTip { Placement = System.Windows.Controls.Primitives.PlacementMode.Right }));
        }

        public proErrorBorder()
        {
            DefaultStyleKey = typeof(proErrorBorder);
            // A separate ToolTip per control keeps one border's DataContext from showing up on
            // another.
            ToolTip = new ToolTip { Placement = System.Windows.Controls.Primitives.PlacementMode.Right };
        }

        public new ToolTip ToolTip
        {
            get { return (ToolTip)GetValue(ToolTipProperty); }
            set { SetValue(ToolTipProperty, value); }
        }
        public static readonly new DependencyProperty ToolTipProperty;
        /// <summary>
        /// These brushes are static, so every instance shares the same three brush objects.
        /// </summary>
        private static readonly Brush ErrorBorderBrush = new SolidColorBrush(Colors.Red);
        private static readonly Brush WarningBorderBrush = new SolidColorBrush(Colors.Orange);
        private static readonly Brush DefaultBorderBrush = new SolidColorBrush(Colors.Transparent);

       

        /// <summary>
        /// Null restores the transparent border. Error gives red, and any other result type uses
        /// the warning brush. The error also becomes the tooltip's DataContext.
        /// </summary>
        public void SetError(proValidationException firstError)
        {
            // This is set before the null check, so passing null also clears what the tooltip
            // displays.
            ToolTip.DataContext = firstError;
            if (firstError == null)
            {
                BorderBrush = DefaultBorderBrush;
            }
            else
            {
                BorderBrush = firstError.Type == proValidationResultType.Error
                    ? ErrorBorderBrush
                    : WarningBorderBrush;
            }
        }

    }
}
