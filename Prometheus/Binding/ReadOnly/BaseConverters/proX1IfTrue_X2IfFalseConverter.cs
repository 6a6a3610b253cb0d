using System;
using System.Globalization;
using Prometheus.Binding.ReadOnly.BaseConverters;
namespace Prometheus.Binding.ReadOnly.BaseConverters
{
	/// <summary>
	/// Конвертер, возвращающий значения X1, если true и X2, если false
	/// </summary>
	public class proX1IfTrue_X2IfFalseConverter: proChainConverter
	{
		private object x1Value;
		private object x2Value;
		/// <summary>
		/// Возвращает переменную X1, если Value - true
		/// </summary>
		public object X1
		{
			get { return x1Value; }
			set { x1Value = value; }
		}
		/// <summary>
		/// Возвращает переменную X2, если Value - false
		/// </summary>
		public object X2
		{
			get { return x2Value; }
			set { x2Value = value; }
		}
		/// <summary>
		/// If(value == true, X1, X2)
		/// </summary>
		/// <param name="value">true или false</param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>Возвращает переменную X1, если Value - true, иначе возвращает X2.</returns>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The value must be a boxed bool. Null or any other type makes this unboxing cast
			// throw.
			if((bool)value)
				return X1;
			else
				return X2;
		}

		/// <summary>
		/// If(value == X1) -> true, If(value == X2) -> False
		/// </summary>
		/// <param name="value">X1 or X2</param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>Возвращает true, если равно X1, возвращает - false если равно X2, иначе возвращает null;</returns>
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Static object.Equals compares by value for boxed values and strings. When X1 equals
			// X2, the result is always true. A value matching neither gives null.
			if (Equals(value, X1))
				return true;
			else if (Equals(value, X2))
				return false;
			else
				return null;
		}

	}
}
