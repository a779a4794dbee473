/*
 * Shows a tooltip next to whatever the pointer indicates, using Mouse's per-frame fields and the
 * current brush. Each OnGUI pass picks a source, writes its text, positions and resizes the box,
 * and then shows or hides the children.
 */
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Mixins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenvatec.Farm.UI
{
  public class Tooltip : MonoBehaviour
  {
    public GameObject Origin;
    Text text;

    void Start() {
      this.text = GetComponentInChildren<Text>();
    }

    void OnGUI() {
      ITooltip tooltipObject = GetTooltipObject();

      if (tooltipObject == null) {
        // Hides the children rather than this object, so OnGUI keeps running.
        SetVisible(false);
        return;
      }

      this.text.text = tooltipObject.Tooltip();
      this.UpdatePosition();
      this.UpdateSize();

      SetVisible();
    }

    void UpdatePosition() {
      // Looks the source up again. A source that is not a MonoBehaviour leaves the position
      // unchanged.
      GetTooltipObject().As<MonoBehaviour>().Tap(x => {
        // Screen space overlay
        if (x.GetComponent<RectTransform>()) {
          // UI sources are already in screen space, while world objects are projected through the
          // main camera. Both are offset by Origin's local position.
          transform.position = x.transform.position - Origin.transform.localPosition;
        // World
        } else {
          transform.position = Camera.main.WorldToScreenPoint(x.transform.position)
                             - Origin.transform.localPosition;
        }
      });
    }

    void UpdateSize() {
      // Adds 50 units of width and 75 of height as padding around the text.
      GetComponent<RectTransform>().sizeDelta = new Vector2(this.text.rectTransform.rect.width + 50,
                                                            this.text.rectTransform.rect.height + 75);
    }

    void SetVisible(bool toggle = true) {
      this.Children().ForEach(x => x.SetActive(toggle));
    }

    ITooltip GetTooltipObject() {
      // Priority order: the palette entry under the pointer when over UI. Otherwise, with the
      // Inspector paint and the pointer off UI, an Interactable that has a tooltip, then the
      // Block.
      if ((Mouse.IsOnGUI && Mouse.Palette && Mouse.Palette != null)) {
        return Mouse.Palette;
      } else if (Brush.Paint is Inspector && !Mouse.IsOnGUI) {
        if (Mouse.Interactable != null && Mouse.Interactable is ITooltip) {
          return Mouse.Interactable as ITooltip;
        } else if (Mouse.Block != null) {
          // The cast yields null when the block has no tooltip, which hides the box.
          return Mouse.Block as ITooltip;
        }
      }

      return null;
    }
  }
}
