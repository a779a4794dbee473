/*
 * Brush tool that removes a tree. It records the tree in the save manager's deleted-tree list,
 * destroys it, then saves everything. It applies only when the interactable under the mouse is a
 * Tree.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.Services;

namespace Fenvatec.Farm.UI
{
    public class Chop : Paint<Interactable>
    {
        public int cost;

        public override int Cost => cost;

        public override void Perform()
        {
            Debug.Log("performingChoop");
            // The tree is recorded before Destroy so that the object can still be read.
            ItemsSaveManager.instance.SaveDeletedTreeToList(Mouse.Interactable.gameObject);
            Destroy(Mouse.Interactable.gameObject);
            CoreManager.instance.saveManager.SaveAll();
        }

        public override bool Requirements()
        {
            Debug.Log(Mouse.Interactable + " interactable");
            return Mouse.Interactable is Fenvatec.Farm.Components.Tree;
        }
    }
}
