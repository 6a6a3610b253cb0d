/*
 * Event-argument classes that carry one or two typed values through a .NET event, so a handler can
 * receive data without a separate EventArgs subclass for each payload. Each value is a plain
 * read-write property backed by its own field.
 */
using System;

namespace Prometheus.TypeUtility
{
    /// <summary>
    /// Generic version of event arguments with aparameter
    /// </summary>
    public class GenericEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Leaves Parameter at default(T), for example null or 0, until the setter is called.
        /// </summary>
        public GenericEventArgs() { }

        public GenericEventArgs(T parameter)
        {
            Parameter = parameter;
        }

        private T _parameter;

        public T Parameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }
    }

    /// <summary>
    /// Generic event arguments with 2 parameters
    /// </summary>
    public class GenericEventArgs2<T1, T2> : EventArgs
    {
        public GenericEventArgs2() { }

        public GenericEventArgs2(T1 parameter1, T2 parameter2)
        {
            Parameter2 = parameter2;
            Parameter1 = parameter1;
        }

        private T1 _parameter1;

        public T1 Parameter1
        {
            get { return _parameter1; }
            set { _parameter1 = value; }
        }

        private T2 _parameter2;

        public T2 Parameter2
        {
            get { return _parameter2; }
            set { _parameter2 = value; }
        }
    }
}
