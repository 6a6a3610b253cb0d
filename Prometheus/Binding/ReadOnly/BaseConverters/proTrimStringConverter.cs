using System;
using System.Globalization;
using Prometheus.Binding.ReadOnly.BaseConverters;
namespace Prometheus.Binding.ReadOnly.BaseConverters
{
	/// <summary>
	/// Конвертер, обрезающий строку
	/// </summary>
	public class proTrimStringConverter: proChainConverter
	{
		/// <summary>
		/// Конвертировать value -> targetType, обрезать строку
		/// </summary>
		/// <param name="value">строка</param>
		/// <param name="targetType">строка</param>
		/// <param name="parameter">параметр</param>
		/// <param name="culture">культура</param>
		/// <returns>Обрезанная исходная строка</returns>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;
			// The value must be a string or null; any other type makes the cast throw instead of
			// passing through. Only leading and trailing whitespace is removed.
			return ((string) value).Trim();
		}

		/// <summary>
		/// Конвертировать targetType -> value
		/// </summary>
		/// <param name="value">строка</param>
		/// <param name="targetType">строка</param>
		/// <param name="parameter">параметр</param>
		/// <param name="culture">культура</param>
		/// <returns>Ошибка выполнения</returns>
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// One-way converter: writing back through it throws.
			throw new NotSupportedException();
		}

	}
}
