using UnityEngine;

namespace Fenvatec.Farm
{
  /**
   * Common class that has a reference to everything
   */
  public class Common
  {
    /// <summary>
    /// Assigned in Game.Awake before Clock and Weather are built, because the Weather constructor
    /// reads it.
    /// </summary>
    static public Game Game;
  }
}
