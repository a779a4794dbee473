/*
 * Gives the object a random yaw at start, snapped to a multiple of Increment degrees; Increment 90
 * yields 0, 90, 180, 270 or 360.
 */
using UnityEngine;

namespace Fenvatec.Farm.Components
{
	public class RandomRotation : MonoBehaviour
	{
		[Range(1, 360)]
		public int Increment = 1;
		
		void Start()
		{
			transform.localEulerAngles = new Vector3(0, RandomAngle(), 0);
		}

		private float RandomAngle()
		{
			return Mathf.Round(Random.Range(0, 360f) / Increment) * Increment;
		}
	}
}
