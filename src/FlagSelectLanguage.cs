/*
 * When clicked, the button asks the LangManager found by the LanguageManager tag to switch to
 * Language, passing that manager's isLocal setting.
 */
using UnityEngine;

public class FlagSelectLanguage : MonoBehaviour
{
    public LangManager lang;  
   public string Language;

    // Use this for initialization
    void Start()
    {
        lang = GameObject.FindWithTag("LanguageManager").GetComponent<LangManager>();

        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            lang.SelectLanguage(Language, lang.isLocal);
        });
    }

}
