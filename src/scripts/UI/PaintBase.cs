/*
 * Base for the selectable brush tools. A click on the tool's button plays a click sound and passes
 * the tool to Brush.Set. CheckRequirements joins an affordability test with each subclass's
 * Requirements. OnSelect and OnDeselect are empty hooks for subclasses. Tooltip builds localized
 * text from Name, Description and the cost.
 */
using Funly.SkyStudio;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Fenvatec.Farm.Services;
using Wugner.Localize;
using System.Text;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Mixins;

namespace Fenvatec.Farm.UI
{
    public abstract class PaintBase : Entity, IPointerClickHandler, ITooltip
    {
        public abstract int Cost { get; }

        public Sprite Icon { get; private set; }

        /// <summary>
        /// Name and Description are localization keys that Tooltip looks up, not display text.
        /// </summary>
        public string Name;

        public string Description;

        public AudioClip Sound;

        [Range(0, 100)]
        public int Volume = 100;

        private SoundPlayer soundPlayer;
        
        private void Awake()
        {
            // Adds an AudioSource for the sound player and takes the icon from this object's
            // Image, so each tool needs an Image component.
            soundPlayer = new SoundPlayer(gameObject.AddComponent<AudioSource>());
            Icon = GetComponent<Image>().sprite;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            soundPlayer.Play(Resources.Load<AudioClip>("Sounds/Click"), 1);
            Brush.Set(this);
        }

        public virtual void Perform()
        {
        }

        public bool CheckRequirements()
        {
            // Money is tested first: with 50 money and Cost 80 the result is false without calling
            // Requirements, while equal amounts pass.
            return Money.Value >= Cost && Requirements();
        }

        public abstract bool Requirements();

        public virtual void OnSelect()
        {
        }

        public virtual void OnDeselect()
        {
        }

        public virtual string Tooltip()
        {
            // Free tools leave out the cost line; otherwise the lines are the name, then the
            // localized cost word and the number, then the description.
            if (Cost == 0)
            {
                return new StringBuilder().Tap(x => {
                    x.Append(Localization.GetEntry(Name).Content + "\n");
                    x.Append(Localization.GetEntry(Description).Content);
                }).ToString();
            }

            return new StringBuilder().Tap(x => {
                x.Append(Localization.GetEntry(Name).Content + "\n");
                x.Append(Localization.GetEntry("cost").Content + " " + Cost +"\n");
                x.Append(Localization.GetEntry(Description).Content);
            }).ToString();
        }
    }
}
