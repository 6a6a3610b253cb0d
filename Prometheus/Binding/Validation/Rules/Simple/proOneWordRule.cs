namespace Prometheus.Binding.Validation.Rules.Simple
{
	/// <summary>
	/// Правило проверки,одно слово и ничего лишнего.
	/// </summary>
	public class proOneWordRule : proRegexMatchRule
	{
		/// <summary>
		/// Конструктор для <see cref="proOneWordRule"/>
		/// </summary>
		public proOneWordRule()
		{
			AboutFormatText = "one word";
			// \A and \z anchor the whole string, so "ab" passes, "ab cd" fails, and a trailing
			// newline fails too. \w also admits digits and underscores.
			Pattern = "\\A\\w+\\z";
		}
	}
}
