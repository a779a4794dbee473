/*
 * Toolbar button that toggles the fence sub-panel. The panel is hidden at Start, and each click
 * runs the base sound and brush selection before flipping its active state. Perform is empty and
 * Requirements always returns false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Wugner.Localize;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;

namespace Fenvatec.Farm.UI
{
    public class BuildFenceOpenTab : Paint<Interactable>
    {
        public GameObject FenceTab;
        public int cost;
        /// <summary>
        /// Because Requirements is always false, this cost shows up only in the tooltip.
        /// </summary>
        public override int Cost => cost;

        public override void Perform()
        {
          
        }

        void Start()
        {
            FenceTab.SetActive(false);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            FenceTab.SetActive(!FenceTab.activeSelf);
        }

        public override bool Requirements()
        {
            return false;
        }
    }
}
