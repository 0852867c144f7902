using UnityEngine;

#region Native Interface

/// <summary>
/// Public methods forward to static CloudStorage_ helpers. As written, IsReady is always true,
/// HasValue always false, GetValue returns an empty string, and SetValue and Save store nothing.
/// </summary>
public class CloudStorage : NUSingleton<CloudStorage>
{
    public void Init()
    {
        CloudStorage_Init();
    }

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
    }

    static bool CloudStorage_IsReady()
    {
        return true;
    }

    static void CloudStorage_SetValue(string attribute, string value)
    {
    }

    static string CloudStorage_GetValue(string attribute)
    {
        return string.Empty;
    }

    static bool CloudStorage_HasValue(string attribute)
    {
        return false;
    }

    void CloudStorage_Save()
    {

    }
}

#endregion
