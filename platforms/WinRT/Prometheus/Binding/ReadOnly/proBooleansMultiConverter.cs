/*
 * Combines bound values into one boolean with And or Or, treating each value that is not a boxed
 * true as false. DefaultValue is returned for an empty input and for any operator value the switch
 * does not handle.
 */
namespace Prometheus.Binding.ReadOnly
{
  using System;
  using System.Linq;

  public class proBooleansMultiConverter : IMultiConverter
  {
    #region Fields

    private proBooleanOperatorType operatorType;
    private bool defaultValue;

    #endregion Fields

    #region Public Properties

    public proBooleanOperatorType OperatorType {
      get { return this.operatorType; }
      set { this.operatorType = value; }
    }

    public bool DefaultValue {
      get { return this.defaultValue; }
      set { this.defaultValue = value; }
    }

    #endregion Public Properties

    #region Methods

    public object Convert(object[] values)
    {
      bool[] bools;
      try
      {
        // Non-bool values, null included, become false, so [true, 1, null] becomes [true, false,
        // false].
        bools = values.Select(v => v is bool && (bool)v).ToArray();
      }
      catch (InvalidCastException)
      {
        return this.DefaultValue;
      }

      // Operator values other than And and Or skip the switch and return this unchanged.
      var result = this.DefaultValue;

      switch (this.OperatorType)
      {
        case proBooleanOperatorType.And:
          if (!bools.Any())
          {
            return this.DefaultValue;
          }
          // Seeded with true so a single false entry makes the result false: [true, false] gives
          // false.
          result = true;
          foreach (var b in bools)
          {
            result &= b;
          }
          break;
        case proBooleanOperatorType.Or:
          if (!bools.Any())
          {
            return this.DefaultValue;
          }
          result = false;
          foreach (var b in bools)
          {
            result |= b;
          }
          break;
      }

      return result;
    }

    #endregion Methods
  }
}
