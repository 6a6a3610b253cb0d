namespace Prometheus.Binding.ReadOnly
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Prometheus.TypeUtility;
  using global::Windows.UI.Xaml.Data;

  public class proDelegateValueBinding : proReadOnlyBinding
  {
    #region Fields

    private EventHandler<GenericEventArgs<object>> provideValue;

    #endregion Fields

    #region Public Events

    public event EventHandler<GenericEventArgs<object>> ProvideValue {
      add {
        EventHandler<GenericEventArgs<object>> t1, t2;

        // Retries until no other thread replaced the delegate between the read and the swap, so
        // concurrent adds are not lost.
        do {
          t1 = this.provideValue;
          t2 = (EventHandler<GenericEventArgs<object>>)Delegate.Combine(t1, value);
        } while (System.Threading.Interlocked.CompareExchange(ref this.provideValue, t2, t1) != t1);
      }

      remove {
        EventHandler<GenericEventArgs<object>> t1, t2;

        do {
          t1 = this.provideValue;
          t2 = (EventHandler<GenericEventArgs<object>>)Delegate.Remove(t1, value);
        } while (System.Threading.Interlocked.CompareExchange(ref this.provideValue, t2, t1) != t1);
      }
    }

    #endregion Public Events

    #region Public Methods

    public override object GetValueForTarget()
    {
      return this.Convert(this.InvokeProvideValue());
    }

    public object InvokeProvideValue()
    {
      // Copied first so a concurrent remove cannot null the field between the check and the call.
      var handler = this.provideValue;

      if (handler != null)
      {
        var ea = new GenericEventArgs<object>();

        // All subscribers share one args object, so the last one to set Parameter wins.
        handler(this, ea);

        return ea.Parameter;
      }

      // With no subscribers, Convert receives null.
      return null;
    }

    #endregion Public Methods
  }
}
