/*
 * Walks the source enumerator and converts an element only when Current is read; MoveNext, Reset
 * and Dispose pass straight through to the source, so position and end of sequence are exactly the
 * source's.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Перечислитель обертки над List, который возвращает делает конвертацию из TInput в TReturn
    /// </summary>
    /// <typeparam name="TReturn"></typeparam>
    /// <typeparam name="TInput"></typeparam>
    internal class ListWrapperEnumerator<TReturn, TInput> : IEnumerator<TReturn>
    {
        private readonly Func<TInput, TReturn> _convert;
        private readonly IEnumerator<TInput> _inputEnumerator;

        public ListWrapperEnumerator(IEnumerator<TInput> inputEnumerator, Func<TInput, TReturn> convert)
        {
            _inputEnumerator = inputEnumerator;
            _convert = convert;
        }

        #region IEnumerator<TReturn> Members

        public void Dispose()
        {
            _inputEnumerator.Dispose();
        }

        public bool MoveNext()
        {
            return _inputEnumerator.MoveNext();
        }

        public void Reset()
        {
            _inputEnumerator.Reset();
        }

        public TReturn Current
        {
            // The delegate runs on every read, so reading Current twice converts the same element
            // twice and returns whatever each call produces.
            get { return _convert(_inputEnumerator.Current); }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        #endregion
    }
}
