/*
 * Samples what the pointer is over each time Game.Update calls Update, and publishes the results
 * in static fields that UI and tools read. These are the world Block and Interactable under the
 * cursor on the "MAP" layer, the UI PaintBase under it, and a Sellable chosen from those. The
 * button properties report input only when the pointer is not over UI.
 */
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Interfaces;
using Fenvatec.Farm.Mixins;
using Fenvatec.Farm.Services;
using Fenvatec.Farm.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenvatec.Farm
{
  public class Mouse : MonoBehaviour
  {
    static public Mouse instance;

    static public Vector3 Point;
    static public Block Block;
    static public Interactable Interactable;
    static public ISellable Sellable;
    static public PaintBase Palette;

    public Footprint footprint;
    public GameObject icon;
    public Brush brush;
    public float timeToChangeToNull = 10.0f;


    static public bool IsOnGUI {
      get {
        // Needs an EventSystem in the scene, since EventSystem.current is used without a null
        // check.
        return EventSystem.current.IsPointerOverGameObject();
      }
    }

    public bool Left {
      get {
        return MouseInputModule.OnLeftMouseButton() && !Mouse.IsOnGUI;
      }
    }

    static public bool Right {
      get {
        return MouseInputModule.OnRightMouseButton() && !Mouse.IsOnGUI;
      }
    }

    public bool LeftClick {
      get {
        return MouseInputModule.OnLeftMouseButton_Press() && !Mouse.IsOnGUI;
      }
    }

    static public bool RightClick {
      get {
        return MouseInputModule.OnRightMouseButton_Press() && !Mouse.IsOnGUI;
      }
    }

    public bool isClicked;
    public bool click;
    public bool someMove;
    public float timer;

    void Awake() {
      Mouse.instance = this;
    }

    void Start() {
      this.footprint = FindObjectOfType<Footprint>();
    }

    public void Update() {
      Mouse.Point = Input.mousePosition;
      Mouse.Block = CastRay.HitObject<Block>(Mouse.Point, "MAP");
      Mouse.Interactable = CastRay.HitObject<Interactable>(Mouse.Point, "MAP");
      Mouse.Palette = GUIRay.HitObject<PaintBase>();

      // Sellable is only ever assigned here, never cleared. When the pointer is over neither a
      // Block nor a sellable Interactable, it keeps its last value.
      if (Mouse.Block != null) {
        Mouse.Sellable = Mouse.Block;
      }

      // Runs after the block check, so a sellable Interactable wins over the Block beneath it.
      if (Mouse.Interactable is ISellable) {
        Mouse.Sellable = Mouse.Interactable as ISellable;
      }
    }
  }
}
