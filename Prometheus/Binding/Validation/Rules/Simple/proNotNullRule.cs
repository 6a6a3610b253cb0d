// ReSharper disable CheckNamespace
namespace Prometheus.Binding.Validation.Rules.Simple
// ReSharper restore CheckNamespace
{
	/// <summary>
	/// Правило проверки, что значение - не null
	/// </summary>
	public class proNotNullRule : proValidationRuleBase
	{
		/// <summary>
		/// Конструктор proNotNullRule
		/// </summary>
		public proNotNullRule()
		{
			// устанавливаем текст сообщения об ошибке
			ErrorText= "You must provide a value";
		}

		/// <summary>
		/// Валидирует определённое правило
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="dataContext">dataContext</param>
		public override void Validate(object value, object dataContext)
		{
			// Any non-null value passes, including an empty string.
			if (value == null)
				ThrowInvalid();
		}
	}
}
