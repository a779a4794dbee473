using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonListener : MonoBehaviour
{
    //Text object to show which button has been clicked
    public Text selectedText;

    public void MyClick(GameObject obj)
    {
        //Get the Text from the GameObject (child)
        Text t = obj.GetComponentInChildren<Text>();
        //Set the Text depending on if there is a Text component or not
        selectedText.text = "You selected " + (t != null ? t.text : obj.name);
        //Debug.Log the Text
        Debug.Log(selectedText.text);



        // Checks every active InputField on each click; only one that is still focused gets the
        // key event.
        foreach (InputField inputField in GameObject.FindObjectsOfType(typeof(InputField)))
        {
            // Finally checks for the focused inputfield
            Debug.Log("in: " + inputField.name);
            if (inputField.isFocused)
            {
                inputField.ActivateInputField();
                inputField.Select();

                // false moves the caret without selecting, so the key event inserts at the end and
                // replaces nothing.
                inputField.MoveTextEnd(false);
                inputField.ProcessEvent((Event.KeyboardEvent("C")));
            }

        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {

            // This local shadows the selectedText field and holds the selected UI object.
            GameObject selectedText = EventSystem.current.currentSelectedGameObject;
            if (selectedText != null)
            {
                InputField inputField = selectedText.GetComponent<InputField>();
                if (inputField != null)
                {
                    inputField.ProcessEvent(Event.KeyboardEvent("I"));
                }
            }
        }
    }

}
