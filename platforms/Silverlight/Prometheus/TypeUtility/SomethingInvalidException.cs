/*
 * Exception that either wraps another exception with an empty message or carries an integer read
 * back through CustomData; CastOrConvert throws it when enum parsing fails.
 */
using System;

namespace Prometheus.TypeUtility
{
    public class SomethingInvalidException : Exception
    {
        /// <summary>
        /// Stays 0 unless the int constructor is used.
        /// </summary>
        readonly int _customData;

        public SomethingInvalidException(Exception innerException) 
            : base(string.Empty, innerException)
        { }
        
        public SomethingInvalidException() 
               : base()
        { }

        public SomethingInvalidException(int customData) : base()
        {
            _customData = customData;
        }

        public int CustomData
        {
            get
            {
                return _customData;
            }
        }
    }
}
