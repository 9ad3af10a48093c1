// Stand-in for UnityEngine (the Unity engine runtime): PlayerPrefs, key/value settings kept in
// PlayerPrefs.json in EngineHost.SaveDirectory; read on first use, written by Save() and on quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the settings in three typed dictionaries serialized as JSON, unlike Unity's platform
    /// storage. Setting a key under one type drops it from the other two, and DeleteAll and the
    /// setters change only memory until Save writes the file.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(EngineHost.SaveDirectory, "PlayerPrefs.json");

        // (Re)reads the file when first used or when the save folder has changed.
        static Store Data
        {
            get
            {
                string path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    store = new Store();
                    try
                    {
                        if (File.Exists(path))
                            store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                    }
                }
                return store;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key) => Data.floats.TryGetValue(key, out float v) ? v : 0f;
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value;
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
            loadedFrom = FilePath;
        }

        public static void Save()
        {
            Store data = Data;
            Directory.CreateDirectory(EngineHost.SaveDirectory);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, options));
        }
    }
}
