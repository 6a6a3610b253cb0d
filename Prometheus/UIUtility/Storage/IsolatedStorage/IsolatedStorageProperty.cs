/*
 * Backs StorageProperty with the application's IsolatedStorageSettings dictionary, using the
 * property name as the key. Writes put the value in that dictionary and, only when autoSave was
 * passed as true, persist it at once with Save.
 */
using System;
using System.IO.IsolatedStorage;

namespace Prometheus.UIUtility.Storage.IsolatedStorage
{
    public class IsolatedStorageProperty<T> : StorageProperty<T>
    {
        readonly bool _autoSave;

        public IsolatedStorageProperty(string name, bool autoSave = false, bool singletonLock = true, Func<T> lazyLoad = null) : base(name, singletonLock, lazyLoad)
        {
            _autoSave = autoSave;
        }

        protected override bool IsPropertyExists(string name)
        {
            return IsolatedStorageSettings.ApplicationSettings.Contains(name);
        }

        protected override T GetValue(string name)
        {
            // The stored object is cast to T, so a value stored under this key with another type
            // throws InvalidCastException here.
            return (T) IsolatedStorageSettings.ApplicationSettings[name];
        }
        protected override void SetValue(string name, T value)
        {
            IsolatedStorageSettings.ApplicationSettings[name] = value;
            if(_autoSave)
            {
                IsolatedStorageSettings.ApplicationSettings.Save();
            }
        }
    }
}
