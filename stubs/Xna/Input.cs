// Stand-in for the Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Input): four pads whose
// state a caller sets (tests, and the terminal while Game.Run loops). Pad one is a connected game
// pad to begin with; the others are disconnected. The keyboard never has a key down.
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// XNA's flag values, which the game's input scan relies on.
    /// </summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        BigButton = 2048,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickLeft = 1 << 21,
        RightTrigger = 1 << 22,
        LeftTrigger = 1 << 23,
        RightThumbstickUp = 1 << 24,
        RightThumbstickDown = 1 << 25,
        RightThumbstickRight = 1 << 26,
        RightThumbstickLeft = 1 << 27,
        LeftThumbstickUp = 1 << 28,
        LeftThumbstickDown = 1 << 29,
        LeftThumbstickRight = 1 << 30
    }

    public enum GamePadType { Unknown, GamePad }

    public struct GamePadCapabilities
    {
        public GamePadType GamePadType;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left;
        public Vector2 Right;
    }

    public struct GamePadState
    {
        /// <summary>
        /// How far a stick must be pushed along an axis for its direction button to read as down.
        /// </summary>
        private const float DirectionThreshold = 0.5f;
        private Buttons _buttons;

        public bool IsConnected { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }

        public GamePadState(bool isConnected, Buttons buttons, Vector2 leftThumbStick, Vector2 rightThumbStick) : this()
        {
            IsConnected = isConnected;
            ThumbSticks = new GamePadThumbSticks { Left = leftThumbStick, Right = rightThumbStick };
            _buttons = buttons
                | Direction(leftThumbStick.X < -DirectionThreshold, Buttons.LeftThumbstickLeft)
                | Direction(leftThumbStick.X > DirectionThreshold, Buttons.LeftThumbstickRight)
                | Direction(leftThumbStick.Y > DirectionThreshold, Buttons.LeftThumbstickUp)
                | Direction(leftThumbStick.Y < -DirectionThreshold, Buttons.LeftThumbstickDown)
                | Direction(rightThumbStick.X < -DirectionThreshold, Buttons.RightThumbstickLeft)
                | Direction(rightThumbStick.X > DirectionThreshold, Buttons.RightThumbstickRight)
                | Direction(rightThumbStick.Y > DirectionThreshold, Buttons.RightThumbstickUp)
                | Direction(rightThumbStick.Y < -DirectionThreshold, Buttons.RightThumbstickDown);
        }

        private static Buttons Direction(bool pushed, Buttons button)
        {
            return pushed ? button : 0;
        }

        public bool IsButtonDown(Buttons button)
        {
            return IsConnected && (_buttons & button) == button;
        }
    }

    public static class GamePad
    {
        private static GamePadState[] _states = new GamePadState[] { new GamePadState(true, 0, Vector2.Zero, Vector2.Zero), new GamePadState(), new GamePadState(), new GamePadState() };

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return _states[(int)playerIndex];
        }

        public static GamePadCapabilities GetCapabilities(PlayerIndex playerIndex)
        {
            return new GamePadCapabilities { GamePadType = _states[(int)playerIndex].IsConnected ? GamePadType.GamePad : GamePadType.Unknown };
        }

        /// <summary>
        /// Not in XNA: sets what the pad reads from now on.
        /// </summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            _states[(int)playerIndex] = state;
        }
    }

    public struct KeyboardState { }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState();
        }
    }
}
