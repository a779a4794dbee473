/*
 * Toggles a Projector on and off and tints its material red or green, both at alpha 155. The
 * projector is fetched in Awake, so Show, Hide and the tint methods must not run before it.
 */
namespace Fenvatec.Farm.Components
{
    using UnityEngine;

    [RequireComponent(typeof(Projector))]
    public class Footprint : MonoBehaviour
    {
        private Projector projector;

        private void Awake()
        {
            projector = GetComponent<Projector>();
        }

        public void Show()
        {
            projector.enabled = true;
        }

        public void Hide()
        {
            projector.enabled = false;
        }

        public void IndicateRed()
        {
            projector.material.color = new Color32(255, 0, 0, 155);
        }

        public void IndicateGreen()
        {
            projector.material.color = new Color32(0, 165, 0, 155);
        }
	}
}
