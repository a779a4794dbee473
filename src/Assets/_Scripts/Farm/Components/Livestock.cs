/*
 * Simulates a farm animal that walks to nearby crop blocks, eats them, grows, starves, and can be
 * sold or die. Start seeds new animals and launches three coroutines: one picks a random reachable
 * crop every 10–30 seconds, one plays a sound on a similar interval, and LongUpdate runs Grow and
 * Starve about every 1.3 seconds. Update feeds the animator from agent speed and, on arrival,
 * consumes the target block to eat or else retargets. Growth sets both scale and sell price; Sell
 * and Die delete the saved cow matching the object name and save at once.
 */
namespace Fenvatec.Farm.Components
{
    using System.Collections;
    using Interfaces;
    using Mixins;
    using Services;
    using System.Linq;
    using System.Text;
    using UI;
    using UnityEngine;
	using UnityEngine.AI;
	using Wugner.Localize;
	

	public class Livestock : Interactable, ITooltip, ISellable
	{
		public string       Name;
		public int          BuyCost;
        public int          MaxSellPrice;
		public int          Hunger;
		public AudioClip[]  Sounds;

		private Vector3         scale;
        public float              growth;
		private float           satiation;
		public float              speed;
		private Timer           timer;
		private Block           target;

		private NavMeshAgent    nav;
		private SoundPlayer     soundplayer;
		private Animator        animator;
        public float satiations;

        /// <summary>
        /// Both properties clamp writes to 0..100, which lets Starve test Satiation == 0 exactly
        /// once it bottoms out.
        /// </summary>
        public float Growth
        {
            get
            {
             return growth;
            }
            set
            {
                growth = Mathf.Clamp(value, 0f, 100f);
            }
        }
        public float Satiation
        {
            get
            {
                return satiation;
            }
            set
            {
                satiation = Mathf.Clamp(value, 0f, 100f);
            }
        }
        private void Start()
		{
			base.Start();
			scale = transform.localScale;
			// Growth starts at 50 and Starve kills below 40, so a net loss of ten points is fatal.
			// A loaded animal keeps the growth and satiation its save gave it.
			if (growth == 0)
			{
				Growth = 50;
				Satiation = 100;
			}
			timer = new Timer(0.2f);

			nav = GetComponent<NavMeshAgent>();
			animator = GetComponent<Animator>();
			soundplayer = new SoundPlayer(GetComponent<AudioSource>());

			StartCoroutine(PerformForage());
			StartCoroutine(PerformSounds());
			StartCoroutine(LongUpdate());

			// An immediate tick makes scale match growth before the first LongUpdate delay ends.
			Grow();
			Starve();

		}

        void Update()
        {
            animator.SetFloat("Velocity", nav.velocity.magnitude);
            nav.speed = speed;
			satiations = Satiation;
            // target is not cleared after eating, so Consume is called on the same block every
            // frame while the agent stays arrived, feeding each time it succeeds.
            if (target != null && nav.IsFinished())
            {
                if (target.Consume())
                {
                    Feed();
                }
                else
                {
                    // GoToCrop ignores null and the current target, so the animal stays put until
                    // another crop qualifies.
                    GoToCrop(RandomCrop());
                }
            }
        }

        IEnumerator LongUpdate()
        {
            yield return new WaitForSeconds(1.3f);
            Grow();
            Starve();
            // Restarts itself instead of looping, so each tick starts a fresh coroutine from the
            // previous one.
            StartCoroutine(LongUpdate());
        }
       


        void Scale()
		{
			// Scales the spawn-time localScale captured in Start by NormalizedGrowth.
			transform.localScale = NormalizedGrowth() * scale;
		}

        public void Sell()
        {
            Money.Value += SellValue();
			
			
			// FindIndex returns -1 when no saved cow has this name, and RemoveAt(-1) throws after
			// the money has already been added, so the save and destroy are skipped.
			ItemsSaveManager.instance.cows.RemoveAt(ItemsSaveManager.instance.cows.
				FindIndex(x => x.cowName == transform.name));
			CoreManager.instance.saveManager.SaveAll();
			Destroy(gameObject);

		}

		public int SellValue()
		{
			return Mathf.RoundToInt(NormalizedGrowth() * MaxSellPrice);
        }

		public float NormalizedGrowth()
		{
			return Normalize.GetValue(Growth, 100f);
		}

		public void Feed()
		{
			// Adds one starve step plus 1 × Clock.DeltaTime; with Hunger 10 the step is 0.05.
			Satiation += (StarveAmount() + (1 * Clock.DeltaTime));
		}

		public void Die()
		{
			// RemoveAll tolerates a missing entry, unlike the lookup in Sell.
			ItemsSaveManager.instance.cows.RemoveAll(x => x.cowName == transform.name);
			CoreManager.instance.saveManager.SaveAll();
			Destroy(this.gameObject);
		}
		

		public string Tooltip()
		{
			return new StringBuilder().Tap(x => {
				x.Append(Name + "\n");
				x.Append(Localization.GetEntry("growth").Content + " " + (int) Growth + "\n");
                x.Append(Localization.GetEntry("satiation").Content + " " + (int)Satiation + "\n");
				x.Append(Localization.GetEntry("value").Content + " $" + SellValue());
			}).ToString();
		}

		IEnumerator PerformForage()
		{
			while (true)
			{
				GoToCrop(RandomCrop());
				yield return new WaitForSeconds(Random.Range(10f, 30f));
			}
		}

		IEnumerator PerformSounds()
		{
			while (true)
			{
				yield return new WaitForSeconds(Random.Range(10f, 30f));
				soundplayer.Play(Sounds, 1f);
			}
		}

		Block RandomCrop()
		{
			// Only Block colliders within 1 unit that are crops and fully reachable by the agent
			// qualify. When none do, DefaultIfEmpty hands Sample a one-element list holding null.
			return Physics.OverlapSphere(transform.position, 1)
				.Select(x => x.GetComponent<Block>())
				.Compact()
				.Where(x => x.IsCrop && HasPath(x.transform.position))
				.DefaultIfEmpty().ToList().Sample();
		}

		void GoToCrop(Block crop)
		{
			if (crop != null && crop != target)
			{
				target = crop;
				nav.SetDestination(NavMeshRay.HitPoint(crop.transform.position, "MAP", "Walkable"));
			}
		}

		void Face(Vector3 target)
		{
			if (!transform.IsFacing(target))
			{
				transform.LerpRotate(target, 1000 * Time.deltaTime);
			}
		}

		bool HasPath(Vector3 destination)
		{
			NavMeshPath np = new NavMeshPath();
			nav.CalculatePath(destination, np);
			return np.status == NavMeshPathStatus.PathComplete;
		}

		void Grow()
		{
			// Example: BuyCost 100 gives 50 / 6000 ≈ 0.0083 growth per 1.3 s tick, so cheaper
			// animals grow faster.
			Growth += 50 / (BuyCost * 60f);
			Scale();
		}

		void Starve()
		{
			// Each tick removes half a starve step; with Hunger 10 that is 0.025, so full
			// satiation lasts 4000 ticks, about 5200 seconds.
			Satiation -= (StarveAmount() * 0.5f);
			if (Satiation == 0.0f) {
				// At the clamped floor, growth drops by twice what Grow adds, so the net loss per
				// tick is one Grow step.
				Growth -= 2f * (50 / (BuyCost * 60f));
			}
			if (Growth < 40)
			{
				Die();
			}
		}

		float StarveAmount()
		{
			return Hunger * 0.005f;	
		}

		public bool CanSell()
		{
			// SellValue is an int, so selling needs a rounded price of at least 2.
			return SellValue() > 1f;
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}
	}
}
