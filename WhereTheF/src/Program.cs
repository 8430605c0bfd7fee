/*
 * Entry point that creates the WhereTheF game, runs its loop until the game exits, then disposes
 * it when the using block ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XnaGame;
using XnaGame.Renderables;

class Program
{
    static void Main()
    {
        using (var game = new WhereTheF.WhereTheF())
            game.Run();
    }
}
