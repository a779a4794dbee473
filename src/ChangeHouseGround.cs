/*
 * Ground probe on a house that keeps track of whether its last collision was with an object tagged
 * PlowedDirt and remembers that object; BuildHouse reads the flag through GetColliderInfo.
 */
using UnityEngine;


public class ChangeHouseGround : MonoBehaviour
{
    //La maison peut-elle prendre place sur le sol ?
    public bool dirt;
    public bool houseBuild;
    public GameObject box;

    public bool GetColliderInfo()
    {
        return dirt;
    }


    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.tag == "PlowedDirt")
        {
            dirt = true;
            box = collision.collider.gameObject;
        }
        else
        {
            dirt = false;
            box = null;
        }

    }

}
