/*
 * Produces the target value by raising ProvideValue and passing the Parameter left on the event
 * args through the inherited Convert.
 */
namespace Prometheus.Binding.ReadOnly
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Prometheus.TypeUtility;
  using global::Windows.UI.Xaml.Data;

  public class proDelegateValueBinding : proReadOnlyBinding
  {
    #region Public Events

    public event EventHandler<GenericEventArgs<object>> ProvideValue;

    #endregion Public Events

    #region Public Methods

    public override object GetValueForTarget()
    {
      return this.Convert(this.InvokeProvideValue());
    }

    public object InvokeProvideValue()
    {
      var handler = this.ProvideValue;

      // With no subscriber, null is returned, and GetValueForTarget still passes that null to
      // Convert.
      if (handler != null)
      {
        var ea = new GenericEventArgs<object>();

        handler(this, ea);

        return ea.Parameter;
      }

      return null;
    }

    #endregion Public Methods
  }
}
