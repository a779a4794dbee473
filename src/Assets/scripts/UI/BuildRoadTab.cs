/*
 * Toolbar button that shows or hides the road sub-panel. The panel starts hidden, and each click
 * runs the base click handling and then flips the panel's active state. Requirements always
 * returns false.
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
    public class BuildRoadTab : Paint<Interactable>
    {
        public GameObject roadTab;

        void Start()
        {
            roadTab.SetActive(false);
        }

        public override void Perform()
        {

        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            roadTab.SetActive(!roadTab.activeSelf);
        }

        public override bool Requirements()
        {
            return false;
        }
    }
}
