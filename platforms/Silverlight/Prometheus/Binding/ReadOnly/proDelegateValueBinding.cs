using System;
using System.Windows;
using System.Windows.Data;
using Prometheus.Binding.Core;
using Prometheus.TypeUtility;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Адаптер, данные от которого приходят через событие ProvideValue
    /// </summary>
    public class proDelegateValueBinding : proReadOnlyBinding
    {
        public override object GetValueForTarget()
        {
            // The handler's value still passes through this binding's converter.
            return Convert(InvokeProvideValue());
        }



        /// <summary>
        /// В обработчик приходит передается GenericEventArgs, в данные требуется передать
        /// значение для target'а
        /// </summary>
        public event EventHandler<GenericEventArgs<object>> ProvideValue;
        public object InvokeProvideValue()
        {
            // With no subscriber the result is null. Several handlers share one args object, so
            // the last one to set Parameter wins.
            if (ProvideValue != null)
            {
                GenericEventArgs<object> args = new GenericEventArgs<object>();
                ProvideValue(this, args);
                return args.Parameter;
            }

            return null;
        }
    }
}
