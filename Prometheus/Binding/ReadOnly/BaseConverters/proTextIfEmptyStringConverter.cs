using System;
using System.Globalization;
using Prometheus.Binding.ReadOnly.BaseConverters;
namespace Prometheus.Binding.ReadOnly.BaseConverters
{
	/// <summary>
	/// Проверка строки на пустоту
	/// </summary>
	public class proTextIfEmptyStringConverter: proChainConverter
	{
		/// <summary>
		/// Конвертировать value -> targetType
		/// </summary>
		/// <param name="value">строка</param>
		/// <param name="targetType">строка</param>
		/// <param name="parameter">параметр</param>
		/// <param name="culture">культура</param>
		/// <returns>Если строка пустая - возвращает Text, иначе исходная строка</returns>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// null считаем пустой строкой
			if (value == null)
				return Text;
			
			// Only null or zero-length text counts as empty; whitespace such as " " is passed
			// through unchanged.
			if(String.IsNullOrEmpty(value.ToString()))
				return Text;
			else
				return value;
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
			throw new NotImplementedException();
		}

		/// <summary>
		/// Stays null unless set, so empty input then converts to null.
		/// </summary>
		private string text;
		/// <summary>
		/// Значение, возвращаемое если строка пустая
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

	}
}
