// Stands in for Unity's PlayerPrefs, Application, SystemInfo and SystemLanguage (prefs kept in a JSON file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        {
                            foreach (JsonProperty property in document.RootElement.EnumerateObject())
                                _values[property.Name] = property.Value.GetString();
                        }
                    }
                }
                return _values;
            }
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            // Every change is written to the file at once, where Unity keeps changes in memory
            // until PlayerPrefs.Save or a normal quit.
            Write();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Write();
        }

        // Called by Engine.Reset: the prefs are read again from the file on next use.
        internal static void ResetPrefs()
        {
            _values = null;
        }

        private static void Write()
        {
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, string> pair in Values)
                    writer.WriteString(pair.Key, pair.Value);
                writer.WriteEndObject();
            }
            File.WriteAllBytes(FilePath, stream.ToArray());
        }
    }

    public enum SystemLanguage { English, Spanish, Unknown }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                // Only English and Spanish are told apart. Every other culture gives Unknown,
                // where Unity's enum names many more languages.
                return code == "en" ? SystemLanguage.English : code == "es" ? SystemLanguage.Spanish : SystemLanguage.Unknown;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BecomeALegend");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // The URL is only printed, where Unity would open it in the browser.
            Console.WriteLine("OpenURL: " + url);
        }

        // As the player quitting: the live scripts get OnApplicationQuit once, then the host's loop ends.
        public static void Quit()
        {
            if (UnityStandIn.Engine.QuitRequested)
                return;
            UnityStandIn.Engine.QuitRequested = true;
            foreach (MonoBehaviour script in UnityStandIn.Engine.FindAll<MonoBehaviour>())
                if (script.gameObject.activeInHierarchy)
                    UnityStandIn.Engine.Send(script, "OnApplicationQuit");
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
