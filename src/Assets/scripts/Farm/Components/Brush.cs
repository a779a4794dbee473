/*
 * Turns the mouse into the active tool. A static Paint holds the selected tool, and Update checks
 * each frame whether the cursor is over a usable spot, then hands the frame to the handler for the
 * tool's type. Block tools act on Mouse.Block through the footprint, interactable tools highlight
 * and act on Mouse.Interactable, and the sell tool takes whichever is under the cursor. Perform
 * charges Paint.Cost only after the tool has acted, and prev keeps a held button from repeating on
 * the same target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fenvatec.Farm.Mixins;
using Fenvatec.Farm.Services;
using Fenvatec.Farm.UI;

namespace Fenvatec.Farm.Components
{
    /// <summary>
    /// The tool the player uses to interact with the map.
    /// </summary>
    [RequireComponent(typeof(Footprint))]
    public class Brush : MonoBehaviour
    {
        /// <summary>
        /// Static, so other code can read the active tool or switch it through Set without holding
        /// a Brush.
        /// </summary>
        public static PaintBase Paint { get; private set; }

        /// <summary>
        /// Set in Start. IsCollidingWith uses it, so that method must not run before a Brush has
        /// started.
        /// </summary>
        private static Brush instance;

        private Timer soundTimer;
        private SoundPlayer soundPlayer;

        public Footprint footprint;

        private static List<Entity> collisions;
        /// <summary>
        /// Last target acted on while the left button is held. DoBrush and DoInteractable share it,
        /// which is why it is typed MonoBehaviour.
        /// </summary>
        private static MonoBehaviour prev;



        private BoxCollider box;
        public LayerMask layer;

        public PaintBase Default;


        public List<GameObject> childrens = new List<GameObject>();

        /// <summary>
        /// Set from the mouse raycast each frame and false over a House collider. When the ray hits
        /// nothing, it keeps its previous value.
        /// </summary>
        public bool canDo = false;
        private void Awake()
        {
            footprint = GetComponent<Footprint>();
            canDo = false;
        }

        private void Start()
        {
            instance = this;

            footprint.Hide();
            box = GetComponent<BoxCollider>();
            box.enabled = false;

            // This timer limits sounds to one per 0.05 seconds, on top of the player's own gap.
            soundTimer = new Timer(0.05f);
            collisions = new List<Entity>();

            soundPlayer = new SoundPlayer(this);
            soundPlayer.Source.volume = 0.5f;
            soundPlayer.TimeBetweenPlay = 0.05f;

            Clear();
        }

        /// <summary>
        /// The old tool gets OnDeselect before the new one gets OnSelect.
        /// </summary>
        public static void Set(PaintBase palette)
        {
            Paint.Tap(x => x.OnDeselect());
            Paint = palette;
            Paint.OnSelect();
        }

        /// <summary>
        /// Refreshes the overlap list before checking, so the result reflects the brush's current
        /// position.
        /// </summary>
        public static bool IsCollidingWith<T>()
        {
            instance.UpdateCollisions();
            foreach (var e in collisions)
            {
                if (e is T)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// If in the tool's area the mouse is hovering, the tool is able to be used.
        /// </summary>
        private void Update()
        {
            RaycastHit hitInfo;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, Mathf.Infinity, layer))
            {
                if (hitInfo.collider.tag == "House")
                {
                    canDo = false;
                }
                else
                    canDo = true;
            }


            // Execute very specific actions for each tool type (each custom paint variant is a separate tool type).
            if (Mouse.Right)
                Clear();

            // Nothing runs while the cursor is over GUI or canDo is false.
            if (Paint != null && !Mouse.IsOnGUI && canDo)
            {

                if (Paint is Paint<Block>)
                    DoBrush();

                if (Paint is Paint<Interactable>)
                    DoInteractable();

                if (Paint is Paint<Sell>)
                    SellBrush();

                // The inspector tool here only clears highlights and the footprint.
                if (Paint is Paint<Inspector>)
                {
                    Interactable.UnHighlightAll();
                    footprint.Hide();
                }
            }
        }

        /// <summary>
        /// Assigns Default directly, so unlike Set it calls neither OnDeselect nor OnSelect. It
        /// also destroys every object gathered in childrens.
        /// </summary>
        public void Clear()
        {
            Paint = Default;
            Interactable.UnHighlightAll();
            footprint.Hide();

            if (childrens.Count > 0)
            {
                foreach(GameObject child in childrens)
                {
                    Destroy(child);
                }
                childrens.Clear();
            }
        }

        private void UpdateCollisions()
        {
            // Box centered on the brush with half extents box.size / 2, keeping the Entity
            // components of the overlapped colliders.
            collisions = Physics.OverlapBox(transform.position, box.size / 2)
                .ToList().Select(x => x.GetComponent<Entity>()).Compact().ToList();
        }

        /// <summary>
        /// Performs the main tool action if the user has sufficient funds.
        /// </summary>
        private void Perform(bool requirements)
        {
            // Money is checked before requirements, so a player short of cash sees the cash
            // message even where the tool couldn't be used.
            if (Money.Value >= Paint.Cost)
            {
                if (requirements && canDo)
                {
                    Paint.Perform();
                    PlaySound();
                    Money.Value -= Paint.Cost;
                }
                else
                    Alert.Post("Unable to " + Paint.name, 2);
            }
            else
                Alert.Post("Not enough Cash to " + Paint.Name, 2);
        }

        private void PlaySound()
        {
            // Volume is a percentage, and 0 mutes the tool.
            if (soundTimer.Update && Paint.Volume > 0)
            {
                soundPlayer.Play(Paint.Sound, Paint.Volume / 100f);
                RandomizePitch();
            }
        }

        private void RandomizePitch()
        {
            soundPlayer.Source.pitch = Random.Range(0.9f, 1.1f);
        }

        private void DoBrush()
        {
            Interactable.UnHighlightAll();
            if (!Mouse.instance.Left)
                prev = null;

            if (Mouse.Block != null)
            {
                footprint.Show();
                transform.position = Mouse.Block.transform.position;


                bool requirements = Paint.CheckRequirements();
                // prev holds the block last used while the button stays down, so holding it over
                // one block uses the tool once.
                if (Mouse.Block != prev || Mouse.Block.hasSprinkler)
                {
                    // A sprinkler block bypasses prev, so a held button keeps acting on it every
                    // frame. The checks below override this green mark when requirements fail.
                    if(Mouse.Block.hasSprinkler)
                    {
                        footprint.IndicateGreen();
                        Debug.Log("MOGE ZEPSUC");
                    }
                    if (requirements && canDo)
                        footprint.IndicateGreen();
                    else if (!requirements || !canDo)
                        footprint.IndicateRed();
                    if (Mouse.instance.Left && canDo)
                    {
                        Perform(requirements);

                        // prev is set even when Perform refused, so a held button won't retry this
                        // block.
                        prev = Mouse.Block;
                    }
                }
            }
            else
            {
                footprint.Hide();
            }
        }

        private void DoInteractable()
        {
            footprint.Hide();
            Debug.Log(Mouse.Interactable);
            if (Mouse.Interactable != null && Mouse.Interactable != prev)
            {
                Debug.Log("step2");
                bool requirements = Paint.CheckRequirements();
                Debug.Log("step3");
                Mouse.Interactable.Highlight();
                Debug.Log("step4");
                if (Mouse.instance.Left && canDo)
                {
                    Debug.Log("step5");
                    Perform(requirements);
                    // Unlike DoBrush, prev is recorded only when requirements held, so a refused
                    // interactable can be retried while the button stays down.
                    if (requirements)
                        prev = Mouse.Interactable;
                }
            }
            else
            {
                Interactable.UnHighlightAll();
            }
        }

        private void SellBrush()
        {

            // An interactable under the cursor takes precedence over the block beneath it.
            if (canDo)
            {
                if (Mouse.Interactable != null)
                    DoInteractable();
                else if (Mouse.Block != null)
                    DoBrush();
            }
        }
    }
}
