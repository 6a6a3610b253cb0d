/*
 * Returns the largest bound value as an int, or null when the input is empty or any value is not a
 * boxed int.
 */
namespace Prometheus.Binding.ReadOnly
{
  using System;
  using System.Linq;

  public class MaxMultiConverter : IMultiConverter
  {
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
  }
}
