// Stand-in for the Microsoft XNA Framework 3.1: while Game.Run loops, a person plays pad one from
// the terminal and reads the strings the game draws, since nothing is shown on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    internal class ConsolePad
    {
        /// <summary>
        /// A key holds its buttons or stick down for this many frames, long enough for the game to
        /// see a push and then a release.
        /// </summary>
        private const int HoldFrames = 6;
        private int _heldFrames;
        private string _printed;

        /// <summary>
        /// Reads one key without waiting, and none when input is redirected.
        /// </summary>
        public void ReadKeys()
        {
            if (_heldFrames > 0 && --_heldFrames == 0)
            {
                GamePad.SetState(PlayerIndex.One, new GamePadState(true, 0, Vector2.Zero, Vector2.Zero));
            }
            if (Console.IsInputRedirected || !Console.KeyAvailable)
            {
                return;
            }
            Buttons buttons = 0;
            Vector2 left = Vector2.Zero;
            Vector2 right = Vector2.Zero;
            switch (Console.ReadKey(true).Key)
            {
                case ConsoleKey.Enter: buttons = Buttons.Start; break;
                case ConsoleKey.Escape: buttons = Buttons.Back; break;
                case ConsoleKey.UpArrow: left = new Vector2(0, 1); break;
                case ConsoleKey.DownArrow: left = new Vector2(0, -1); break;
                case ConsoleKey.LeftArrow: left = new Vector2(-1, 0); break;
                case ConsoleKey.RightArrow: left = new Vector2(1, 0); break;
                case ConsoleKey.I: right = new Vector2(0, 1); break;
                case ConsoleKey.K: right = new Vector2(0, -1); break;
                case ConsoleKey.J: right = new Vector2(-1, 0); break;
                case ConsoleKey.L: right = new Vector2(1, 0); break;
                case ConsoleKey.A: buttons = Buttons.A; break;
                case ConsoleKey.B: buttons = Buttons.B; break;
                case ConsoleKey.X: buttons = Buttons.X; break;
                case ConsoleKey.Y: buttons = Buttons.Y; break;
                case ConsoleKey.Spacebar: buttons = Buttons.RightTrigger; break;
                case ConsoleKey.Tab: buttons = Buttons.LeftTrigger; break;
                default: return;
            }
            GamePad.SetState(PlayerIndex.One, new GamePadState(true, buttons, left, right));
            _heldFrames = HoldFrames;
        }

        /// <summary>
        /// Prints the strings of the frame on one line whenever they differ from the last printed.
        /// </summary>
        public void Print(List<DrawnItem> frame)
        {
            string line = string.Join(" | ", frame.Where(d => d.Text != null).Select(d => d.Text));
            if (line != _printed)
            {
                Console.WriteLine(line);
                _printed = line;
            }
        }
    }
}
