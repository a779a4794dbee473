/*
 * Opens a VirtualKeyboard in ASCII mode for inputObject, or for this object if that is unset;
 * closing it saves the addons first and then closes the keyboard.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OpenVirtualKeyboard : MonoBehaviour
{
    public GameObject VirtualKeyboardObject;

    private GameObject inputObject;

    public void OpenKeyboard()
    {
        VirtualKeyboard.Open(VirtualKeyboardObject, inputObject != null ? inputObject : this.gameObject, VirtualKeyboard.VirtualKeyboardType.ASCIICapable);
    }

    public void CloseKeyboard()
    {
        AddonsManager.instance.SaveAddons();
        VirtualKeyboard.Close();
    }
}
