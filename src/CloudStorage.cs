/*
 * Exposes a key-value store of string values through one shared singleton instance. It adds no
 * checks, caching or conversion of its own, so ready state, stored values and any failures come
 * straight from CloudKeyValueStore. Each public method and its static helper simply pass their
 * arguments on unchanged.
 */
using UnityEngine;

#region Native Interface

/// <summary>
/// Public methods forward to static CloudStorage_ helpers, which hand on to the cloud key-value
/// store.
/// </summary>
public class CloudStorage : NUSingleton<CloudStorage>
{
    public void Init()
    {
        CloudStorage_Init();
    }

    /// <summary>
    /// Lets callers check whether the underlying store is ready before they read or write values.
    /// </summary>
    public bool IsReady()
    {
        return CloudStorage_IsReady();
    }

    public void SetValue(string attribute, string value)
    {
        CloudStorage_SetValue(attribute, value);
    }

    public string GetValue(string attribute)
    {
        return CloudStorage_GetValue(attribute);
    }
    
    public bool HasValue(string attribute)
    {
        return CloudStorage_HasValue(attribute);
    }

    public void Save()
    {
        CloudStorage_Save();
    }

    static void CloudStorage_Init()
    {
        CloudKeyValueStore.Init();
    }

    static bool CloudStorage_IsReady()
    {
        return CloudKeyValueStore.IsReady();
    }

    static void CloudStorage_SetValue(string attribute, string value)
    {
        CloudKeyValueStore.SetValue(attribute, value);
    }

    static string CloudStorage_GetValue(string attribute)
    {
        return CloudKeyValueStore.GetValue(attribute);
    }

    static bool CloudStorage_HasValue(string attribute)
    {
        return CloudKeyValueStore.HasValue(attribute);
    }

    /// <summary>
    /// Unlike the other helpers this one is an instance method, which works because only the
    /// instance method Save calls it.
    /// </summary>
    void CloudStorage_Save()
    {
        CloudKeyValueStore.Save();
    }
}

#endregion
