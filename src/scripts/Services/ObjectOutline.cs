/*
 * Highlights renderers by swapping their material arrays for glow copies. Construction captures
 * each renderer's current materials and builds one glow material per slot from the Resources asset
 * named after the glow type, carrying over texture and color. SetVisible then switches between the
 * two arrays.
 */
using System.Linq;
using Fenvatec.Farm.Mixins;
using UnityEngine;

namespace Fenvatec.Farm.Services
{
  /**
   * Glow current object with SelectedGlow material.
   */
  public class ObjectOutline
  {
    public enum GlowType
    {
      Interaction
    }

    class RendererData
    {
      Renderer renderer;
      Material[] original;
      Material[] glow;

      public RendererData(Renderer renderer, GlowType type) {
        this.renderer = renderer;
        // The originals are captured once. Material changes made on the renderer after
        // construction are replaced by these on the next swap.
        this.original = renderer.materials;
        this.glow = this.original.Select(x => {
          // Loads "Materials/InteractionGlow" for the single glow type once per slot, and creates
          // a separate copy for each slot.
          return new Material((Material) Resources.Load("Materials/" + type.ToString() + "Glow"));
        }).ToArray();

        this.glow.EachWithIndex((x, i) => {
          // Indexes match, so slot i glows with slot i's texture and tint.
          x.SetTexture("_MainTex", this.original[i].mainTexture);
          x.SetColor("_Color", this.original[i].color);
        });
      }

      public void Glow() {
        renderer.materials = this.glow;
      }

      public void Original() {
        renderer.materials = this.original;
      }
    }

    RendererData[] renderers;
    bool highlighted;

    public ObjectOutline(GlowType type, Renderer renderer) {
      this.Initialize(type, new Renderer[] { renderer });
    }

    public ObjectOutline(GlowType type, Renderer[] renderers) {
      this.Initialize(type, renderers);
    }

    void Initialize(GlowType type, Renderer[] renderers) {
      this.renderers = renderers.Select(x => new RendererData(x, type)).ToArray();
      highlighted = false;
    }

    public void SetVisible(bool toggle) {
      // A call with the current state does nothing, so this can be called every frame.
      if (toggle == highlighted) return;
      highlighted = toggle;

      foreach (var vals in this.renderers) {
        if (toggle) {
          vals.Glow();
        } else {
          vals.Original();
        }
      }
    }
  }
}
