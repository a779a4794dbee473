/*
 * Sets MobileControls.instance.mouseOver while the pointer is over this UI element and clears it
 * on exit.
 */
using UnityEngine;
using Fenvatec.Farm.Components;
using UnityEngine.EventSystems;

public class IsOverScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        // MobileControls.instance must already be set before any pointer event arrives.
        MobileControls.instance.mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MobileControls.instance.mouseOver = false;
    }

}
