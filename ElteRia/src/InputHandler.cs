/*
 * A game component that reads the keyboard and all four gamepads on each update and registers
 * itself as the IInputHandler service so other code can read that state. It also exits the game
 * when Escape or the first pad's Back button is pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ElteRia
{
    public class InputHandler : Microsoft.Xna.Framework.GameComponent, IInputHandler
    {
        private KeyboardState prevkeyboardState;
        private KeyboardState keyboardState;

        /// <summary>
        /// Index 0 to 3 matches PlayerIndex One to Four.
        /// </summary>
        private GamePadState[] gamePads = new GamePadState[4];

        public InputHandler(Game game)
            : base(game)
        {
            //add service to game
            Game.Services.AddService(typeof(IInputHandler), this);
        }

        public KeyboardState KeyboardState
        {
            get { return keyboardState; }
        }

        public KeyboardState PrevKeyboardState
        {
            get { return prevkeyboardState; }
        }

        public GamePadState[] GamePads
        {
            get { return gamePads; }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {

            keyboardState = Keyboard.GetState();
            
            gamePads[0] = GamePad.GetState(PlayerIndex.One);
            gamePads[1] = GamePad.GetState(PlayerIndex.Two);
            gamePads[2] = GamePad.GetState(PlayerIndex.Three);
            gamePads[3] = GamePad.GetState(PlayerIndex.Four);

            // Checked every update, so holding the key or button exits on the first frame it is
            // seen.
            if (keyboardState.IsKeyDown(Keys.Escape) || GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                Game.Exit();
            }

            base.Update(gameTime);

            prevkeyboardState = keyboardState;
        }
    }
}
