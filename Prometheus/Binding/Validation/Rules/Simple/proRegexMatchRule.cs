using System.Text.RegularExpressions;

namespace Prometheus.Binding.Validation.Rules.Simple
{
	/// <summary>
	/// Правило проверки значения по регулярному выражению.
	/// </summary>
	public class proRegexMatchRule : proValidationRuleBase
	{
		private const string BaseErrorText = "Bad format";

		/// <summary>
		/// Конструктор proRegexMatchRule
		/// </summary>
		public proRegexMatchRule()
		{
			ErrorText = BaseErrorText;
		}

		/// <summary>
		/// Устанавливает значение описывающий формат.
		/// </summary>
		public string AboutFormatText
		{
			set
			{
				// The setter only rewrites ErrorText, so a later direct ErrorText assignment
				// replaces it.
				ErrorText = "Bad format:" + value;
			}
		}

		private string _pattern;
		/// <summary>
		/// Шаблон для проверки
		/// </summary>
		public string Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}

		/// <summary>
		/// Валидирует определённое правило
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="dataContext">dataContext</param>
		public override void Validate(object value, object dataContext)
		{
			// Null passes without running the pattern.
			if (value == null) return;

			// A null or malformed Pattern makes the Regex constructor throw here, not a validation
			// failure. The pattern is compiled again on every call.
			Regex r = new Regex(Pattern, RegexOptions.IgnoreCase);
			bool b = r.IsMatch(value.ToString());

			if (!b)
			{
				ThrowInvalid();
			}
		}
	}
}
