/*
 * Sells the sellable under the mouse, first printing its sale value at its position. Perform
 * checks Requirements again, so it does nothing when nothing can be sold.
 */
namespace Fenvatec.Farm.UI
{
    public class Sell : Paint<Sell>
    {
        public override void Perform()
        {
            if (Requirements())
            {
                ScoreFloat.Print(Mouse.Sellable.SellValue(), Mouse.Sellable.GetGameObject().transform.position);
                Mouse.Sellable.Sell();
            }
        }

        public override bool Requirements()
        {
            return Mouse.Sellable != null && Mouse.Sellable.CanSell();
        }
    }
}
