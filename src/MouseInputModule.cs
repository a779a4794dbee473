using UnityEngine;

/// <summary>
/// Mouse buttons as the game reads them: held, pressed this frame, released this frame.
/// </summary>
public static class MouseInputModule
{
    public static bool OnLeftMouseButton()
    {
        return Input.GetMouseButton(0);
    }

    public static bool OnRightMouseButton()
    {
        return Input.GetMouseButton(1);
    }

    public static bool OnLeftMouseButton_Press()
    {
        return Input.GetMouseButtonDown(0);
    }

    public static bool OnRightMouseButton_Press()
    {
        return Input.GetMouseButtonDown(1);
    }

    public static bool OnLeftMouseButton_Up()
    {
        return Input.GetMouseButtonUp(0);
    }
}
