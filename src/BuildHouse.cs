/*
 * Lets the player place a house on the map by toggling a movable copy of housePrefab on and off
 * through SetHouseToMouse. While the copy is movable, Update raycasts from the mouse onto the
 * layers in layer, moves the house to the hit point plus the offsets, and turns the footprint red
 * or green depending on whether every ground probe is on plowed dirt. A left click while placement
 * is allowed fixes the house, saves it and disables the button. A right click calls
 * SetHouseToMouse again, which removes the copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HouseMain : MonoBehaviour
{
    public HouseFootprint houseFootprint;
    public List<ChangeHouseGround> houseGrounds = new List<ChangeHouseGround>();
}


public class BuildHouse : MonoBehaviour
{

    public GameObject housePrefab;
    public GameObject newMapObjects;
    public GameObject houseMove;
    public GameObject stoneMove;

    public float offSetY;
    public float offsetX;
    public float offsetZ;
    public LayerMask layer;

    public bool canMoveHouse;
    public bool canBeBuild;
    public bool houseIsBuilded;
    public List<ChangeHouseGround> houseGrounds;
    public HouseMain houseMain;

    private Transform[] tr;
    private bool isSet;

    private void Update()
    {
        if (canMoveHouse)
        {
            Ray beam = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(beam, out hit, Mathf.Infinity, layer))
            {

                // For example, a hit at (10, 0, 5) with offSetY 1 and the other offsets 0 places
                // the house at (10, 1, 5).
                Vector3 pos = new Vector3(hit.point.x + offsetX, hit.point.y + offSetY, hit.point.z + offsetZ);
                
                houseMove.transform.position = pos;

                CheckIfCanBuild();

            }

            //Is house at the right place ? Is it well settled to the soil ?
            if (MouseInputModule.OnLeftMouseButton() && canBeBuild)
            {
                canMoveHouse = false;
                houseMain.houseFootprint.Hide();
                ItemsSaveManager.instance.SaveHouse(houseMove.transform.position);
                //If house is built, unable to move it
                foreach (ChangeHouseGround g in houseGrounds)
                {
                    g.houseBuild = true;
                }

                // Moving the house onto the MAP layer lets it be treated as ground from now on.
                houseMove.layer = LayerMask.NameToLayer("MAP");

                GetComponent<UnityEngine.UI.Button>().interactable = false;
                CoreManager.instance.saveManager.SaveAll();
                
            }
            else if (MouseInputModule.OnRightMouseButton())
            {
                SetHouseToMouse();
            }
        }
    }

    private void CheckIfCanBuild()
    {
        houseMain.houseFootprint.Show();
        // If houseGrounds is empty, Exists returns false, so the footprint shows green and
        // building is allowed.
        if (houseGrounds.Exists(x => x.GetColliderInfo() == false))
        {
            houseMain.houseFootprint.IndicateRed();
            canBeBuild = false;
        }
        else if (!houseGrounds.Exists(x => x.GetColliderInfo() == false))
        {
            houseMain.houseFootprint.IndicateGreen();
            canBeBuild = true;
        }

    }

    public void SetHouseToMouse()
    {
        if (!houseIsBuilded)
        {
            // isSet flips on each call, so calls alternate between spawning a house and removing
            // it.
            isSet = !isSet;
            if (isSet)
            {
                houseMove = Instantiate(housePrefab, newMapObjects.transform.position, Quaternion.identity);
                houseMain = houseMove.GetComponent<HouseMain>();
                houseMove.transform.parent = newMapObjects.transform;
                houseGrounds = houseMain.houseGrounds;
                canMoveHouse = true;
            }
            else
            {
                canMoveHouse = false;
                // houseGrounds points to the same list object that HouseMain holds, so Clear
                // empties that list as well.
                houseGrounds.Clear();
                canBeBuild = false;
                if (houseMove != null)
                {
                    Destroy(houseMove);
                }

            }
        }
    }

}
