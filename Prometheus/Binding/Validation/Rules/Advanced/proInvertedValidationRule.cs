using System;

namespace Prometheus.Binding.Validation.Rules.Advanced
{
	/// <summary>
	/// Правило которое возвращает результат обратный вложенному правилу.
	/// </summary>
    [System.Windows.Markup.ContentPropertyAttribute("InvertedRule")]
	public class proInvertedValidationRule : proValidationRuleBase
	{
		private IValidationRule _invertedRule;
		/// <summary>
		/// Правило, которое нужно инвертировать
		/// </summary>
		public IValidationRule InvertedRule
		{
			get { return _invertedRule; }
			set { _invertedRule = value; }
		}

		/// <summary>
		/// Валидирует определённое правило
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="dataContext">Контекст данных (DataContext)</param>
		public override void Validate(object value, object dataContext)
		{
			// Throws before validating, so a missing inner rule is a setup error rather than a
			// validation failure.
			if (InvertedRule == null) throw new InvalidOperationException("It is neccessary to provide inverted rule");
			try
			{
				// Only proValidationException counts as the inner rule failing; any other
				// exception escapes unchanged.
				InvertedRule.Validate(value, dataContext);
			}
			catch (proValidationException)
			{
				return;
			}

			// Reached only when the inner rule passed, which makes this rule fail.
			ThrowInvalid();
		}
	}
}
