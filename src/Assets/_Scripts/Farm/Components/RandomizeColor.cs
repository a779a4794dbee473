/*
 * At start, shifts the HSV value of this renderer's material colour by a random amount in [-0.1,
 * 0.1], so copies of one prefab differ slightly in brightness.
 */
using UnityEngine;

namespace Fenvatec.Farm.Components
{
    using Mixins;
	using Services;

	public class RandomizeColor : MonoBehaviour
	{
		void Start()
		{
			float brightness = Random.Range(-10f, 10f) * 0.01f;

			MeshRenderer renderer = GetComponent<MeshRenderer>();

			renderer.material.color = new HSVColor(renderer.material.color).Tap(x =>
			{
				x.v += brightness;
			}).ToColor();
		}
	}
}
