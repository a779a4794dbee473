/*
 * Selection that is free, always permitted and keeps the base, empty Perform.
 */
namespace Fenvatec.Farm.UI
{
    public class Inspector : Paint<Inspector>
    {
        public override bool Requirements()
        {
            return true;
        }
    }
}
