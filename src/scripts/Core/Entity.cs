using UnityEngine;

namespace Fenvatec.Farm
{
  /**
   * Common class that has a reference to everything
   */
  public class Entity : MonoBehaviour
  {
    /// <summary>
    /// Assigned only at the end of Game.Awake, so other Awake methods may still see null.
    /// </summary>
    static public Game Game;
  }
}
