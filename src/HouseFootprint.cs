/*
 * Shows, hides and tints a Projector on the same GameObject. The Projector is cached in Awake, so
 * the other methods rely on Awake having run first.
 */
using UnityEngine;

public class HouseFootprint : MonoBehaviour {
    Projector projector;
    private void Awake() {
        projector = GetComponent<Projector>();
    }

    public void Show() {
        projector.enabled = true;
    }
    public void Hide() {
        projector.enabled = false;
    }
    public void IndicateRed() {
        projector.material.color = new Color32(255, 0,0,155);
    }
    public void IndicateGreen() {
        projector.material.color = new Color32(0, 165, 0, 155);
    }
}
