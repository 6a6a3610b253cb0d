/*
 * Returns the largest value as an int, for example 3, 7, 5 gives 7; an empty array, or any element
 * that is not a boxed int, yields null instead of an exception.
 */
using System;
using System.Linq;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Возвращает максимальное значение int
    /// </summary>
    public class MaxMultiConverter : IMultiConverter
    {
        #region IMultiConverter Members

        public object Convert(object[] values)
        {
            try
            {
                return values.Cast<int>().Max(i => i);
            }
            catch (Exception)
            {
                return null;
            }
        }


        #endregion
    }
}
