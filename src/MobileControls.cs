/*
 * Drives an on-screen thumbstick that scrolls the camera. OnGUI reads the pointer, starts dragging
 * on a left press while mouseOver is set and stops on release. While dragging, it scrolls
 * CameraMovement toward the pointer with a power taken from the distance clamped to MovementRange,
 * and moves the stick graphic to match. CheckDouble resets the camera on a quick second press near
 * the stick. The static instance is assigned in Awake, so the last copy to wake wins.
 */
using UnityEngine;
using Fenvatec.Farm;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;

public class MobileControls : MonoBehaviour
{
    public static MobileControls instance;
    public bool IsActivated;
    public GameObject ThumbStick;
    public float MovementRange;
    public float LeashRange;
    public float Speed;
    Vector3 direction;
    public float lastT;
    float power;
    public float distance;
    Vector3 origin;
    CameraMovement cam;
    Vector3 mouse;
    public bool mouseOver;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        cam = FindObjectOfType<CameraMovement>();
        origin = ThumbStick.transform.localPosition;
        // Starting far in the past keeps the first press from counting as a double tap.
        lastT = -1000;
    }

    void Update()
    {
    }

    void OnGUI()
    {
        CheckDouble();

        Vector3 pos = GUIUtility.ScreenToGUIPoint(Input.mousePosition);
        // Skips any call where the pointer maps to exactly the GUI origin.
        if (pos == Vector3.zero) { return; }

        mouse = pos;
        distance = Vector3.Distance(transform.position, mouse);

        if (MouseInputModule.OnLeftMouseButton())
        {
            if (mouseOver)
            {
                IsActivated = true;
            }
        }
        if (MouseInputModule.OnLeftMouseButton_Up())
        {
            IsActivated = false;
        }

        if (IsActivated)
        {
            Debug.Log("doinggg");

            direction = (mouse - transform.position).normalized;
            // Screen y is copied into z for the camera's ground plane, while y itself is left as
            // is.
            direction.z = direction.y;

            power = Normalize.GetValue(Mathf.Clamp(distance, 0, MovementRange), MovementRange);

            cam.Scroll(direction, power * Speed);

            ThumbStick.transform.localPosition = origin + direction * power * MovementRange;

            float x = Mathf.Clamp(ThumbStick.transform.localPosition.x, -MovementRange, MovementRange);
            float y = Mathf.Clamp(ThumbStick.transform.localPosition.y, -MovementRange, MovementRange);

            // Assigning a Vector2 sets z to 0, and each axis stays within ±MovementRange.
            ThumbStick.transform.localPosition = new Vector2(x, y);
        }
        else
        {
            power = 0;
            direction = Vector3.zero;
            ThumbStick.transform.localPosition = origin;
        }
    }

    void CheckDouble()
    {
        if (Mouse.instance.Left)
        {
            if (distance <= MovementRange)
            {
                float time = Time.time - lastT;

                // Only a press 0.05–0.2 s after the previous one counts. The lower bound ignores
                // presses that land almost together, and lastT updates on every press within
                // range.
                if (time > 0.05f && time < 0.2f)
                {
                    cam.Reset();
                }

                lastT = Time.time;
            }
        }
    }
}
