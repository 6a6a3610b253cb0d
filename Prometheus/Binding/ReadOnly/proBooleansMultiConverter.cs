/*
 * Folds an array of bound values into one boolean by AND or OR, where any value that is not a bool
 * counts as false. OperatorType picks the fold and DefaultValue is returned when there are no
 * values or the operator is neither And nor Or.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace Prometheus.Binding.ReadOnly
{
    public class proBooleansMultiConverter : IMultiConverter
    {
        public proBooleanOperatorType OperatorType { get; set; }
        public bool DefaultValue { get; set; }

        public object Convert(object[] values)
        {

            IEnumerable<bool> bools;
            try
            {
                // Each element maps to its own bool value or to false, so {true, "x"} becomes
                // {true, false}.
                bools = values.Select(v => v is bool && (bool)v).ToArray();
            }
            catch (InvalidCastException)
            {
                return DefaultValue;
            }


            // Any OperatorType other than And or Or skips both cases and returns this default.
            var result = DefaultValue;

            switch (OperatorType)
            {
                case proBooleanOperatorType.And:

                    // An empty array would make And yield true and Or yield false, so both cases
                    // return the default instead.
                    if (!bools.Any())
                        return DefaultValue;

                    result = true;
                    foreach (var b in bools)
                        result = result && b;
                    break;

                case proBooleanOperatorType.Or:
                    if (!bools.Any())
                        return DefaultValue;

                    result = false;
                    foreach (var b in bools)
                        result = result || b;
                    break;

            }

            return result;
        }
    }
}
