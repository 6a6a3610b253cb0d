/*
 * Event arguments carrying two independently typed values; both can be passed to the constructor
 * or assigned later through their properties.
 */
using System;

namespace Prometheus.TypeUtility
{
    public class GenericEventArgs2<T1, T2> : EventArgs
    {
        public GenericEventArgs2()
        { }

        public GenericEventArgs2(T1 parameter1, T2 parameter2)
        {
            Parameter2 = parameter2;
            Parameter1 = parameter1;
        }

        public T1 Parameter1 { get; set; }

        public T2 Parameter2 { get; set; }
    }
}
