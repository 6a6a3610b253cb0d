/*
 * Presents any sequence of TInput as a sequence of TReturn without copying it: enumerating the
 * wrapper gets a fresh enumerator from the source and hands it, with the conversion delegate, to
 * ListWrapperEnumerator, which converts each element as it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prometheus.Binding.ReadOnly
{
    /// <summary>
    /// Обертка над List, которая конверирует каждый элемент из TInput в TReturn
    /// </summary>
    /// <typeparam name="TReturn"></typeparam>
    /// <typeparam name="TInput"></typeparam>
    internal class ListWrapper<TReturn, TInput> : IEnumerable<TReturn>
    {
        private readonly Func<TInput, TReturn> _convert;
        private readonly IEnumerable<TInput> _inputCollection;

        public ListWrapper(IEnumerable<TInput> inputCollection, Func<TInput, TReturn> convert)
        {
            _inputCollection = inputCollection;
            _convert = convert;
        }

        #region IEnumerable<TReturn> Members

        public IEnumerator<TReturn> GetEnumerator()
        {
            // A new source enumerator per call lets the wrapper be enumerated several times, each
            // pass seeing the source's current contents.
            IEnumerator<TInput> inputEnumerator = _inputCollection.GetEnumerator();
            return new ListWrapperEnumerator<TReturn, TInput>(inputEnumerator, _convert);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
