/*
 * Models one map tile of the farm: it stores crop settings tuned in the editor, runs a growth and
 * hydration cycle once per second, and drives the look of its child Crop objects through color,
 * scale, tier and position. Awake sets the starting Growth and Hydration and binds the crops.
 * Start then begins the timed loop, which grows, dries, withers or kills the block and refreshes
 * the visuals. Growth stays within 0 to GrowSize and Hydration within 0 to 100 through their
 * clamping setters. Selling pays out from the current growth, and Replace swaps the block for
 * another prefab, records the swap in ItemsSaveManager and saves.
 */
using NaughtyAttributes;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using Fenvatec.Farm.Interfaces;
using Fenvatec.Farm.Mixins;
using Fenvatec.Farm.Services;
using Fenvatec.Farm.UI;
using Wugner.Localize;

namespace Fenvatec.Farm.Components
{
    /// <summary>
    /// Dropdown levels that ColorVariationValue and DroughtToleranceValue turn into numbers. Zero
    /// falls to their default case, which gives a color variation of 0 and a drought tolerance of
    /// 100.
    /// </summary>
    public enum Amount
    {
        Zero,
        VeryLow, Low,
        Medium,
        High, VeryHigh
    }

    /// <summary>
    /// HeightOnly makes DoAnimateGrowth scale crops on Y alone, taking X and Z from the block's own
    /// local scale.
    /// </summary>
    public enum ScalingType { WidthAndHeight, HeightOnly }

    /// <summary>
    /// Generic block class that the variety list and tools rely on. Contains variables for values that can be
    /// modified in editor. Also contains those without a modifier for code purposes.
    /// </summary>
    public class Block : MonoBehaviour, ITooltip, ISellable
    {
        [BoxGroup("")]
        [Tooltip("Name of crop variety.")]
        public string Name;
        /// <summary>
        /// When true, Start reads _ColorVariation and DehydrationAmount reads _DroughtTolerance in
        /// place of the Amount dropdowns. The HideIf/ShowIf attributes name UseManualInput to
        /// switch which fields the inspector shows.
        /// </summary>
        [BoxGroup("")]
        [Tooltip("Don't use dropdowns for inputs.")]
        public bool ManualInput;



        [BoxGroup("Pricing")]
        public int BuyCost;

        /// <summary>
        /// SellValue multiplies this price by NormalizedSellableGrowth and rounds the result to an
        /// int.
        /// </summary>
        [BoxGroup("Pricing")]
        [Tooltip("Highest sell price possible when crop is at its maximum growth.")]
        public int SellPrice;



        /// <summary>
        /// Also the upper bound of Growth, and divided by 100 it gives MaxScale for the crop
        /// objects. GrowthFraction takes percent thresholds such as HarvestPoint of this value.
        /// </summary>
        [BoxGroup("Growth")]
        [Tooltip("Growth size factor. Percentage.")]
        public int GrowSize;

        /// <summary>
        /// Grow adds (GrowSize - GrowStart) / (GrowSpeed * 10) per one-second tick, so a larger
        /// value means more ticks to full size. For example, GrowSize 100, GrowStart 10 and
        /// GrowSpeed 3 add 3 per tick. This field is read whether or not ManualInput is set.
        /// </summary>
        [BoxGroup("Growth")]
        [HideIf("UseManualInput")]
        [Tooltip("Growth speed factor")]
        public int GrowSpeed;

        /// <summary>
        /// Feeds only GrowthRate, which BlockUpdate copies into growthRatess; the growth tick
        /// itself uses GrowSpeed.
        /// </summary>
        [BoxGroup("Growth")]
        [ShowIf("UseManualInput")]
        public float _GrowSpeed;

        /// <summary>
        /// Awake sets Growth to this percent of GrowSize and raises SizeAfterHarvest to at least
        /// this value.
        /// </summary>
        [BoxGroup("Growth")]
        [Tooltip("Starting growth. Percentage.")]
        [Range(1, 100)]
        public int GrowStart;

        /// <summary>
        /// IsHarvestable needs Growth strictly above this percent of GrowSize. Because Growth is
        /// clamped to GrowSize, a value of 100 makes the block never harvestable.
        /// </summary>
        [BoxGroup("Growth")]
        [Tooltip("The minimum amount of growth that is required before harvest is allowed. Percentage.")]
        [Range(1, 100)]
        public int HarvestPoint = 1;

        /// <summary>
        /// When DestroyOnHarvest is false, Sell sets Growth to this percent of GrowSize after a
        /// harvest.
        /// </summary>
        [BoxGroup("Growth")]
        [Tooltip("The amount of reduction in growth when Crop is harvested.")]
        [Range(1, 100)]
        public int SizeAfterHarvest = 1;

        /// <summary>
        /// DroughtToleranceValue maps this to a tolerance from 10 to 95 (100 for Zero).
        /// DehydrationAmount turns a tolerance t into a loss rate of (100 - t) * 0.2.
        /// </summary>
        [BoxGroup("Growth")]
        [HideIf("UseManualInput")]
        [Tooltip("A factor that mitigates the reduction in hydration levels over time. So it can survive longer without being watered.")]
        public Amount DroughtTolerance;
        [BoxGroup("Growth")]
        [ShowIf("UseManualInput")]
        public float _DroughtTolerance;



        [BoxGroup("Colors")]
        [Tooltip("Color of crop at early growth phase. Color is transitioned midway between Start and End Color.")]
        public Color StartColor = Color.white;

        [BoxGroup("Colors")]
        [Tooltip("Color of crop at end of growth. Color is transitioned midway between Start and End Color.")]
        public Color EndColor = Color.white;

        [BoxGroup("Colors")]
        [Tooltip("Fade to Dry Color when crop is not hydrated.")]
        public Color DryColor = Color.white;

        /// <summary>
        /// ColorVariationValue maps this to a brightness spread from 3 to 30 percent (0 for Zero).
        /// RandomizeColor applies that spread once, in Start.
        /// </summary>
        [BoxGroup("Colors")]
        [HideIf("UseManualInput")]
        [Tooltip("The amount of variation between different instances of the same crop.")]
        public Amount ColorVariation;
        [BoxGroup("Colors")]
        [ShowIf("UseManualInput")]
        public float _ColorVariation;



        [BoxGroup("Options")]
        [Tooltip("Determines whether the Plow tool can be used on it. Should always be true in most cases.")]
        public bool IsPlowable = true;

        /// <summary>
        /// When true, Sell replaces the block with the plowed dirt prefab; otherwise growth is
        /// reset and the crop regrows in place.
        /// </summary>
        [BoxGroup("Options")]
        [Tooltip("Determines whether the crop can regrow after harvest or must be replanted.")]
        public bool DestroyOnHarvest;

        [BoxGroup("Options")]
        [Tooltip("Determines whether the crop needs to scale at all during growth.")]
        public bool AnimateGrowth = true;

        [BoxGroup("Options")]
        [Tooltip("During growth some simple crops like Grass need to scale vertical only, most of the time you will use Width and Height.")]
        public ScalingType Scaling;



        /// <summary>
        /// True until Growth reaches GrowSize; the one-second loop calls Grow only while this
        /// holds.
        /// </summary>
        public bool IsGrowing { get { return Growth < GrowSize; } }
        public bool IsWatered { get { return Hydration > 0f; } }
        public bool IsHarvestable { get { return Growth > GrowthFraction(HarvestPoint); } }
        /// <summary>
        /// Identifies plowed dirt by comparing Name with the Name of the plowed dirt prefab, not by
        /// type.
        /// </summary>
        public bool IsPlowedDirt { get { return Name == Entity.Game.PlowedDirt.Name; } }





        /// <summary>
        /// Both properties search the children on every call.
        /// </summary>
        public bool IsCrop { get { return GetComponentInChildren<Crop>() != null; } }
        public bool HasSprinkler { get { return GetComponentInChildren<Sprinkler>() != null; } }

        /// <summary>
        /// Cached copy of HasSprinkler, refreshed at each one-second tick in GrowWithSeconds, so it
        /// can lag a change by up to a second. Brush reads it every frame.
        /// </summary>
        public bool hasSprinkler = false;

        
        

        /// <summary>
        /// The setter clamps to 0..GrowSize, so Wither can reach exactly 0 and Grow never
        /// overshoots. For example, with GrowSize 80, adding 3 to 78 stores 80.
        /// </summary>
        public float Growth
        {
            get { return growth; }
            set { growth = Mathf.Clamp(value, 0, GrowSize); }
        }

        /// <summary>
        /// Copy of Growth that the loop and BlockUpdate refresh. UpdateGrowthAfterLoad reads it
        /// back into Growth, so loaded data must be placed here before that call.
        /// </summary>
        public float growthSee;

        public float growthRatess;


        /// <summary>
        /// Clamped to 0..100. Dryness is its complement, and IsWatered means any value above 0.
        /// </summary>
        public float Hydration
        {
            get { return _hydration; }
            set { _hydration = Mathf.Clamp(value, 0, 100); }
        }

        public float Dryness { get { return 100f - Hydration; } }

        public float GrowthRate { get { return (_GrowSpeed * 0.1f); } }

        public float MaxScale { get { return GrowSize * 0.01f; } }

        public bool canBePlaceCrop = true;
        public bool CanBePlaceCrop { get { return canBePlaceCrop; } }




        /// <summary>
        /// Start and finish colors after the single random brightness shift made in Start.
        /// DoAnimateColor blends between these, not between the inspector colors.
        /// </summary>
        private Color startColor, finishColor;

        public float growth;
        private float _hydration;

        private GameObject newMapObjects;


        /// <summary>
        /// Runs before Start, so the crops and the starting Growth already exist when Start first
        /// colors and positions them.
        /// </summary>
        private void Awake()
        {
            // Container under which Replace parents every new block.
            newMapObjects = GameObject.Find("NewMapObjects");

            // Keeps post-harvest growth from falling below the planting size; for example,
            // GrowStart 20 with SizeAfterHarvest 5 becomes 20.
            SizeAfterHarvest = Mathf.Max(SizeAfterHarvest, GrowStart);

            Growth = GrowthFraction(GrowStart);
            Hydration = 100;

            crops = GetComponentsInChildren<Crop>();
            foreach (Crop c in crops) { c.Init(this); }
        }

        public void Start()
        {
            // ManualInput selects the raw _ColorVariation over the dropdown mapping.
            RandomizeColor(StartColor, EndColor, (ManualInput ? _ColorVariation : ColorVariationValue()));
            RepositionCrops(true);
            // Starts the self-restarting one-second loop that grows and dries the block.
            StartCoroutine(GrowWithSeconds());
            checkCollision = true;
            // repo turns on per-frame visual updates in BlockUpdate, and StartRepo clears it after
            // 0.5 seconds. Crops therefore settle smoothly right after spawning and afterwards
            // change only at each one-second tick.
            repo = true;
            StartCoroutine(StartRepo());

        }

        private void Update()
        {
            BlockUpdate();
        }

        private bool repo = false;

        public bool buildHouse = false;

        private bool checkCollision = false;

        /// <summary>
        /// Once a House-tagged collider whose ChangeHouseGround reports houseBuild touches this
        /// block, the block stops accepting plowing and crop placement. Nothing in this class sets
        /// these flags back.
        /// </summary>
        private void OnCollisionStay(Collision collision)
        {
            if(collision.collider.tag == "House" && collision.collider.GetComponent<ChangeHouseGround>().houseBuild)
            {
                IsPlowable = false;
                canBePlaceCrop = false;
                checkCollision = false;
            }
        }

        public void BlockUpdate()
        {

            // Keeps the growth rate readout current even while repo is off.
            growthRatess = GrowthRate;

            if (repo)
            {
                DoAnimateColor();
                if (AnimateGrowth)
                    DoAnimateGrowth();
                UpdateTiers();
                RepositionCrops();
                growthSee = Growth;
            }

        }


        IEnumerator StartRepo()
        {
            yield return new WaitForSeconds(0.5f);
            repo = false;
        }

        /// <summary>
        /// Each tick starts a new copy of itself at the end, so the loop runs until the object is
        /// destroyed or its coroutines are stopped.
        /// </summary>
        IEnumerator GrowWithSeconds()
        {
            yield return new WaitForSeconds(1);
            hasSprinkler = HasSprinkler;
            // A watered block grows if not yet full and then loses water. A dry block loses 1
            // growth per tick and dies at 0.
            if (IsWatered)
            {
                if (IsGrowing)
                    Grow();
                Dehydrate();
            }
            else
            {
                Wither();
            }

            // Rain is applied after the watered check, so a dry block still withers on this tick
            // before it is rehydrated.
            if (Weather.IsRaining)
                Hydrate(1);

            DoAnimateColor();
            if (AnimateGrowth)
                DoAnimateGrowth();
            UpdateTiers();
            growthSee = Growth;
            StartCoroutine(GrowWithSeconds());
        }


        public bool Consume()
        {
            Growth -= 0.2f;
            // Returns true while Growth is still above its starting growth, GrowStart percent of
            // GrowSize.
            return Growth > GrowthFraction(GrowStart);
        }


        /// <summary>
        /// Because of operator precedence, the gain is DehydrationAmount() plus multiplier, not
        /// their product. For example, Medium tolerance (40) gives 12 + 1 = 13, capped at 100.
        /// </summary>
        public void Hydrate(float multiplier = 1)
        {
            Hydration += DehydrationAmount() + 1 * multiplier;
        }

        /// <summary>
        /// Turns the tile back into plowed dirt through Replace, which also saves.
        /// </summary>
        public void Die()
        {
            Replace(Entity.Game.PlowedDirt);
        }


        /// <summary>
        /// Builds four lines: the name, then growth and hydration (both truncated to int), then
        /// sell value, with labels taken from localization entries.
        /// </summary>
        public string Tooltip()
        {
            return new StringBuilder().Tap(x =>
            {
                x.Append(Name + "\n");
                x.Append(Localization.GetEntry("growth").Content + " " + ((int)Growth) + "\n");
                x.Append(Localization.GetEntry("hydration").Content + " " + ((int)Hydration) + "\n");
                x.Append(Localization.GetEntry("value").Content + " $" + SellValue());
            }).ToString();
        }

        public int SellValue()
        {
            // Rounds price times sellable growth, then floors negative results at 0.
            int val = Mathf.RoundToInt(NormalizedSellableGrowth() * SellPrice);
            return val > 0 ? val : 0;
        }

        /// <summary>
        /// Does nothing unless the block is harvestable. It pays first, because Replace destroys
        /// this object.
        /// </summary>
        public void Sell()
        {
            if (IsHarvestable)
            {
                Money.Value += SellValue();
                if (DestroyOnHarvest)
                    Replace(Entity.Game.PlowedDirt);
                else
                    Growth = GrowthFraction(SizeAfterHarvest);
            }
        }

        private void Wither()
        {
            Growth -= 1;
            if (Growth <= 0)
                Die();
        }

        private void Grow()
        {
            Growth += (GrowSize - GrowStart) / (float)(GrowSpeed * 10);
        }

        private void Dehydrate()
        {
           Hydration -= DehydrationAmount() * Clock.DeltaTime;
        }

        /// <summary>
        /// Water loss rate is (100 - tolerance) * 0.2. High (60) gives 8, VeryHigh (95) gives 1,
        /// and Zero (100) gives 0, so a Zero dropdown never dries out.
        /// </summary>
        private float DehydrationAmount()
        {
            float tolerance;
            if (!ManualInput)
                tolerance = DroughtToleranceValue();
            else
                tolerance = _DroughtTolerance;
            return (100 - tolerance) * 0.2f;
        }

        /// <summary>
        /// Needs a value above 1, so a harvestable block worth 0 or 1 is not offered for sale.
        /// </summary>
        public bool CanSell()
        {
            return IsHarvestable && SellValue() > 1;
        }


        /// <summary>
        /// Destroys this block and replaces it with the one passed in.
        /// </summary>
        public void Replace(Block block)
        {
            // The replacement is created first, at this block's position and rotation, so its name
            // can go into the swap entry.
            var newBlock = Instantiate(block, transform.position, transform.rotation);


            string swapBlock;

            // blockSwapList keeps one entry per position. An existing entry is removed and its
            // swappedBlockName carried forward, so repeated swaps keep naming the first block
            // swapped out at this spot. Unity's Vector3 == compares positions approximately.
            if (ItemsSaveManager.instance.blockSwapList.Exists(x => x.position == transform.position))
            {
                swapBlock = ItemsSaveManager.instance.blockSwapList[ItemsSaveManager.instance.blockSwapList.FindIndex(x => x.position == transform.position)].swappedBlockName;
                ItemsSaveManager.instance.blockSwapList.RemoveAt(ItemsSaveManager.instance.blockSwapList.FindIndex(x => x.position == transform.position));
            }
            else
            {
                swapBlock = gameObject.name;
            }



            

            // A sprinkler is moved under the new block rather than destroyed with this one. The
            // entry stores this block's growth and the x, y and z parts of the new block's
            // rotation quaternion.
            if (HasSprinkler)
            {
                ItemsSaveManager.instance.blockSwapList.Add(new BlocksSwap()
                {
                    swappedBlockName = swapBlock,
                    newBlockPrefabName = block.name,
                    newBlockName = newBlock.name,
                    hasSprinkler = true,
                    newBlockGrowth = growth,
                    rotation = new Vector3(newBlock.transform.rotation.x, newBlock.transform.rotation.y, newBlock.transform.rotation.z),
                    position = transform.position
                });
                GetComponentInChildren<Sprinkler>().transform.SetParent(newBlock.transform);
            }
            else
            {
                ItemsSaveManager.instance.blockSwapList.Add(new BlocksSwap()
                {
                    swappedBlockName = swapBlock,
                    newBlockPrefabName = block.name,
                    newBlockName = newBlock.name,
                    hasSprinkler = false,
                    newBlockGrowth = growth,
                    rotation = new Vector3(newBlock.transform.rotation.x, newBlock.transform.rotation.y, newBlock.transform.rotation.z),
                    position = transform.position
                });
            }


            newBlock.transform.parent = newMapObjects.transform;
            newBlock.gameObject.layer = LayerMask.NameToLayer("MAP");


        
            // Unity defers the destruction to the end of the frame, so this object still exists
            // while SaveAll runs.
            Destroy(gameObject);

            CoreManager.instance.saveManager.SaveAll();
        }

        /// <summary>
        /// Blends the randomized colors by normalized growth, then pulls the result toward DryColor
        /// by normalized dryness, so a dry crop fades at any stage. Reading .material gives each
        /// renderer its own material instance.
        /// </summary>
        public void DoAnimateColor()
        {
            foreach (Crop c in crops)
            {
                if (c.GetComponent<MeshRenderer>())
                {
                    Material m = c.GetComponent<MeshRenderer>().material;
                    if (m != null)
                    {
                        m.color = Color.Lerp(startColor, finishColor, NormalizedGrowth());
                        m.color = Color.Lerp(m.color, DryColor, NormalizedDryness());
                    }
                }
            }
        }

        /// <summary>
        /// Crop scale is NormalizedGrowth times MaxScale, applied on top of each crop's
        /// OriginalScale. HeightOnly keeps the block's own local X and Z scale.
        /// </summary>
        public void DoAnimateGrowth()
        {
            var prev = transform.localScale;
            var s = NormalizedGrowth() * MaxScale;

            foreach (Crop c in crops)
            {
                switch (Scaling)
                {
                    case ScalingType.WidthAndHeight:
                        c.transform.localScale = Vector3.Scale(c.OriginalScale, new Vector3(s, s, s));
                        break;
                    case ScalingType.HeightOnly:
                        c.transform.localScale = Vector3.Scale(c.OriginalScale, new Vector3(prev.x, s, prev.z));
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Copies the saved growthSee into Growth (clamped) and applies the same scaling as
        /// DoAnimateGrowth at once, without touching color or tiers.
        /// </summary>
        public void UpdateGrowthAfterLoad()
        {
            Growth = growthSee;
            var prev = transform.localScale;
            var s = NormalizedGrowth() * MaxScale;

            foreach (Crop c in crops)
            {
                switch (Scaling)
                {
                    case ScalingType.WidthAndHeight:
                        c.transform.localScale = Vector3.Scale(c.OriginalScale, new Vector3(s, s, s));
                        break;
                    case ScalingType.HeightOnly:
                        c.transform.localScale = Vector3.Scale(c.OriginalScale, new Vector3(prev.x, s, prev.z));
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Picks the last tier in list order whose Growth percent is below current growth. Tiers
        /// must be listed by ascending threshold for the highest one reached to win. SetTier is
        /// called only when the tier changes.
        /// </summary>
        private void UpdateTiers()
        {
            foreach (Crop c in crops)
            {
                if (c.HasTiers)
                {
                    var tier = c.Tiers.Where(x => Growth > GrowthFraction(x.Growth)).LastOrDefault();
                    if (tier != null && tier != c.CurrentTier)
                        c.SetTier(tier);
                }
            }
        }

        /// <summary>
        /// Filled in Awake; every visual method walks this array.
        /// </summary>
        private Crop[] crops;

        /// <summary>
        /// Aims each crop at a height of the block top (the block's pivot plus 0.5) plus its
        /// rotated, scaled box offset, after correcting for the shift of its base. instant snaps it
        /// there; otherwise it eases with factor Time.deltaTime * 10.
        /// </summary>
        private void RepositionCrops(bool instant = false)
        {

            foreach (Crop c in crops)
            {
                Vector3 convertToInBlockCenter = c.transform.position + (c.OriginalBase - c.Base);

                float blockTop = transform.position.y + 0.5f;

                float diff = (c.transform.rotation * Vector3.Scale(c.Box.extents - c.Box.center, c.transform.lossyScale)).y;
                Vector3 target = convertToInBlockCenter.XZ_Vector(blockTop + diff);

                if (instant)
                    c.transform.position = target;
                else
                    c.transform.position = Vector3.Lerp(c.transform.position, target, Time.deltaTime * 10);
            }
        }



        /// <summary>
        /// One random offset between -variation and variation percent is added to the HSV value of
        /// both colors, so start and finish shift together. For example, variation 10 gives an
        /// offset between -0.1 and 0.1.
        /// </summary>
        private void RandomizeColor(Color start, Color finish, float variation)
        {
            float brightness = Random.Range(-variation, variation) * 0.01f;
            startColor = new HSVColor(start).Tap(x => x.v += brightness).ToColor();
            finishColor = new HSVColor(finish).Tap(x => x.v += brightness).ToColor();
        }

        /// <summary>
        /// Returns percentage "value" of this crop's GrowSize.
        /// </summary>
        private float GrowthFraction(int value)
        {
            // For example, GrowSize 80 and value 25 give 20.
            return GrowSize * (value / 100f);
        }

        public float NormalizedGrowth()
        {
            return Services.Normalize.GetValue(Growth, GrowSize);
        }

        public float NormalizedSellableGrowth()
        {
            // GrowthFraction(0) is 0, so this returns the same as NormalizedGrowth.
            return Services.Normalize.GetValue(Growth - GrowthFraction(0), GrowSize);
        }

        public float NormalizedDryness()
        {
            return Services.Normalize.GetValue(Dryness, 100);
        }

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        /// <summary>
        /// Returns true if user wishes to input custom variable values.
        /// </summary>
        private bool UseManualInput()
        {
            // Named as a string by the HideIf/ShowIf attributes on the fields above.
            return ManualInput;
        }


        /// <summary>
        /// Returns value based on ColorVariation dropdown selection.
        /// </summary>
        public int ColorVariationValue()
        {
            switch (ColorVariation)
            {
                case Amount.VeryLow: return 3;
                case Amount.Low: return 6;
                case Amount.Medium: return 10;
                case Amount.High: return 20;
                case Amount.VeryHigh: return 30;
                default: return 0;
            }
        }

        /// <summary>
        /// Returns value based on DroughtTolerance dropdown selection.
        /// </summary>
        public int DroughtToleranceValue()
        {
            switch (DroughtTolerance)
            {
                case Amount.VeryLow: return 10;
                case Amount.Low: return 20;
                case Amount.Medium: return 40;
                case Amount.High: return 60;
                case Amount.VeryHigh: return 95;
                default: return 100;
            }
        }
    }
}
