/*
 * Free selection that is always permitted and has no Perform of its own.
 */
using Fenvatec.Farm.Components;

namespace Fenvatec.Farm.UI
{
    public class Select : Paint<Interactable>
    {
        public override bool Requirements()
        {
            return true;
        }
    }
}
