/*
 * Places a livestock animal on the block under the mouse and records its name, position and growth
 * for saving. The number added to each animal's name is kept in PlayerPrefs under "CowsCounter".
 * It is read at the start of each placement and written back increased by one, so it persists
 * between sessions. Placement is refused while the brush touches Livestock.
 */
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;
using UnityEngine;

namespace Fenvatec.Farm.UI
{
    public class PlaceLivestock : Paint<Block>
    {
        public Livestock livestock;
        public int cowsCounter;

        public override int Cost => livestock.BuyCost;

        public override void Perform()
        {
            cowsCounter = PlayerPrefs.GetInt("CowsCounter");
            var cow = Instantiate(livestock, Mouse.Block.transform.position, Quaternion.identity);
            // For example, a prefab named "Cow" with a counter of 3 gives "Cow3".
            cow.name = livestock.name + cowsCounter;
            cow.transform.parent = ItemsSaveManager.instance.newMapObjects.transform;

            ItemsSaveManager.instance.cows.Add(new CowsToSave
            {
                cowName = cow.transform.name,
                cowPosition = cow.transform.position,
                cowGrowth = cow.growth
            });

            cowsCounter++;
            PlayerPrefs.SetInt("CowsCounter", cowsCounter);
            CoreManager.instance.saveManager.SaveAll();
        }

        public override bool Requirements()
        {
            return !Brush.IsCollidingWith<Livestock>();
        }
    }
}
