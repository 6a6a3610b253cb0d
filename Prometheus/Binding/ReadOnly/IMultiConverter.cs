/*
 * Contract that turns an array of several input values into one result object.
 */
using System;

namespace Prometheus.Binding.ReadOnly
{
    public interface IMultiConverter
    {
        object Convert(object[] values);
    }
}
