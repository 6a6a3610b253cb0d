using System;

namespace Prometheus.Binding.Validation.Rules
{

	/// <summary>
	/// Класс, содержащий аргументы для валидационных событий
	/// </summary>
	public class RuleParameterEventArgs : EventArgs
	{
		/// <summary>
		/// A single untyped value; callers cast it to whatever the event expects.
		/// </summary>
		private object _parameter;
		
		/// <summary>
		/// Устанавливает\возвращает параметр события
		/// </summary>
		public object Parameter
		{
			set { _parameter = value;}
			get { return _parameter; }
		}
	}
}
