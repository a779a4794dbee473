using UnityEngine;

/// <summary>
/// The on-screen keyboard: one keyboard object at a time, shown for the input it types into.
/// </summary>
public static class VirtualKeyboard
{
    public enum VirtualKeyboardType
    {
        Default,
        ASCIICapable
    }

    public static GameObject Keyboard { get; private set; }
    public static GameObject Input { get; private set; }
    public static VirtualKeyboardType Type { get; private set; }

    public static void Open(GameObject keyboard, GameObject input, VirtualKeyboardType type)
    {
        Close();
        Keyboard = keyboard;
        Input = input;
        Type = type;
        Keyboard.SetActive(true);
    }

    public static void Close()
    {
        if (Keyboard != null)
        {
            Keyboard.SetActive(false);
        }
        Keyboard = null;
        Input = null;
    }
}
