/*
 * Shows one child model per growth stage of a crop and exposes its collider for placement math.
 * Init records the starting base point and scale, disables every collider in the hierarchy, sorts
 * Tiers by Growth ascending and shows only the first tier. SetTier hides every tier child, then
 * activates the one whose name matches. Tier names must match direct child object names: lookup
 * goes through transform.Find, and a missing child makes the gameObject access throw.
 */
namespace Fenvatec.Farm.Components
{
    using System;
    using System.Linq;
    using Mixins;
    using UnityEngine;

    public class Crop : MonoBehaviour
	{
		private Tier _currentTier;
        private BoxCollider box;

        [Tooltip("Amount of Stages / Model changes in Crop growth.")]
        public Tier[]   Tiers; // If Tiers.Length == 0 then it's fine
        /// <summary>
        /// An empty Tiers array means the crop has a single static model, so every tier step is
        /// skipped.
        /// </summary>
        public bool     HasTiers { get { return Tiers.Length != 0; } }
        
        /// <summary>
        /// When nothing has been set, this falls back to the first element of Tiers; with no tiers
        /// it returns null.
        /// </summary>
        public Tier     CurrentTier { get { if (HasTiers && _currentTier == null) { _currentTier = Tiers[0]; } return _currentTier; } set { _currentTier = value; } }

        public BoxCollider Box
        {
            get
            {
                if (box == null) {
                    box = GetComponent<BoxCollider>();
                }

                if (box == null && HasTiers)
                {
                    // The fallback is not cached in box, so each access repeats the child lookup
                    // and follows the current tier.
                    return GetObject(CurrentTier.Name).GetComponent<BoxCollider>();
                }

                return box;
            }
        }
        public Vector3 Extents { get { return Vector3.Scale(Box.bounds.extents, transform.lossyScale); } }
		public Vector3 OriginalBase { get; private set; }
        /// <summary>
        /// Bottom-centre of the collider in world space: -center.y + extents.y is passed to
        /// XZ_Vector, the result is scaled by lossyScale and rotated, then added to the position.
        /// </summary>
        public Vector3 Base { get { return transform.position + (transform.rotation * Vector3.Scale(Box.center.XZ_Vector(-Box.center.y + Box.bounds.extents.y), transform.lossyScale)); } }
        public Vector3 OriginalScale { get; private set; }

        private void Start()
        {
			if (HasTiers)
			{
				SetTier(Tiers[0]);
			}
		}

		private GameObject GetObject(string name)
		{
			return transform.Find(name).gameObject;
		}

		private void HideAllTiers()
		{
			if (!HasTiers) { return; }
			foreach (Tier i in Tiers) { GetObject(i.Name).SetActive(false); }
		}

		public void SetTier(Tier tier)
		{
			HideAllTiers();
			CurrentTier = tier;
			GetObject(tier.Name).SetActive(true);
		}

		public void Init(Block block)
		{
			OriginalBase = Base;
			OriginalScale = transform.localScale;
			
			// This covers this object's own collider as well as the children's.
			foreach (Collider c in GetComponentsInChildren<Collider>()) { c.enabled = false; }

			if (HasTiers)
			{
				// After sorting, Tiers[0] holds the lowest Growth threshold, which is the tier
				// shown first.
				Tiers = Tiers.OrderBy(x => x.Growth).ToArray();

				HideAllTiers();
				CurrentTier = Tiers[0];
				GetObject(Tiers[0].Name).SetActive(true);
			}
		}

        [Serializable]
        public class Tier
        {
            [Tooltip("The Growth threshold for when the Stage changes to current one. The first element in the List should always be 0."), Range(1, 100)]
            public int Growth;
            [Tooltip("This is a direct reference to the child component name. When the parent Block reaches this stage of growth, it will enable the child gameobject with the same name.")]
            public string Name;
        }
    }
}
