/*
 * A message box that closes when Return or keypad Enter is pressed while it is active, and can
 * show either plain text or a string looked up by code in the LangManager found in OnEnable.
 */
using UnityEngine;

public class Message : MonoBehaviour
{
    public LangManager lang;
    public UnityEngine.UI.Text _text;

    public void OnEnable()
    {
        lang = GameObject.FindWithTag("LanguageManager").GetComponent<LangManager>();
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            if (gameObject.activeInHierarchy)
            {
                CloseButton();
            }
    }

    public void ChangeMessage(string message)
    {
        _text.text = message;
    }

    public void ChangeMultiLanguageMessage(string code)
    {
        // If the object was inactive, activating it runs OnEnable first, so lang is set before the
        // lookup below.
        gameObject.SetActive(true);
        _text.text = lang.langReader.getString(code);

    }

    public void CloseButton()
    {
        gameObject.SetActive(false);
    }
}
