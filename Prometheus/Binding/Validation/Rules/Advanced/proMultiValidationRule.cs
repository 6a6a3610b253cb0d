/*
 * Combines child rules under an And or Or operator: each rule in Rules runs in turn, its
 * proValidationException is caught and collected, and the whole check fails under Or when no child
 * passed, or under And when any child failed.
 */
using System.Collections.Generic;
using Prometheus.Binding.ReadOnly;

namespace Prometheus.Binding.Validation.Rules.Advanced
{
	/// <summary>
	/// Валидация состоит из нескольких правил, которые объединены условиями.
	/// </summary>
    [System.Windows.Markup.ContentPropertyAttribute("Rules")]
	public class proMultiValidationRule : proValidationRuleBase
	{
		/// <summary>
		/// Конструктор proMultiValidationRule
		/// </summary>
		public proMultiValidationRule() 
		{
			Operator = proBooleanOperatorType.Or;
			// Leaving ErrorText null makes a failure build a message from the children's messages
			// instead of calling ThrowInvalid.
			ErrorText = null;
		}

		private proBooleanOperatorType _operator;
		/// <summary>
		/// Логическая операция проверки ("Или" или "И")
		/// </summary>
		public proBooleanOperatorType Operator
		{
			get { return _operator; }
			set { _operator = value; }
		}

		private List<IValidationRule> _rules = new List<IValidationRule>();
		/// <summary>
		/// Список валидационных методов
		/// </summary>
		public List<IValidationRule> Rules
		{
			get { return _rules; }
			set { _rules = value; }
		}

		/// <summary>
		/// Валидирует определённое правило
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="dataContext">Контекст данных (DataContext)</param>
		public override void Validate(object value, object dataContext)
		{
			List<proValidationException> exceptions = new List<proValidationException>();
			// The start value sets the empty case: with no rules, And passes and Or fails with
			// only the header text.
			bool isValid = Operator == proBooleanOperatorType.And;

			// Every child runs even after the outcome is settled, so all failure messages get
			// collected.
			foreach (IValidationRule rule in Rules)
			{
				try
				{
					rule.Validate(value, dataContext);

					if (Operator == proBooleanOperatorType.Or) isValid = true;
				}
				catch (proValidationException e)
				{
					exceptions.Add(e);

					if (Operator == proBooleanOperatorType.And) isValid = false; 
				}
			}

			if (!isValid)
			{
				if (string.IsNullOrEmpty(ErrorText))
				{
					string er = "Не выполнено ни одно из условий:";
					if (Operator == proBooleanOperatorType.And) er = "Не выполнено одно из условий:";

					foreach (proValidationException e in exceptions)
					{
						// Two failures under Or give the header, then "\n -" before each child
						// message.
						er+="\n -"+e.Message;
					}

					throw new proValidationException(InvalidResultType, er);
				}
				else
				{
					ThrowInvalid();
				}
			}
		}
	}
}
