/*
 * Declares one parameterless Draw method for objects that render themselves.
 */
namespace GraphiXNA.Graphics
{
    public interface IRenderable
    {
        void Draw();
    }
}
