using System.Linq;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TitleTests
{
    [Fact]
    public void GameStartedAsProgramDoes_DrawsTheTitle()
    {
        using (var game = new WhereTheF.WhereTheF())
        {
            game.Tick();
            Assert.Contains("Press Start to Play", game.GraphicsDevice.LastFrame.Select(d => d.Text));
        }
    }
}
