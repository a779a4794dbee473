/*
 * Sets a UI Text, or a TextMesh if there is no UI Text, on this object to the string named param
 * from the LangManager's reader. It does this when enabled and again on every frame while the
 * reader's update flag is set.
 */
using UnityEngine;

public class TranslatedText : MonoBehaviour
{
    public LangManager lang;

    [Tooltip("The string name (Index) in the XML field.")]
    public string param;


    void OnEnable()
    {
        lang = GameObject.FindWithTag("LanguageManager").GetComponent<LangManager>();

        if (lang != null && lang.langReader != null)
        {
            UpdateText();
        }
    }


    void Update()
    {
        if (lang != null)
        {
            if (lang.langReader != null)
            {
                if (lang.langReader.update)
                {
                    UpdateText();
                }
            }
           
        }
    }

    void UpdateText()
    {
        // A key missing from the reader gives an empty string; if the object has neither
        // component, nothing changes.
        if (GetComponent<UnityEngine.UI.Text>() != null)
        {
            GetComponent<UnityEngine.UI.Text>().text = lang.langReader.getString(param);
        }
        else if (GetComponent<TextMesh>() != null)
        {
            GetComponent<TextMesh>().text = lang.langReader.getString(param);
        }
    }
}
