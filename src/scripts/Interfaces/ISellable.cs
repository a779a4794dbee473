using UnityEngine;

namespace Fenvatec.Farm.Interfaces
{
  /// <summary>
  /// Anything the Sell tool can sell.
  /// </summary>
  public interface ISellable
  {
    int SellValue();
    void Sell();
    bool CanSell();
    GameObject GetGameObject();
  }
}
