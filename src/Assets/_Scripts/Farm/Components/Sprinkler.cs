/*
 * Waters nearby Blocks each frame. Start sizes the radius projector and gathers blocks, a Timer
 * built with 1 triggers refreshes of the list from a physics sphere of Radius, and Update calls
 * Hydrate(1) on each cached block while slowly spinning the sprinkler. PlaceOn snaps it just above
 * a block, parents it there and hides the radius preview, which ShowRadius toggles and a right
 * click hides.
 */
namespace Fenvatec.Farm.Components
{
    using System.Linq;
    using Interfaces;
    using Mixins;
    using Services;
    using UI;
    using UnityEngine;

    public class Sprinkler : MonoBehaviour
	{
		private Timer timer;
		private Block[] crops;

		[Range(0, 10)]
		public int Radius;

		private void Start()
		{
			UpdateSprinklerRadius();
			timer = new Timer(1);
			UpdateCrops();
		}

		private void Update()
		{
			this.Rotate();

			if (timer.Update) { UpdateCrops(); }

            if (Mouse.Right)
            {
                GetComponentInChildren<Projector>().enabled = false;
            }
            
			// Hydrate runs every frame with a fixed 1, so the total water a block receives depends
			// on frame rate.
			crops.ForEach(x => x.Hydrate(1));
		}
		
		public void UpdateSprinklerRadius()
		{
			// Example: Radius 4 gives an orthographic size of 6, the preview's half-height.
			this.GetComponentInChildren<Projector>().orthographicSize = Radius * 1.5f;
		}

		public void PlaceOn(Block block)
		{
			this.transform.position = block.transform.position + new Vector3(0, 0.55f, 0);
			this.transform.SetParent(block.transform);

			GetComponentInChildren<Projector>().enabled = false; //turn off show for sprinkler radius
		}

		public void ShowRadius(bool toggle)
		{
			GetComponentInChildren<Projector>().enabled = toggle; //show or hide the sprinkler radius
		}

		public void StopSprinkler()
		{
			GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x => x.Stop());
		}

		public void StartSprinkler()
		{
			GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x => x.Play());
		}
		
		private void UpdateCrops()
		{
			this.crops = CropsInRadius(transform.position, Radius);
		}

		private static Block[] CropsInRadius(Vector3 position, float radius)
		{
			// Any collider whose object carries a Block is included, crop or not.
			return Physics.OverlapSphere(position, radius)
				.Select(x => x.gameObject.GetComponent<Block>())
				.Compact()
				.ToArray();
		}
		
		private void Rotate()
		{
			this.transform.localEulerAngles += new Vector3(0, 0.2f, 0);
		}
	}
}
