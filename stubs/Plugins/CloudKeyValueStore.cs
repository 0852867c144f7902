// Stand-in for the cloud key-value store behind CloudStorage: keeps the values for the life of
// the process, apart from the device's PlayerPrefs. Ready once initialised.
using System.Collections.Generic;

public static class CloudKeyValueStore
{
    static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();
    static bool s_ready;

    public static void Init() { s_ready = true; }
    public static bool IsReady() { return s_ready; }
    public static void SetValue(string key, string value) { s_values[key] = value; }
    public static string GetValue(string key) { string v; return s_values.TryGetValue(key, out v) ? v : string.Empty; }
    public static bool HasValue(string key) { return s_values.ContainsKey(key); }
    public static void Save() { }

    /// <summary>A test's own call: a new account with an empty cloud.</summary>
    public static void Clear() { s_values.Clear(); s_ready = false; }
}
