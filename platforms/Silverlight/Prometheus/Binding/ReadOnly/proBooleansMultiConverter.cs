/*
 * Folds the values into one bool by And or Or, as chosen by OperatorType; any element that is not
 * a bool counts as false, and DefaultValue is returned for an empty array or for an operator other
 * than And and Or.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prometheus.Binding.ReadOnly
{

    /// <summary>
    /// MultiConverter выполняющий логическую операцию
    /// над значениями source[]
    /// </summary>
    public class proBooleansMultiConverter : IMultiConverter
    {
        private proBooleanOperatorType operatorType;
        public proBooleanOperatorType OperatorType
        {
            get { return operatorType; }
            set { operatorType = value; }
        }

        private bool defaultValue;
        public bool DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        #region IMultiConverter Members

        public object Convert(object[] values)
        {
            IEnumerable<bool> result;
            try
            {
                // ToArray fixes the mapped values once, so Any and the loop below read the same
                // results.
                result = values.Select(v => v is bool && (bool)v).ToArray();
            }
            catch (InvalidCastException)
            {
                return DefaultValue;
            }

            bool y = DefaultValue;
            switch(OperatorType)
            {
                case proBooleanOperatorType.And:
                    if (result.Any() == false)
                        return DefaultValue;

                    // Once y is false it stays false, so And is true only if every value is true:
                    // true, "x", true maps to true, false, true and gives false, while Or on the
                    // same input gives true.
                    y = true;
                    foreach (bool x in result)
                        y = y == false ? false : x;
                    break;
                case proBooleanOperatorType.Or:
                    if (result.Any() == false)
                        return DefaultValue;

                    y = false;
                    foreach (bool x in result)
                        y = y ? true : x;
                    break;
            }

            return y;
        }


        #endregion
    }
}
