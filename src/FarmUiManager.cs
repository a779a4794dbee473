/*
 * Slides the farm menu panel horizontally between two marker transforms with a DOTween move, and
 * swaps the toggle button's sprite to match. SetMenuToStartPos caches the button's Image and snaps
 * the panel to the closed marker, so it must run before the first click, because the click handler
 * uses that cached Image.
 */
using UnityEngine.UI;
using UnityEngine;
using Fenvatec.Farm.Components;
using DG.Tweening;

public class FarmUiManager : MonoBehaviour
{
    public Button openMenuFarmBttn;
    public GameObject farmMenuPanel;

    public Sprite openedImg, closedImg;
    private bool open;

    private Vector3 position;

    private Image buttonImage;

    public Transform closedPos, openedPos;

    void Start()
    {
        openMenuFarmBttn.onClick.AddListener(
            () =>
            {
                // open starts false, so the first click opens the menu.
                open = !open;
                if (open)
                {
                    position = openedPos.position;
                    
                    // The panel is activated only on opening; closing just slides it to the closed
                    // marker and leaves it active.
                    farmMenuPanel.SetActive(open);

                    buttonImage.sprite = openedImg;

                }
                else
                {

                    position = closedPos.position;
                    
                    buttonImage.sprite = closedImg;

                }

                farmMenuPanel.transform.DOMoveX(position.x, time: 1.3f).SetEase(Ease.Linear);
            }
            ) ;
    }

    public void SetMenuToStartPos()
    {
        buttonImage = openMenuFarmBttn.GetComponent<Image>();
        buttonImage.sprite = closedImg;
        // A 0.01 second tween acts as a near-instant jump to the closed position.
        farmMenuPanel.transform.DOMoveX(closedPos.position.x, time: 0.01f).SetEase(Ease.Linear);
    }
}
