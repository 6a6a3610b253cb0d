/*
 * Exception that either wraps an inner exception, with an empty message, or carries an integer
 * code.
 */
using System;

namespace Prometheus.TypeUtility
{
	public class SomethingInvalidException : Exception
	{
		/// <summary>
		/// Stays 0 unless the integer constructor is used.
		/// </summary>
		private readonly int _customData;

		public SomethingInvalidException(Exception innerException)
			: base(string.Empty, innerException)
		{
		}

		public SomethingInvalidException()
		{
		}

		public SomethingInvalidException(int customData)
		{
			this._customData = customData;
		}

		public int CustomData
		{

			get
			{
				return this._customData;
			}
		}
	}
}
