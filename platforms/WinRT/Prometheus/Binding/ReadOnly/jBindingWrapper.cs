/*
 * Holds one jBindingBase so XAML can nest a binding as child content; ContentProperty maps that
 * content onto Binding, which is stored without checks.
 */
namespace Prometheus.Binding.ReadOnly
{
  using global::Windows.UI.Xaml.Markup;
  using Prometheus.Binding.Core;

  [ContentProperty(Name = "Binding")]
  public sealed class jBindingWrapper
  {
    #region Fields

    private jBindingBase binding;

    #endregion Fields

    #region Public Properties

    public jBindingBase Binding {
      get { return this.binding; }
      set { this.binding = value; }
    }

    #endregion Public Properties
  }
}
