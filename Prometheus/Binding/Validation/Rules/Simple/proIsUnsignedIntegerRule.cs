namespace Prometheus.Binding.Validation.Rules.Simple
{
	/// <summary>
	/// Правило проверки, что значение число больше нуля.
	/// </summary>
	public class proIsUnsignedIntegerRule : proValidationRuleBase
	{
		/// <summary>
		/// Конструктор proIsUnsignedIntegerRule
		/// </summary>
		public proIsUnsignedIntegerRule()
		{
			ErrorText = "Value must be positive and integer";
		}

		/// <summary>
		/// Валидирует определённое правило
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="dataContext">dataContext</param>
		public override void Validate(object value, object dataContext)
		{
			// Null fails here, unlike the decimal rule.
			if (value == null) ThrowInvalid();

			uint i = 0;

			// попытка конвертации в uint 
			if (value != null && !uint.TryParse(value.ToString(), out i))
				// генерируем ошибку если не получилось
				ThrowInvalid();

			// Zero fails even though it parses.
			if (i == 0)
				// генерируем ошибку если значение равно нулю
				ThrowInvalid();
		}
	}
}
