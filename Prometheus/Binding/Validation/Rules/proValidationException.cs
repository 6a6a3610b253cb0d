using System;

namespace Prometheus.Binding.Validation.Rules
{
	/// <summary>
	/// Первоначальная версия класса исключения, который содержит сообщение об ошибке, намечалось использовать его возможности для реагирования на ошибку, 
	/// но пока это нигде не используется, так что класс выглядит немного кривым.
	/// </summary>
	public class proValidationException : Exception
	{
		/// <summary>
		/// The message is kept here rather than passed to the Exception base, so it is available
		/// only through the Message property declared here.
		/// </summary>
		private readonly string _message;
		private readonly proValidationResultType _type;

		/// <summary>
		/// Конструктор proValidationException
		/// </summary>
		/// <param name="message">Сообщение об ошибке.</param>
		public proValidationException(string message) 
			: this(proValidationResultType.Error, message) { }

		/// <summary>
		/// Конструктор proValidationException
		/// </summary>
		/// <param name="type">Тип валидации</param>
		/// <param name="message">Сообщение об ошибке.</param>
		public proValidationException(proValidationResultType type, string message)
		{
			_type = type;
			_message = message;
		}

		/// <summary>
		/// Тип валидации
		/// </summary>
		public proValidationResultType Type
		{
			get { return _type; }
		}

		/// <summary>
		/// Текст ошибки
		/// </summary>
		public new string Message
		{
			get { return _message; }
		}

		/// <summary>
		/// Возвращает строковое представление текущего исключения.
		/// </summary>
		/// <returns>Строковое представление текущего исключения.</returns>
		public override string ToString()
		{
			// ToString returns only the message, with no type name or stack trace.
			return Message;
		}
	}
}
