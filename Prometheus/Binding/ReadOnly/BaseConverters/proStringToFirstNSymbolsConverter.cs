using System;
using System.Globalization;
using Prometheus.Binding.ReadOnly.BaseConverters;
namespace Prometheus.Binding.ReadOnly.BaseConverters
{
	/// <summary>
	/// Конвертер, позволяющий вывести первые N символов
	/// </summary>
	public class proStringToFirstNSymbolsConverter: proChainConverter
	{
		/// <summary>
		/// Defaults to 50 characters when not set.
		/// </summary>
		private int _resultStringLength = 50;
		/// <summary>
		/// Количество выводимых символов
		/// </summary>
		public int ResultStringLength
		{
			get { return _resultStringLength; }
			set { _resultStringLength = value; }
		}

		/// <summary>
		/// Конвертировать value -> targetType, возвращает первые N символов
		/// </summary>
		/// <param name="value">строка</param>
		/// <param name="targetType">string</param>
		/// <param name="parameter">параметр</param>
		/// <param name="culture">культура</param>
		/// <returns>Первые N символов или исходное значение, если N больше длины строки</returns>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;
			// Any object is measured by its ToString text, but when short enough the original
			// object, not that text, is returned.
			string str = value.ToString();
			// Strictly less: a string of exactly N characters is passed through. With N = 5,
			// "abcdefg" becomes "abcde". N must not be negative, or Substring throws.
			if (ResultStringLength < str.Length)
			{
				return str.Substring(0, ResultStringLength);
			}
			else
				return value;
		}

		/// <summary>
		/// Конвертировать targetType -> value
		/// </summary>
		/// <param name="value">строка</param>
		/// <param name="targetType">double</param>
		/// <param name="parameter">параметр</param>
		/// <param name="culture">культура</param>
		/// <returns>Ошибка выполнения</returns>
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// One-way converter: writing back through it throws.
			throw new NotImplementedException();
		}

	}
}
