using System;

namespace Prometheus.Binding.Validation.Rules.Simple
{
	/// <summary>
	/// Правило проверки, что значение - не пустая строка
	/// </summary>
	public class proNotEmptyStringRule : proValidationRuleBase
	{
		/// <summary>
		/// Конструктор proNotEmptyStringRule
		/// </summary>
		public proNotEmptyStringRule()
		{
			ErrorText = "String must not be empty";
		}

		/// <summary>
		/// Валидирует определённое правило
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="dataContext">dataContext</param>
		public override void Validate(object value, object dataContext)
		{
			// Whitespace-only text such as " " passes, because only null and "" are rejected.
			if (value == null || string.IsNullOrEmpty(value.ToString()))
				ThrowInvalid();
		}
	}
}
