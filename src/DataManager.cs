using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps serializable values in PlayerPrefs, each as XML under its key.
/// </summary>
public static class DataManager
{
    public static void SaveData<T>(string key, T value)
    {
        var writer = new StringWriter();
        new XmlSerializer(typeof(T)).Serialize(writer, value);
        PlayerPrefs.SetString(key, writer.ToString());
    }

    public static T LoadData<T>(string key)
    {
        return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(PlayerPrefs.GetString(key)));
    }
}
