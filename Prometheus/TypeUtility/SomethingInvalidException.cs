/*
 * Exception for unexpected states that can wrap an inner exception with an empty message or carry
 * an integer code.
 */
using System;

namespace Prometheus.TypeUtility
{
    /// <summary>
    /// Базовое исключение для непредвиденных случаев
    /// </summary>
    public class SomethingInvalidException : Exception
    {
        private readonly int _customData;
        public SomethingInvalidException(Exception innerException) : base(string.Empty, innerException) { }

        public SomethingInvalidException() { }
        /// <summary>
        /// CustomData stays 0 unless this constructor is used.
        /// </summary>
        public SomethingInvalidException(int customData)
        {
            _customData = customData;
        }

        public int CustomData
        {
            get { return _customData; }
        }
    }
}
