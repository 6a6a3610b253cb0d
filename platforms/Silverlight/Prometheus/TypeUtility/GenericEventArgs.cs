/*
 * Event arguments carrying one typed value, set through the constructor or later through
 * Parameter.
 */
using System;

namespace Prometheus.TypeUtility
{
    public class GenericEventArgs<T> : EventArgs
    {
        public GenericEventArgs()
        { }

        public GenericEventArgs(T parameter)
        {
            Parameter = parameter;
        }

        public T Parameter { get; set; }
    }
}
