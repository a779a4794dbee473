using UnityEngine;

namespace Fenvatec.Farm
{
  /**
   * Represents amount of money player has.
   */
  public class Money
  {
    /// <summary>
    /// Single static balance. Constructing a Money only resets it.
    /// </summary>
    static public int Value;

    public Money(int start) {
      Money.Value = start;
    }
  }
}
