/*
 * Empty MonoBehaviour component with no fields or behavior of its own.
 */
using Fenvatec.Farm.Components;
using UnityEngine;

public class BlockManager : MonoBehaviour
{
}
