/*
 * Marks trees as Interactable, inheriting highlight registration without adding behaviour.
 */
namespace Fenvatec.Farm.Components
{
    using UnityEngine;

    public class Tree : Interactable
	{
		
	}
}
