using System.Collections.Generic;

namespace Util.DI
{
    /// <summary>
    /// Hands values from one scene on to the next. A second Add of the same key replaces the first.
    /// </summary>
    public static class DataStore
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void Add(string key, object value)
        {
            values[key] = value;
        }

        public static T Get<T>(string key)
        {
            return (T) values[key];
        }
    }
}
