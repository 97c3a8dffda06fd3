// Stands in for Prism's navigation parameters (Prism.Common.IParameters, Prism.Navigation's
// INavigationParameters, NavigationParameters, NavigationMode and GetNavigationMode()).
using System.Collections;
using System.Collections.Generic;
using Prism.Navigation;

namespace Prism.Common
{
    /// <summary>Keyed values handed from one page to the next.</summary>
    public interface IParameters : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>The first value under the key, or null when there is none.</summary>
        object this[string key] { get; }

        void Add(string key, object value);

        /// <summary>The value under the key as T, or default(T) when the key is absent.</summary>
        T GetValue<T>(string key);

        /// <summary>True, with the value, when the key is present and its value is a T.</summary>
        bool TryGetValue<T>(string key, out T value);
    }
}

namespace Prism.Navigation
{
    public interface INavigationParameters : Common.IParameters
    {
    }

    /// <summary>Whether a page is reached by going forward to it or by going back to it.</summary>
    public enum NavigationMode
    {
        New,
        Back,
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        /// <summary>Set by the navigation service; kept out of the entries, so they stay the caller's.</summary>
        internal NavigationMode Mode { get; set; } = NavigationMode.New;

        public object this[string key]
        {
            get
            {
                foreach (var entry in _entries)
                    if (entry.Key == key) return entry.Value;
                return null;
            }
        }

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public T GetValue<T>(string key)
        {
            foreach (var entry in _entries)
                if (entry.Key == key) return entry.Value == null ? default : (T)entry.Value;
            return default;
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key == key && entry.Value is T found)
                {
                    value = found;
                    return true;
                }
            }
            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class NavigationParametersExtensions
    {
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters) =>
            parameters is NavigationParameters known ? known.Mode : NavigationMode.New;
    }
}
