// Stand-in for BitBenderGames' TouchInputController: it only notes that a press began on a UI
// element, so camera dragging would ignore it, until the button is released.
using UnityEngine;
using UnityEngine.EventSystems;

namespace BitBenderGames
{
    public class TouchInputController : MonoBehaviour
    {
        public bool IsInputOnLockedArea { get; private set; }

        public void OnEventTriggerPointerDown(BaseEventData baseEventData)
        {
            IsInputOnLockedArea = true;
        }

        void Update()
        {
            if (!Input.GetMouseButton(0)) IsInputOnLockedArea = false;
        }
    }
}
