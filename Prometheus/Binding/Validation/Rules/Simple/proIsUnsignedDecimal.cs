// ReSharper disable CheckNamespace
namespace Prometheus.Binding.Validation.Rules.Simple
// ReSharper restore CheckNamespace
{
	/// <summary>
	/// Правило проверки, что значение задано и имеет значение больше нуля.
	/// </summary>
	public class proIsUnsignedDecimal : proValidationRuleBase
	{
		private bool _canBeZero;

		/// <summary>
		/// Конструктор для proIsUnsignedDecimal
		/// </summary>
		public proIsUnsignedDecimal()
		{
			// задаем значение по умолчанию для CanBeZero
			CanBeZero = false;
		}

		/// <summary>
		/// Получает\устанавливает, может ли значение быть равным нулю
		/// </summary>
		public bool CanBeZero
		{
			get { return _canBeZero; }
			set
			{
				_canBeZero = value;
				// Assigning CanBeZero overwrites ErrorText, so a custom ErrorText must be set
				// after CanBeZero, including in XAML attribute order.
				ErrorText = value ? "Value must not be negative" : "Value must be positive";
			}
		}

		/// <summary>
		/// Валидирует определённое правило
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="dataContext">контекст данных (DataContext)</param>
		public override void Validate(object value, object dataContext)
		{
			// игнорируем значение null (в таком случае неприемлемый результат 
			// не проверяется).
			if (value == null) return;

			// приводим значение в decimal и,
			// если не получилось, генерируем ошибку неприемлемого результата.
			decimal v;
			// Parsing goes through ToString with the current culture, so "1,5" and "1.5" can parse
			// differently depending on the locale.
			if (decimal.TryParse(value.ToString(), out v))
			{
				if (v < 0) ThrowInvalid();

				// Zero fails unless CanBeZero; negatives always fail.
				if (v == 0 && !CanBeZero) ThrowInvalid();
			}
			else
			{
				ThrowInvalid();
			}

			// иначе всё в порядке и мы ничего не делаем
		}
	}
}
