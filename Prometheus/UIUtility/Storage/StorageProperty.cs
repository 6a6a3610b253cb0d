using System;
using System.Diagnostics;
using System.Threading;

namespace Prometheus.UIUtility.Storage
{
    [DebuggerDisplay("Value={ValueForDebugger}")]
    public abstract class StorageProperty<T>
    {
        readonly Func<T> _lazyLoad;
        readonly string _name;
        readonly bool _singletonLock;

        bool _isInitialized;
        T _localValue;

        /// <summary>
        /// Инициализация оболочки над сторадж типа "ключ-значение"
        /// </summary>
        /// <param name="name">Имя свойствва (ключ)</param>
        /// <param name="singletonLock">Включить синхронизацию доступа к свойству из разных тредов(если выключен то свойство не потокобезопасно)</param>
        /// <param name="lazyLoad">Функция лениваой инициализации при первом чтении</param>
        protected StorageProperty(string name, bool singletonLock, Func<T> lazyLoad)
        {
            _name = name;
            _singletonLock = singletonLock;
            _lazyLoad = lazyLoad;
        }

        /// <summary>
        /// Существует ли свойство со значением
        /// </summary>
        public bool Exists
        {
            get { return Do(() => IsPropertyExists(_name)); }
        }

        /// <summary>
        /// Значение для дебага в студии
        /// </summary>
        public Object ValueForDebugger
        {
            get
            {
                // Before the first read this reports only whether the key exists; it never loads
                // the stored value itself.
                if(!_isInitialized && !Exists)
                    throw new InvalidOperationException("Value has not been created yet");
                return _localValue;
            }
        }

        /// <summary>
        /// Значение свойства
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public T Value
        {
            get
            {
                return Do(() =>
                    {
                        // Only the first read touches storage; later reads return the cached
                        // field, so outside changes to the same key are not seen.
                        if(!_isInitialized) // if first read then load from storage
                        {
                            // A missing key is filled through SetDefault, which goes through the
                            // Value setter and so also writes the default to storage.
                            if(!Exists)
                                SetDefault();
                            else
                            {
                                _localValue = GetValue(_name);
                            }
                        }

                        return _localValue;
                    });
            }
            set
            {
                Do<object>(() =>
                    {
                        // Storage is written before the cache, so if SetValue throws the cached
                        // value and the initialized flag stay as they were.
                        SetValue(_name, value);
                        _localValue = value;
                        _isInitialized = true;
                        return null;
                    });
            }
        }

        /// <summary>
        /// With singletonLock on, every read and write of every property runs under the one shared
        /// ThreadLocker.
        /// </summary>
        private TRetT Do<TRetT>(Func<TRetT> func)
        {
            if(_singletonLock)
                Monitor.Enter(IsolatedStoragePropertyHelper.ThreadLocker);

            try
            {
                return func();
            }
            finally
            {
                if(_singletonLock)
                    Monitor.Exit(IsolatedStoragePropertyHelper.ThreadLocker);
            }
        }

        /// <summary>
        /// Задать значение по умолчанию
        /// </summary>
        public void SetDefault()
        {
            // lazyLoad runs only when the key is missing on first read or when SetDefault is
            // called directly.
            Value = _lazyLoad != null ? _lazyLoad() : default(T);
        }

        protected abstract bool IsPropertyExists(string name);

        protected abstract T GetValue(string name);
        protected abstract void SetValue(string name, T value);
    }
}
