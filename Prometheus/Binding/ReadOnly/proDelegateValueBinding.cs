/*
 * Produces a binding's target value by raising ProvideValue so that subscribers can supply it,
 * then runs that value through the base Convert.
 */
using System;
using Prometheus.TypeUtility;

namespace Prometheus.Binding.ReadOnly
{
    public class proDelegateValueBinding : proReadOnlyBinding
    {
        public override object GetValueForTarget()
        {
            return Convert(InvokeProvideValue());
        }



        public event EventHandler<GenericEventArgs<object>> ProvideValue;
        /// <summary>
        /// Every handler receives the same args object, so the Parameter set by the last handler
        /// wins. With no subscribers, null is returned and passed to Convert.
        /// </summary>
        public object InvokeProvideValue()
        {
            var provideValue = ProvideValue;
            if (provideValue == null)
                return null;
            var arg = new GenericEventArgs<object>();
            provideValue(this, arg);
            return arg.Parameter;
        }
    }
}
