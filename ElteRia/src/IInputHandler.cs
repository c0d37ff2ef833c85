/*
 * Exposes current and previous keyboard states plus gamepad states, so key changes between frames
 * can be detected.
 */
using Microsoft.Xna.Framework.Input;

namespace ElteRia
{
    public interface IInputHandler
    {
        KeyboardState KeyboardState { get; }
        KeyboardState PrevKeyboardState { get; }
        GamePadState[] GamePads { get; }
    }
}
