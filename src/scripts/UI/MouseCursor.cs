/*
 * Replaces the OS cursor with a UI icon that follows the mouse and shows the current brush's paint
 * icon. Start hides the system cursor and clears the icon. Each OnGUI pass moves the object and
 * refreshes the icon, and icon changes also set Mouse.instance.someMove.
 */
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Mixins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenvatec.Farm.UI
{
  public class MouseCursor : Entity
  {
    public Vector3 MousePosition;

    Vector2 hotspot = Vector2.zero;
    CursorMode mode = CursorMode.ForceSoftware;
    public static GameObject image;

    void Start() {
      // Expects a child named "Icon".
      MouseCursor.image = this.transform.Find("Icon").gameObject;
      this.SetCursorVisible(false);
      SetIcon(null);
    }

    void OnGUI() {
      this.UpdatePosition();
      this.UpdateCursor();
    }

    void UpdateCursor() {
      // Shows no icon while the pointer is over UI or while the Inspector paint is active.
      if (Mouse.IsOnGUI || Brush.Paint is Inspector) {
        SetIcon(null);
        return;
      }

      // Try turns a null paint into a null icon, which hides the image.
      SetIcon(Brush.Paint.Try(x => { return x.Icon; }));
    }

    void UpdatePosition() {
      var mouseInScreenSpace = GUIUtility.ScreenToGUIPoint(Input.mousePosition);

      this.transform.position = mouseInScreenSpace;
    }

    void SetIcon(Sprite sprite) {
      if (sprite == null) {
        image.SetActive(false);
        Mouse.instance.someMove = false;
        MouseCursor.image.GetComponent<Image>().sprite = null;
        return;
      }

      // Only a new sprite updates the image and sets someMove, so an unchanged icon does no work
      // on later passes.
      if (MouseCursor.image.GetComponent<Image>().sprite != sprite) {
        Mouse.instance.someMove = true;
        image.SetActive(true);
        MouseCursor.image.GetComponent<Image>().sprite = sprite;
      }
    }

    void SetCursorVisible(bool toggle = true) {
      Cursor.SetCursor(null, this.hotspot, this.mode);
      Cursor.visible = toggle;
    }
  }
}
