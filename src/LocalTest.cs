/*
 * Overwrites this object's Text every LateUpdate with the content of the "reset" localization
 * entry, looking the entry up again each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Wugner.Localize;

public class LocalTest : MonoBehaviour
{
    public Text textt;
    // Start is called before the first frame update
    void Start()
    {
        textt = GetComponent<Text>();
    }

    void LateUpdate()
    {
        RuntimeVocabularyEntry entry = Localization.GetEntry("reset");
        textt.text = entry.Content;
    }
}
