using System.Globalization;
using Prometheus.Binding.ReadOnly.BaseConverters;
using Prometheus.TypeUtility;
using System;
namespace Prometheus.Binding.ReadOnly.BaseConverters
{
	/// <summary>
	/// Конвертер количества секунд в строку hh:mm:ss,
	/// поддерживает формат double,
	/// возвращает input, если не распознан
	/// </summary>
	public class proSecondsToTimeSpanString: proChainConverter
	{
		/// <summary>
		/// Конвертировать value -> targetType
		/// </summary>
		/// <param name="value">Количество секунд</param>
		/// <param name="targetType">string</param>
		/// <param name="parameter">параметр</param>
		/// <param name="culture">культура</param>
		/// <returns>Успешное конвертирование выдает строку в формате hh:mm:ss, иначе возвращает input</returns>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only a boxed double is converted. An int, a string or null of seconds is returned
			// unchanged, so the source property must be a double.
			if (value is Double)
			{
				double doubleValue = (double)value;
				// Example: 3725.0 seconds gives a TimeSpan of 1 hour, 2 minutes and 5 seconds
				// before formatting.
				return TimeSpan.FromSeconds(doubleValue).ToHHMMSS();
			}
			else
				return value;
		}

		/// <summary>
		/// Конвертировать targetType -> value
		/// </summary>
		/// <param name="value">TimeSpan</param>
		/// <param name="targetType">double</param>
		/// <param name="parameter">параметр</param>
		/// <param name="culture">культура</param>
		/// <returns>Успешное конвертирование выдает количество секунд, иначе возвращает input</returns>
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is TimeSpan)
			{
				// Only a TimeSpan is turned back into seconds; 01:02:05 gives 3725.0. Any other
				// value, including text, is passed through.
				return ((TimeSpan)value).TotalSeconds;
			}
			else
				return value;
		}

	}
}
