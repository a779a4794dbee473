/*
 * Sprinkler placement tool with a preview. While it is selected, a disabled, non-spraying copy of
 * the sprinkler rides on the brush 0.55 units up, and every sprinkler in the scene shows its
 * radius. Deselecting hides the radii and destroys that copy. Perform instantiates a real
 * sprinkler, refreshes its radius and places it on the block under the mouse.
 */
using System.Linq;
using UnityEngine;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;

namespace Fenvatec.Farm.UI
{
    public class PlaceSprinkler : Paint<Block>
    {
        public int cost;
        public Sprinkler Object;
        public Sprinkler temp;

        public override int Cost => cost;

        void Start()
        {
            // The radii start hidden and are shown only while this tool is selected.
            FindObjectsOfType<Sprinkler>().ToList().ForEach(x => x.ShowRadius(false));
        }

        public override void Perform()
        {
            var sprinkler = Instantiate(Object);
            sprinkler.UpdateSprinklerRadius();
            sprinkler.PlaceOn(Mouse.Block);
        }

        public override bool Requirements()
        {
            // Inside the parentheses && binds before ||, so the tool allows plowable blocks other
            // than "Dirt", or "Plowed Dirt", in either case only when the block has no sprinkler.
            return !Mouse.Block.HasSprinkler && (Mouse.Block.Name != "Dirt" && Mouse.Block.IsPlowable || Mouse.Block.Name == "Plowed Dirt");
        }



        public override void OnSelect()
        {
            Brush br = FindObjectOfType<Brush>();

            temp = Instantiate(Object, Vector3.zero, Quaternion.identity);
            temp.transform.position = br.transform.position + new Vector3(0 , 0.55f , 0);
            temp.transform.SetParent(br.transform);
            // The preview is both parented to the brush and added to the brush's childrens list.
            br.childrens.Add(temp.gameObject);
            temp.UpdateSprinklerRadius();
            temp.StopSprinkler();
            temp.enabled = false;

            FindObjectsOfType<Sprinkler>().ToList().ForEach(x => x.ShowRadius(true));
        }
        public override void OnDeselect()
        {
            FindObjectsOfType<Sprinkler>().ToList().ForEach(x => x.ShowRadius(false));

            Destroy(temp.gameObject);
        }
    }
}
