using System.IO;
using UnityEngine;

/// <summary>
/// Holds the reader of the chosen language, read from the languages file in StreamingAssets.
/// </summary>
public class LangManager : MonoBehaviour
{
    public LanguageReader langReader;
    public bool isLocal = true;
    public string language = "English";
    public string fileName = "Languages.xml";

    void Start()
    {
        SelectLanguage(language, isLocal);
    }

    /// <summary>
    /// A local reader opens the file by its path; otherwise it is handed the file's text.
    /// </summary>
    public void SelectLanguage(string language, bool isLocal)
    {
        string path = Path.Combine(Application.streamingAssetsPath, fileName);
        this.language = language;
        this.isLocal = isLocal;
        langReader = new LanguageReader(isLocal ? path : File.ReadAllText(path), language, isLocal);
    }
}
