/*
 * Generic layer over PaintBase that sets Cost to 0; tools that charge override it.
 */
namespace Fenvatec.Farm.UI
{
    public abstract class Paint<T> : PaintBase
    {
        public override int Cost => 0;
    }
}
