// Stand-in for IsolatedStorageSettings of Silverlight and Windows Phone, which WPF lacks and no
// served package holds. It has only what IsolatedStorageProperty<T> calls: ApplicationSettings,
// Contains, the indexer and Save. The values live in the user's isolated store of the application,
// in one file read on first use and written by Save: each value as its type's name and its JSON.
using System.Collections.Generic;
using System.Text.Json;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "ApplicationSettings.json";
        private static readonly Lazy<IsolatedStorageSettings> Application = new Lazy<IsolatedStorageSettings>(Load);
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return Application.Value; }
        }

        public object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public bool Contains(string key)
        {
            return _values.ContainsKey(key);
        }

        public void Save()
        {
            // key -> [type name, JSON], or null for a null value
            var stored = new Dictionary<string, string[]>();
            foreach (var pair in _values)
            {
                stored[pair.Key] = pair.Value == null
                    ? null
                    : new[] { pair.Value.GetType().AssemblyQualifiedName, JsonSerializer.Serialize(pair.Value, pair.Value.GetType()) };
            }
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.CreateFile(FileName))
            {
                JsonSerializer.Serialize(stream, stored);
            }
        }

        private static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName)) return settings;
                using (var stream = store.OpenFile(FileName, FileMode.Open))
                {
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(stream))
                    {
                        settings._values[pair.Key] = pair.Value == null
                            ? null
                            : JsonSerializer.Deserialize(pair.Value[1], Type.GetType(pair.Value[0], true));
                    }
                }
            }
            return settings;
        }
    }
}
