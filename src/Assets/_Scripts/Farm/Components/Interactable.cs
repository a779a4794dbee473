/*
 * Keeps a static registry of every live Interactable, adding in Awake and removing in OnDestroy,
 * so Highlight can switch off every outline before turning on its own. The outline wraps the first
 * child Renderer and is built in Start; until then Glow does nothing.
 */
namespace Fenvatec.Farm.Components
{
	using Services;
	using Mixins;
	using System.Collections.Generic;
	using UnityEngine;


	public class Interactable : Entity
	{
		public static List<Interactable> interactables = new List<Interactable>();
		public ObjectOutline outline;


		private void Awake()
		{
			interactables.Add(this);
		}

		protected void Start()
		{
			outline = new ObjectOutline(ObjectOutline.GlowType.Interaction, GetComponentInChildren<Renderer>());
		}

		private void OnDestroy()
		{
			interactables.Remove(this);
		}

		new public static void UnHighlightAll()
		{
			interactables.ForEach(x => x.Glow(false));
		}

		public void Highlight()
		{
			UnHighlightAll();
			Glow(true);
		}

		private void Glow(bool glow)
		{
			if (outline != null)
				outline.SetVisible(glow);
		}
	}
}
