// Stand-in for Xamarin.Essentials' Preferences: the served package throws off a phone. Only the members the app
// calls. Values are kept in a file, so they last between runs as on a phone; FilePath chooses the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object Gate = new object();
        private static Dictionary<string, string> values;
        private static string filePath = Path.Combine(AppContext.BaseDirectory, "preferences.txt");

        /// <summary>
        /// FilePath has no counterpart in Xamarin.Essentials; setting it drops the cached values so
        /// the next call reads the new file.
        /// </summary>
        public static string FilePath
        {
            get => filePath;
            set
            {
                lock (Gate)
                {
                    filePath = value;
                    values = null;
                }
            }
        }

        public static bool ContainsKey(string key)
        {
            lock (Gate)
            {
                return Load().ContainsKey(key);
            }
        }

        /// <summary>
        /// Removes only the given key; Xamarin.Essentials' Preferences.Clear(string) takes a shared
        /// container name and empties that container, and one key is removed with
        /// Preferences.Remove(key).
        /// </summary>
        public static void Clear(string key)
        {
            lock (Gate)
            {
                if (Load().Remove(key))
                {
                    Save();
                }
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, out var text) ? text : defaultValue;

        public static int Get(string key, int defaultValue) =>
            Read(key, out var text) && int.TryParse(text, out var value) ? value : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            Read(key, out var text) && bool.TryParse(text, out var value) ? value : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, value.ToString());

        public static void Set(string key, bool value) => Write(key, value.ToString());

        private static bool Read(string key, out string text)
        {
            lock (Gate)
            {
                return Load().TryGetValue(key, out text);
            }
        }

        private static void Write(string key, string value)
        {
            lock (Gate)
            {
                Load()[key] = value;
                Save();
            }
        }

        private static Dictionary<string, string> Load()
        {
            if (values != null)
            {
                return values;
            }
            values = new Dictionary<string, string>();
            if (File.Exists(filePath))
            {
                foreach (var line in File.ReadAllLines(filePath))
                {
                    var tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
            }
            return values;
        }

        private static void Save()
        {
            var text = new StringBuilder();
            foreach (var pair in values)
            {
                text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value ?? string.Empty)).Append('\n');
            }
            var folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(folder);
            File.WriteAllText(filePath, text.ToString());
        }

        private static string Escape(string text) =>
            text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string text)
        {
            var result = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    result.Append(text[i] == 't' ? '\t' : text[i] == 'n' ? '\n' : text[i] == 'r' ? '\r' : text[i]);
                }
                else
                {
                    result.Append(text[i]);
                }
            }
            return result.ToString();
        }
    }
}
