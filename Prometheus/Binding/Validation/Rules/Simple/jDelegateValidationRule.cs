using System;
using Prometheus.TypeUtility;

namespace Prometheus.Binding.Validation.Rules.Simple
{
	/// <summary>
	/// Правило, которое делает подключает пользовательский обработчик
	/// </summary>
	public class jDelegateValidationRule : proValidationRuleBase
	{
		/// <summary>
		/// Handlers report failure by throwing proValidationException; returning normally counts as
		/// valid.
		/// </summary>
		public event EventHandler<GenericEventArgs2<object, object>> ValidateBy;

		public void InvokeValidateBy(object parameter1, object parameter2)
		{
			var temp = ValidateBy;
			if (temp != null)
			{
				temp(this, new GenericEventArgs2<object, object>(parameter1, parameter2));
			}
			else
			{
                // With no handler attached, validation throws a NullReferenceException rather than
                // passing or failing, and neither composite rule catches it.
                throw new NullReferenceException("You have to handle ValidateBy event");
			}
		}

		/// <summary>
		/// Валидирует определённое правило
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <param name="dataContext">dataContext</param>
		public override void Validate(object value, object dataContext)
		{
			InvokeValidateBy(value, dataContext);
		}
	}
}
