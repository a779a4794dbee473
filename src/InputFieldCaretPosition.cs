/*
 * An InputField that saves caretPosition on pointer down and pointer up before the base handling
 * runs, so GetLocalCaretPosition returns the caret as it stood when the pointer event arrived.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputFieldCaretPosition : InputField
{
    public int currentPosition;
   

    public override void OnPointerUp(PointerEventData eventData)
    {
        currentPosition = caretPosition;
        base.OnPointerUp(eventData);
    }

    

    public override void OnPointerDown(PointerEventData eventData)
    {
        currentPosition = caretPosition;
        base.OnPointerDown(eventData);
    }



    public int GetLocalCaretPosition()
    {
        return currentPosition;
    }
}
