// Stand-in for the Microsoft XNA Framework 3.1, not the real one: input devices. There are none, so the keyboard
// and the game pads report nothing pressed, unless a test has set their state through the stand-in-only statics
// Keyboard.SimulatedState and GamePad.SimulatedStates (not part of XNA).
using System;
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys { A = 65, D = 68, S = 83, W = 87, Escape = 27, PageUp = 33, PageDown = 34, LeftShift = 160 }

    [Flags]
    public enum Buttons { Back = 32, LeftStick = 64, RightStick = 128, LeftShoulder = 256, RightShoulder = 512 }

    public enum ButtonState { Released = 0, Pressed = 1 }

    public struct KeyboardState
    {
        private Keys[] pressed;

        public KeyboardState(params Keys[] keys) { pressed = keys; }

        public bool IsKeyDown(Keys key) { return pressed != null && pressed.Contains(key); }
    }

    public static class Keyboard
    {
        /// <summary>Stand-in only: what GetState reports. Nothing is pressed unless a test sets it.</summary>
        public static KeyboardState SimulatedState;

        public static KeyboardState GetState() { return SimulatedState; }
    }

    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Vector2 left, Vector2 right) : this()
        {
            Left = left;
            Right = right;
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadButtons
    {
        private Buttons buttons;

        internal GamePadButtons(Buttons buttons) { this.buttons = buttons; }

        public ButtonState Back { get { return (buttons & Buttons.Back) != 0 ? ButtonState.Pressed : ButtonState.Released; } }
    }

    public struct GamePadState
    {
        private Buttons buttons;

        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons) : this()
        {
            this.buttons = buttons.Aggregate((Buttons)0, (all, b) => all | b);
            ThumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
        }

        public GamePadThumbSticks ThumbSticks { get; private set; }

        public GamePadButtons Buttons { get { return new GamePadButtons(buttons); } }

        public bool IsButtonDown(Buttons button) { return (buttons & button) == button; }
    }

    public static class GamePad
    {
        /// <summary>Stand-in only: what GetState reports for each player. Nothing is pressed unless a test sets it.</summary>
        public static GamePadState[] SimulatedStates = new GamePadState[4];

        public static GamePadState GetState(PlayerIndex playerIndex) { return SimulatedStates[(int)playerIndex]; }
    }
}
